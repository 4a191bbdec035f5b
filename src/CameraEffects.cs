/*
 * Fades the player's camera background, the scene's ambient light, its fog, and the bloom and
 * screen overlay intensities toward targets over a given number of seconds. Each static Set method
 * starts a coroutine on the instance that Awake stored in thisobj, so that instance must have
 * awoken before any call. Each fade reads the current value, interpolates once per frame, then
 * writes the exact target. Calls are neither cancelled nor queued, so a new fade on a setting runs
 * alongside any fade already running on it.
 */
using UnityEngine;
using System.Collections;

public class CameraEffects : MonoBehaviour {
	public GameObject player;
	/// <summary>
	/// Set by the most recent Awake; every static method goes through it.
	/// </summary>
	static CameraEffects thisobj;

	void Awake() {
		thisobj = this;
	}


	// =========== background color =========== 
	public static void SetBgColor(float time, Color color) {
		thisobj.StartCoroutine(thisobj.BgColorFade(time, color));
	}

	IEnumerator BgColorFade(float time, Color color) {
		Camera[] cameras = player.GetComponentsInChildren<Camera>();

		OVRCameraController camera = player.GetComponentInChildren<OVRCameraController>();

		// The start color comes from the OVRCameraController when one is present, otherwise from
		// the first Camera, which must then exist.
		Color oldColor;
		if (camera == null)
			oldColor = cameras[0].backgroundColor;
		else
			oldColor = camera.BackgroundColor;

		// Progress grows by the frame's share of the fade time: with time 2 at 60 frames per
		// second it adds about 0.0083 per frame, about 120 frames in all. A time of 0 makes the
		// step infinite, so the start value shows for one frame and then the target is applied.
		for (float l = 0; l < 1; l += Time.deltaTime / time) {
			foreach (Camera cam in cameras) {
				cam.backgroundColor = Color.Lerp(oldColor, color, l);
			}
			if (camera != null)
				camera.BackgroundColor = Color.Lerp(oldColor, color, l);

			yield return new WaitForEndOfFrame();
		}

		// The loop ends before l reaches 1, so the exact target is written here.
		foreach (Camera cam in cameras) {
			cam.backgroundColor = color;
		}
		if (camera != null)
			camera.BackgroundColor = color;
	}


	// =========== ambient color =========== 
	public static void SetAmbientColor(float time, Color color) {
		thisobj.StartCoroutine(thisobj.AmbientColorFade(time, color));
	}

	IEnumerator AmbientColorFade(float time, Color color) {
		Color oldColor = RenderSettings.ambientLight;
		
		for (float l = 0; l < 1; l += Time.deltaTime / time) {
			RenderSettings.ambientLight = Color.Lerp(oldColor, color, l);

			yield return new WaitForEndOfFrame();
		}
		RenderSettings.ambientLight = color;
	}
	

	// =========== fog =========== 
	public static void SetFog(float time, float start, float end, Color? color = null) {
		thisobj.StartCoroutine(thisobj.FogFade(time, start, end, color));
	}

	IEnumerator FogFade(float time, float start, float end, Color? color = null) {
		float orig_start = RenderSettings.fogStartDistance;
		float orig_end = RenderSettings.fogEndDistance;
		Color orig_color = RenderSettings.fogColor;
		// A null color keeps the current fog color, so only the distances change.
		Color newColor = color.HasValue ? color.Value : orig_color;

		for (float l = 0; l < 1; l += Time.deltaTime / time) {
			// SmoothStep eases in and out: progress 0.25 becomes 0.15625 and 0.5 stays 0.5.
			float lerp = Mathf.SmoothStep(0, 1, l);
			RenderSettings.fogStartDistance = Mathf.Lerp(orig_start, start, lerp);
			RenderSettings.fogEndDistance = Mathf.Lerp(orig_end, end, lerp);
			RenderSettings.fogColor = Color.Lerp(orig_color, newColor, lerp);

			yield return new WaitForEndOfFrame();
		}
		RenderSettings.fogStartDistance = start;
		RenderSettings.fogEndDistance = end;
		RenderSettings.fogColor = newColor;
	}


	// =========== bloom =========== 
	public static void SetBloom(float time, float? intensity) {
		thisobj.StartCoroutine(thisobj.BloomFade(time, intensity));
	}

	IEnumerator BloomFade(float time, float? intensity) {
		Bloom[] blooms = player.GetComponentsInChildren<Bloom>();
		// Every bloom starts from the first one's intensity, which is also the target when
		// intensity is null; at least one Bloom must exist under the player.
		float oldIntensity = blooms[0].bloomIntensity;
		float newIntensity = intensity.HasValue ? intensity.Value : oldIntensity;

		for (float l = 0; l < 1; l += Time.deltaTime / time) {
			foreach (Bloom bloom in blooms) {
				bloom.bloomIntensity = Mathf.Lerp(oldIntensity, newIntensity, l);
			}

			yield return new WaitForEndOfFrame();
		}
		foreach (Bloom bloom in blooms) {
			bloom.bloomIntensity = newIntensity;
		}
	}


	// =========== overlay =========== 
	public static void SetOverlay(float time, float? intensity) {
		thisobj.StartCoroutine(thisobj.OverlayFade(time, intensity));
	}

	/// <summary>
	/// Switches the overlays on or off at once and leaves their intensity as it is.
	/// </summary>
	public static void SetOverlay(bool enabled) {
		ScreenOverlay[] overlays = thisobj.player.GetComponentsInChildren<ScreenOverlay>();
		foreach (ScreenOverlay overlay in overlays)
			overlay.enabled = enabled;
	}

	IEnumerator OverlayFade(float time, float? intensity) {
		ScreenOverlay[] effects = player.GetComponentsInChildren<ScreenOverlay>();
		float oldIntensity = effects[0].intensity;
		float newIntensity = intensity.HasValue ? intensity.Value : oldIntensity;


		for (float l = 0; l < 1; l += Time.deltaTime / time) {
			foreach (ScreenOverlay effect in effects) {
				effect.intensity = Mathf.Lerp(oldIntensity, newIntensity, l);
			}

			yield return new WaitForEndOfFrame();
		}
		foreach (ScreenOverlay effect in effects) {
			effect.intensity = newIntensity;
		}
	}
}
