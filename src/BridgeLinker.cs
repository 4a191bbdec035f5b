/*
 * Glides a rope end onto a target over one second, then pins it there every frame, keeping it
 * kinematic while linked; Unlink makes it dynamic again.
 */
using UnityEngine;

public class BridgeLinker : MonoBehaviour {

	private Transform attachTarget;
	private Vector3 sourcePos;
	private float attachLerp;


	public void Link(Transform target) {
		attachLerp = 0f;
		attachTarget = target;
		sourcePos = transform.position;
		rigidbody.isKinematic = true;
	}

	public void Unlink() {
		rigidbody.isKinematic = false;
		attachTarget = null;
	}

	void Update() {
		if(attachTarget) {
			attachLerp += Time.deltaTime;
			if(attachLerp < 1f) {
				// SmoothStep eases the glide, and the sine adds a hop that peaks at 0.25 units
				// halfway and returns to zero at one second.
				transform.position = Vector3.Lerp(sourcePos, attachTarget.position, Mathf.SmoothStep(0f, 1f, attachLerp)) + Vector3.up * Mathf.Sin(attachLerp * Mathf.PI) * 0.25F;
			} else {
				transform.position = attachTarget.position;
			}
		}
	}
}
