/*
 * Swings the child Flap between 0 and 100 degrees of yaw, opening over 2 seconds and closing over
 * 0.8, eased by SmoothStep.
 */
using UnityEngine;

public class Door : MonoBehaviour {
	public AudioClip open_sfx, close_sfx;
	Transform flap;
	private float openLerp;
	private bool open;

	void Awake () {
		flap = transform.Find("Flap");
	}
	
	void Update () {
		// Dividing by -0.8 when closed makes the step negative.
		openLerp += Time.deltaTime / (open ? 2f : -0.8f);
		openLerp = Mathf.Clamp01(openLerp);
		flap.localEulerAngles = new Vector3(0f, Mathf.SmoothStep(0, 100, openLerp), 0f);
	}

	public void Open() {
		audio.clip = open_sfx;
		audio.Play();
		open = true;
	}

	public void Close() {
		audio.clip = close_sfx;
		audio.Play();
		open = false;
	}
}
