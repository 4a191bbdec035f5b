using UnityEngine;

/// <summary>
/// Fades and flickers the Light beside it. The faded intensity is the base; a flicker dips below it
/// for one frame.
/// </summary>
public class LightEffects : MonoBehaviour {
	/// <summary>
	/// Share of frames in which the light flickers; 0 never flickers.
	/// </summary>
	public float flickerPercent;

	float baseIntensity;
	float fadeFrom, fadeTo, fadeTime;
	float fadeLerp = 1;

	void Awake () {
		baseIntensity = light.intensity;
	}

	/// <summary>
	/// Fades from the current intensity over time seconds; 0 sets it at once. A new fade replaces
	/// one still running.
	/// </summary>
	public void IntensityFade (float intensity, float time) {
		fadeFrom = baseIntensity;
		fadeTo = intensity;
		fadeTime = time;
		fadeLerp = 0;
		if(time <= 0) {
			fadeLerp = 1;
			baseIntensity = light.intensity = intensity;
		}
	}

	void Update () {
		if(fadeLerp < 1) {
			fadeLerp = Mathf.Clamp01(fadeLerp + Time.deltaTime / fadeTime);
			baseIntensity = Mathf.Lerp(fadeFrom, fadeTo, fadeLerp);
		}
		light.intensity = baseIntensity;
		if(Random.Range(0f,1f) < flickerPercent) {
			light.intensity *= Random.Range(0f,1f);
		}
	}
}
