/*
 * Keeps exactly one of a set of objects active. One is picked at random at start, and another each
 * time the VisibilityDetector reports the object as not visible.
 */
using UnityEngine;

public class RandObject : MonoBehaviour {
	public GameObject[] objects;
	public bool StartInvisible;
	void Start () {
		if (transform.parent) {
			// A sibling named Objects, if present, replaces the inspector array with its children.
			Transform objectParent = transform.parent.Find("Objects");
			if (objectParent) {
				objects = new GameObject[objectParent.childCount];
				for (int i = 0; i < objectParent.childCount; i++)
				{
					objects[i] = objectParent.GetChild(i).gameObject;
				}
			}
		}

		GetComponent<VisibilityDetector>().VisibilityChanged += RandObject_VisibilityChanged;

		foreach (GameObject go in objects) {
			go.SetActive(false);
		}

		if (!StartInvisible) {
			// An integer Range excludes its upper bound, so every index it returns is valid; the
			// array needs at least one object.
			objects[UnityEngine.Random.Range(0, objects.Length)].SetActive(true);
		}
	}

	void RandObject_VisibilityChanged (bool visible, GameObject gobj)
	{
		if (!visible) {
			foreach (GameObject go in objects) {
				go.SetActive(false);
			}
			objects[UnityEngine.Random.Range(0, objects.Length)].SetActive(true);
		}
	}
}
