/*
 * Poses the arm and mirror each frame, in edit mode as well. The spin speed ramps between 0 and 1
 * over about a second, following the static Spin flag. The turned degrees go into the static
 * AngleCounter, which HoleMark reads and resets.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MirrorHolder : MonoBehaviour {

	public float ArmAngle;
	public float MirrorAngle;

	public static float AngleCounter;

	public float MaxSpinSpeed;

	float spinSpeed;

	bool lastSpin;

	public static bool Spin;

	void Update () {
		// Scene2 is told only when Spin changes.
		if(lastSpin != Spin) Scene2.MirrorSpinning(Spin);
		lastSpin = Spin;
		transform.localEulerAngles = new Vector3(ArmAngle, transform.localEulerAngles.y, transform.localEulerAngles.z);
		Transform mirror = transform.Find("MirrorRod");
		Quaternion quat = Quaternion.identity;

		quat *= Quaternion.Euler(new Vector3(MirrorAngle - ArmAngle, 0, 0));

		quat *= Quaternion.Euler(new Vector3(0, 0, 270));



		mirror.localRotation = quat;

		spinSpeed += Time.deltaTime * (Spin ? 1 : -1);
		spinSpeed = Mathf.Clamp01(spinSpeed);

		MirrorAngle += spinSpeed * MaxSpinSpeed * Time.deltaTime;

		AngleCounter += spinSpeed * MaxSpinSpeed * Time.deltaTime;
	}
}
