/*
 * Opening informs Scene2 and sets each leaf's local Y angle to its open or close angle, keeping X
 * and Z.
 */
using UnityEngine;

public class MirrorGate : MonoBehaviour {

	bool open_intern;
	public bool Open
	{
		get{ return open_intern; }
		set{ 
			Scene2.GateOpen(value);
			open_intern = value;
			side0.localEulerAngles = new Vector3(side0.localEulerAngles.x, value ? side0_OpenAngle : side0_CloseAngle, side0.localEulerAngles.z);
			side1.localEulerAngles = new Vector3(side1.localEulerAngles.x, value ? side1_OpenAngle : side1_CloseAngle, side1.localEulerAngles.z);
		}
	}

	public Transform side0;
	public Transform side1;

	public float side0_OpenAngle;
	public float side0_CloseAngle;
	public float side1_OpenAngle;
	public float side1_CloseAngle;

}
