/*
 * Follows a transform and moves its volume linearly toward full while Play is set, or toward
 * silence otherwise, and destroys itself once silent if AutoDestroy is set.
 */
using UnityEngine;

public class MusicSource : MonoBehaviour {
	public bool Play;
	public bool AutoDestroy;
	public Transform Follow;
	private float audioVolume;
	public float fadeTime = 1.0f;

	void Update()
	{
		if (Follow) {
			transform.position = Follow.position;
		}

		// control volume
		audioVolume = Mathf.Clamp01(audioVolume + Time.deltaTime * (Play?1:-1) / fadeTime);
		audio.volume = audioVolume * 0.87f;		// global multiplicator to make sounds more compatible with SoundObject component
		if (audio.volume == 0 && AutoDestroy) {
			Destroy(gameObject);
		}
	}

	public void Init(AudioClip clip) {
		Debug.Log("instantiated music source, clip: " + clip);
		audio.clip = clip;
		audio.Play();
	}
}
