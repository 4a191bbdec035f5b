/*
 * Runs a tube elevator from player distance: within 6 units the top part opens once, within 2.7
 * after that the tube rises and its spinners run, until it stops for good at local height 111.
 */
using UnityEngine;
using System.Collections;

public class TubeElevator : MonoBehaviour {
	public float ascendSpeed;
	public bool run;
	public bool stopped;
	private float speed;
	public Transform topPart;
	public ParticleEmitter topPartEmitter;
	private GameObject ringCollider;
	private bool closed = true;
	private void Awake() {
		ringCollider = transform.Find("RingCollider").gameObject;
		ringCollider.SetActive(false);
	}
	private void Update() {
		float dist = Vector3.Distance(transform.position,PlayerController.playerPos);
		if (!stopped) {
			// The closed flag makes the opening happen only once; stopped blocks any restart after
			// the top is reached.
			if (closed && dist < 6.0f) {
				closed = false;
				StartCoroutine(Open());
			}
			if (!closed && dist < 2.7f) {
				run = true;
				foreach (ElevatorSpinner e in GetComponentsInChildren<ElevatorSpinner>()) {
					e.run = true;
				}
			}
		}
		// The ring collider exists only while the elevator is moving.
		ringCollider.SetActive(run);
		if (run) {
			// Speed ramps from 0 to full over four seconds and resets whenever run is off; after
			// two seconds the tube climbs at half of ascendSpeed.
			speed += Time.deltaTime/4.0f;
		} else {
			speed = 0.0f;
		}
		speed = Mathf.Clamp01(speed);
		transform.position += new Vector3(0.0f,ascendSpeed*speed*Time.deltaTime,0.0f);
		if (run) {
			if (transform.localPosition.y >= 111.0f) {
				run = false;
				stopped = true;
				// The height is snapped to exactly 111 so a large frame step cannot leave it above
				// the top.
				transform.localPosition = new Vector3(transform.localPosition.x,111.0f,transform.localPosition.z);
				foreach (ElevatorSpinner e in GetComponentsInChildren<ElevatorSpinner>()) {
					e.run = false;
				}
			}
		}
	}
	IEnumerator Open() {
		topPart.audio.Play();
		topPartEmitter.emit = true;
		float l = 0.0f;
		// Lifts the top part from 0.4 to 4 units over about one second with eased motion, emitting
		// particles meanwhile.
		while (l<1.0f) {
			topPart.localPosition = Vector2.up*Mathf.Lerp(0.4f,4.0f,Mathf.SmoothStep(0.0f,1.0f,l));
			yield return new WaitForEndOfFrame();
			l+=Time.deltaTime;
		}
		topPartEmitter.emit = false;
		topPart.localPosition = Vector2.up*4.0f;
	}
}
