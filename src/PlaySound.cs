/*
 * Spawns a sound object from a prefab through the instance stored by Awake, passes the clip,
 * position and optional follow target to its SoundObject, and returns it.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {
	static PlaySound thisobj;

	public GameObject soundObject_prefab;

	void Awake() {
		thisobj = this;
	}

	public static GameObject Play(AudioClip clip, Vector3 pos, Transform follow = null) {
		GameObject obj = (GameObject)Instantiate(thisobj.soundObject_prefab);
		obj.GetComponent<SoundObject>().Init(clip, pos, follow);
		return obj;
	}
}
