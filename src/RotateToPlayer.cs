/*
 * Each frame, eases the object's yaw toward the direction away from the player plus offset,
 * keeping its X and Z rotation.
 */
using UnityEngine;

public class RotateToPlayer : MonoBehaviour {

	public float offset = 0;

	// Update is called once per frame
	void Update () {

		float rota = Quaternion.LookRotation(transform.position - PlayerController.playerPos).eulerAngles.y;
		rota += offset;

		transform.rotation = Quaternion.Slerp(transform.rotation,
		                                      Quaternion.Euler(new Vector3(transform.eulerAngles.x, rota, transform.eulerAngles.z)), 
		                                      Time.deltaTime);

	}
}
