/*
 * Menu scene that starts on a black background and swaps the OVR camera rig for a plain camera
 * when a command-line argument contains "Screen". Each frame, a key or joystick button resets the
 * four static skip flags of Scene1 and Scene2, sets at most one of them, and loads Part 1 or Part
 * 2.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	public OVRCameraController camera;
	public Camera cam;

	// Use this for initialization
	void Start () {
		camera.BackgroundColor = Color.black;
		cam.backgroundColor = Color.black;
		// Matching is a substring test, so any argument containing "Screen" switches cameras; the
		// first match ends the loop.
		foreach(string command in System.Environment.GetCommandLineArgs()){
			if(command.Contains("Screen")){
				cam.gameObject.SetActive(true);
				camera.gameObject.SetActive(false);
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only the first matching branch runs per frame, and every flag is reset each time because
		// static values would otherwise carry over from an earlier choice.
		if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton7)){
			Scene1.SkipToAsteroid=false;
			Scene1.SkipToDoor=false;

			Scene2.skipToMirror=false;
			Scene2.skipToSpikes=false;
			Application.LoadLevel("Part 1");
		}else if(Input.GetKeyDown(KeyCode.Keypad1) ||  Input.GetKeyDown(KeyCode.JoystickButton0)){
			Scene1.SkipToAsteroid=false;
			Scene1.SkipToDoor=true;

			Scene2.skipToMirror=false;
			Scene2.skipToSpikes=false;
			Application.LoadLevel("Part 1");
		}else if(Input.GetKeyDown(KeyCode.Keypad2)  || Input.GetKeyDown(KeyCode.JoystickButton1)){
			Scene1.SkipToAsteroid=true;
			Scene1.SkipToDoor=false;

			Scene2.skipToMirror=false;
			Scene2.skipToSpikes=false;
			Application.LoadLevel("Part 1");
		}else if(Input.GetKeyDown(KeyCode.Keypad3)  || Input.GetKeyDown(KeyCode.JoystickButton2)){
			Scene1.SkipToAsteroid=false;
			Scene1.SkipToDoor=false;

			Scene2.skipToMirror=false;
			Scene2.skipToSpikes=false;
			Application.LoadLevel("Part 2");
		}else if(Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.JoystickButton3)){
			Scene1.SkipToAsteroid=false;
			Scene1.SkipToDoor=false;

			Scene2.skipToMirror=false;
			Scene2.skipToSpikes=true;
			Application.LoadLevel("Part 2");
		}else if(Input.GetKeyDown(KeyCode.Keypad5) ||  Input.GetKeyDown(KeyCode.JoystickButton5)){
			Scene1.SkipToAsteroid=false;
			Scene1.SkipToDoor=false;

			Scene2.skipToMirror=true;
			Scene2.skipToSpikes=false;
			Application.LoadLevel("Part 2");
		}
	}
}
