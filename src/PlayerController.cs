using UnityEngine;
using System.Collections;

/// <summary>
/// The player's root, with a CharacterController and the head camera below it. Walks and turns
/// when allowed, falls under gravity, shakes the head and dies in a "Death" trigger; the statics
/// are how the other scripts reach the player.
/// </summary>
public class PlayerController : MonoBehaviour {
	public static Vector3 playerPos;
	public static Transform playerTrans;
	public static Transform forwardDirection;
	public static float forwardAngle;
	public static bool AllowMove, AllowTurn;
	public static bool Dead, deathTriggered;
	public static float gravityModifier = 1;
	public static float shakeMagnitude;

	public float walkSpeed = 3;
	public float turnSpeed = 3;

	CharacterController controller;
	Transform head;
	Vector3 headPos;
	float fallSpeed;

	void Awake () {
		playerTrans = transform;
		controller = GetComponent<CharacterController>();
		head = GetComponentInChildren<Camera>().transform;
		headPos = head.localPosition;
		forwardDirection = head;
		// A reloaded level starts with normal gravity.
		gravityModifier = 1;
	}

	void Update () {
		if(AllowTurn) {
			transform.localEulerAngles += new Vector3(0, Input.GetAxis("Mouse X") * turnSpeed, 0);
		}
		Vector3 move = Vector3.zero;
		if(AllowMove) {
			// Along the head's facing, flattened.
			Quaternion facing = Quaternion.Euler(0, forwardDirection.eulerAngles.y, 0);
			move = facing * new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * walkSpeed;
		}
		fallSpeed += 9.81f * gravityModifier * Time.deltaTime;
		controller.Move((move + Vector3.down * fallSpeed) * Time.deltaTime);
		if(controller.isGrounded) {
			fallSpeed = 0;
		}

		// The shake dies down within a second.
		shakeMagnitude = Mathf.Max(0, shakeMagnitude - Time.deltaTime);
		head.localPosition = headPos + new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),Random.Range(-1f,1f)) * 0.1f * shakeMagnitude;

		playerPos = transform.position;
		forwardAngle = forwardDirection.eulerAngles.y;
	}

	void OnTriggerEnter (Collider c) {
		if(c.tag == "Death" && !deathTriggered) {
			deathTriggered = true;
			StartCoroutine(Die());
		}
	}

	IEnumerator Die () {
		CameraEffects.SetOverlay(true);
		CameraEffects.SetOverlay(1, 1);
		yield return new WaitForSeconds(1);
		Dead = true;
	}
}
