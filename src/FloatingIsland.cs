/*
 * Bobs and sways around its starting pose with separate phases per axis. Once the static FloatAway
 * flag is set, it moves that base position by FloatAwaySpeed, easing in over one second.
 */
using UnityEngine;

public class FloatingIsland : MonoBehaviour {
	public float verticalOffset;
	public float verticalSpeed;
	public float spinOffsetX;
	public float spinSpeedX;
	public float spinOffsetY;
	public float spinSpeedY;
	public float spinOffsetZ;
	public float spinSpeedZ;

	public float v_angle, sx_angle, sy_angle, sz_angle;

	public static bool FloatAway;
	public Vector3 FloatAwaySpeed;
	private float floatAwayRampUp;

	private Vector3 startPos;
	private Quaternion startRot;

	void Awake() {
		startPos = transform.localPosition;
		startRot = transform.localRotation;
		
		// Every island's Awake clears the static flag, so islands stay in place after loading
		// until something sets it.
		FloatAway = false;
	}

	void Update () {
		v_angle += Time.deltaTime * verticalSpeed;	
		sx_angle += Time.deltaTime * spinSpeedX;
		sy_angle += Time.deltaTime * spinSpeedY;
		sz_angle += Time.deltaTime * spinSpeedZ;

		// Offsets are measured from startPos and startRot, so they don't accumulate; drifting
		// works by moving startPos itself.
		transform.localPosition = startPos + Vector3.up * Mathf.Sin(v_angle) * verticalOffset;
		transform.localRotation = startRot 
			* Quaternion.Euler(0, spinOffsetY * Mathf.Cos(sy_angle), 0)
			* Quaternion.Euler(spinOffsetX * Mathf.Cos(sx_angle), 0, 0)
			* Quaternion.Euler(0, 0, spinOffsetZ * Mathf.Cos(sz_angle));

		if(FloatAway) {
			floatAwayRampUp += Time.deltaTime;
		}
		// The ramp never decreases here, so once drifting starts it continues at full speed even
		// if FloatAway is cleared.
		floatAwayRampUp = Mathf.Clamp01(floatAwayRampUp);
		startPos += FloatAwaySpeed * Time.deltaTime * floatAwayRampUp;
	}
}
