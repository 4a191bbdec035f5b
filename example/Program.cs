using System;
using UnityEngine;

// The host's part for the first scene, "Menu": builds its objects as the scene would, steps
// frames, presses the key named by an argument (default Space), steps until a level loads and
// prints the result. Menu itself reads "Screen" from the command line.
static class Program {
	static void Main(string[] args) {
		GameObject scene = new GameObject("Menu");
		scene.SetActive(false);
		GameObject rig = new GameObject("OVRCameraController");
		rig.transform.parent = scene.transform;
		GameObject plain = new GameObject("Camera");
		plain.transform.parent = scene.transform;
		plain.AddComponent<Camera>();
		plain.SetActive(false);
		Menu menu = scene.AddComponent<Menu>();
		menu.camera = rig.AddComponent<OVRCameraController>();
		menu.cam = plain.camera;
		scene.SetActive(true);
		Engine.Run(0.5f);

		KeyCode key = KeyCode.Space;
		foreach (string arg in args) {
			KeyCode parsed;
			if (Enum.TryParse(arg, out parsed))
				key = parsed;
		}
		Console.WriteLine("active camera: " + (plain.activeSelf ? plain.name : rig.name));
		Input.PressKey(key);
		for (int i = 0; i < 50 && Application.loadedLevelName == null; i++)
			Engine.Step(0.02f);
		Console.WriteLine("loaded level: " + (Application.loadedLevelName ?? "none"));
		Console.WriteLine("Scene1 SkipToDoor " + Scene1.SkipToDoor + ", SkipToAsteroid " + Scene1.SkipToAsteroid);
		Console.WriteLine("Scene2 skipToSpikes " + Scene2.skipToSpikes + ", skipToMirror " + Scene2.skipToMirror);
	}
}
