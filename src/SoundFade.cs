using UnityEngine;

public class SoundFade : MonoBehaviour {
	public float TargetVolume;
	private float velocity;
	public float FadeSpeed = 1;
	// Update is called once per frame
	void Update () {
		// FadeSpeed is the smoothing time in seconds, not a rate.
		audio.volume = Mathf.SmoothDamp(audio.volume, TargetVolume, ref velocity, FadeSpeed);
	}
}
