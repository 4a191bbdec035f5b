/*
 * Plays a hit sound where a meteorite particle strikes, pitch varied between 0.9 and 1.1.
 */
using UnityEngine;

public class SmallMeteorites : MonoBehaviour {
	
	public AudioClip meteorite_hit_sfx;
	
	void OnParticleCollision(GameObject other) {
		GameObject obj = PlaySound.Play(meteorite_hit_sfx,other.transform.position);
		obj.audio.pitch = Random.Range(0.9f,1.1f);
	}
}
