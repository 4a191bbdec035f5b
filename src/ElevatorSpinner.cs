/*
 * Spins about y with a speed that ramps from 0 to 1 over 4 seconds while run is set and back over
 * 10, scaling pitch and spin.
 */
using UnityEngine;

public class ElevatorSpinner : MonoBehaviour {
	public float audioPitch;
	public float spinSpeed;
	public bool run;

	float speed;

	void Update () {
		if(run) {
			speed += Time.deltaTime / 4f;
		} else {
			speed -= Time.deltaTime / 10f;
		}
		speed = Mathf.Clamp01(speed);
	
		audio.pitch = speed * audioPitch;
		transform.localEulerAngles += new Vector3(0, spinSpeed * speed * Time.deltaTime, 0);
	
		ParticleSystem ps = transform.GetComponentInChildren<ParticleSystem>();
		if(ps) {
			// Particle emission follows run directly, not the ramped speed.
			ps.enableEmission = run;
		}
	}
}
