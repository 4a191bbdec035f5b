/*
 * Each cube orbits its parent's local origin on a random circle while tumbling. It shrinks away
 * once it leaves view after travelling more than 90 degrees of its orbit. The generator sets
 * directionTest before Start runs; Start reads it to choose where the orbit begins.
 */
using UnityEngine;

public class BevelCube : MonoBehaviour {
	public Transform directionTest;

	private float angleOff;
	private float angle, radius, speed;
	private float height;
	private bool destroy;
	private Vector3 rotationSpeed;


	void Awake () {
		// Parks the cube far away so it is not seen at the prefab's position before the first
		// Update places it on its orbit.
		transform.position = Vector3.one * 5000f;
	}

	// Use this for initialization
	void Start () {
		radius = Random.Range(1f, 2f);
		// The sign is chosen by a coin flip, so the orbit goes either way at 30 to 180 degrees per
		// second.
		speed = Random.Range(30f, 180f) * (Random.Range(0, 2) == 0 ? 1 : -1);
		height = Random.Range(0.2f, 4f);
		angleOff = directionTest.eulerAngles.y - 180;
		rotationSpeed = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * 360;

		GetComponent<VisibilityDetector>().VisibilityChanged += BevelCube_VisibilityChanged;
	}

	void BevelCube_VisibilityChanged (bool visible, GameObject gobj) {
		// Angle counts only the travel since spawn, so at 90 degrees per second a cube hidden
		// after one second is left alone, but one hidden later shrinks.
		if(!visible && Mathf.Abs(angle) > 90) {
			destroy = true;
		}
	}
	 
	// Update is called once per frame
	void Update () {
		if(destroy) {
			// Each frame removes a deltaTime*4 share of the remaining scale; the cube is destroyed
			// once the scale vector's length drops below 0.01.
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 4);
		}
		if(transform.localScale.magnitude < 0.01f) {
			Destroy(gameObject);
		}

		angle += Time.deltaTime * speed;
		float rad = (angle + angleOff) * Mathf.PI / 180f;
		transform.rotation *= Quaternion.Euler(new Vector3(rotationSpeed.x * Time.deltaTime, 0, 0));
		transform.rotation *= Quaternion.Euler(new Vector3(0, rotationSpeed.y * Time.deltaTime, 0));
		transform.rotation *= Quaternion.Euler(new Vector3(0, 0, rotationSpeed.z * Time.deltaTime));

		transform.localPosition = new Vector3(Mathf.Sin(rad) * radius, height, Mathf.Cos(rad) * radius);
	}
}
