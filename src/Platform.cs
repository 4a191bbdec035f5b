/*
 * Turns about local y while Turn is set, ramping turnStrength up or down over one second. Tilt and
 * jitter grow with that strength, and audio pitch eases toward it.
 */
using UnityEngine;

public class Platform : MonoBehaviour {
	public bool Turn;
	public float turnStrength { get; private set; }

	private Vector3 origPos;
	private Quaternion origRot;
	private float angle;

	// Use this for initialization
	void Start () {
		origPos = transform.localPosition;
		origRot = transform.localRotation;
	}
	
	// Update is called once per frame
	void Update () {
		turnStrength += Time.deltaTime * (Turn ? 1 : -1);
		turnStrength = Mathf.Clamp01(turnStrength);
		float turnStrength2 = Mathf.SmoothStep(0, 1, turnStrength);
		audio.pitch = Mathf.Lerp(audio.pitch, turnStrength2, Time.deltaTime);

		if(Turn || turnStrength > 0) {
			// Turn clears past 175 degrees, but angle keeps growing as strength decays, adding
			// about 5 degrees when strength falls from 1 to 0.
			if(angle > 175) {
				Turn = false;
			}
			angle += Time.deltaTime * 10 * turnStrength;
			transform.localRotation = origRot * Quaternion.Euler(new Vector3(0, angle, 0)) 
				* Quaternion.Euler(new Vector3(-10 * turnStrength2, 0, 0)) 
				* Quaternion.Euler(new Vector3(0, 0, -10 * turnStrength2));
			// Jitter is up to 0.01 units per axis at full strength and stops once strength reaches
			// zero.
			transform.localPosition = origPos + new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),Random.Range(-1f,1f)) * 0.01f * turnStrength;
		}
	}
}
