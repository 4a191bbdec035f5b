/*
 * Each physics step keeps the lamp's rigidbody awake and gives it a random acceleration.
 */
using UnityEngine;

public class HangingLamp : MonoBehaviour {

	void FixedUpdate () {
		rigidbody.WakeUp();
		rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * 10, ForceMode.Acceleration);
	}
}
