/*
 * Spawns an orbiting cube as a child every 0.5 to 1 seconds and hands it the shared direction
 * source, until Stop is called.
 */
using UnityEngine;
using System.Collections;

public class BevelCubeGenerator : MonoBehaviour {
	public Transform directionSource;
	public GameObject bevelcube_prefab;
	/// <summary>
	/// Static, so Stop halts every generator, while any generator's Start resets it.
	/// </summary>
	private static bool stop;

	// Use this for initialization
	IEnumerator Start () {
		stop = false;
		while(true) {
			yield return new WaitForSeconds(Random.Range(0.5f,1f));
			if(stop) {
				break;
			}
			GameObject gobj = (GameObject)Instantiate(bevelcube_prefab);
			gobj.transform.parent = transform;
			gobj.GetComponent<BevelCube>().directionTest = directionSource;
		}
	}
	
	public static void Stop() {
		stop = true;
	}
}
