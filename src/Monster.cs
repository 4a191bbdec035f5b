/*
 * Moves the monster along +Z at 10 units per second and counter-rotates its body and teeth. Once
 * it has lived more than 2 seconds, leaving view activates the mark and the blocking building,
 * calls Scene2.MirrorSpin and destroys the monster.
 */
using UnityEngine;

public class Monster : MonoBehaviour {

	Transform body;
	Transform teeth;

	float lifeTime;

	public GameObject mark;
	public GameObject blockBuilding;

	// Use this for initialization
	void Awake () {

		body = transform.Find("Body");
		teeth = transform.Find("Teeth");

		GetComponentInChildren<VisibilityDetector>().VisibilityChanged += Monster_VisibilityChanged;

	}

	void Monster_VisibilityChanged (bool visible, GameObject gobj)
	{
		if(!visible && lifeTime > 2){
			mark.SetActive(true);
			blockBuilding.SetActive(true);
			Scene2.MirrorSpin();
			Destroy(gameObject);
		}
	}

	void Update () {

		lifeTime += Time.deltaTime;

		body.localEulerAngles += new Vector3(0, 0, Time.deltaTime * 90);
		teeth.localEulerAngles += new Vector3(0, 0, Time.deltaTime * -90);

		transform.position += new Vector3(0, 0, 10) * Time.deltaTime;

	}
}
