using UnityEngine;

public class FanSpin : MonoBehaviour {

	// Update is called once per frame
	void Update () {

		// One full turn per second about local Y, independent of frame rate.
		transform.localEulerAngles += new Vector3(0, -360, 0) * Time.deltaTime;
	
	}
}
