/*
 * Holds a single static integer, ProgressId, that can be read and written without an instance.
 */
using UnityEngine;

public class SceneControl : MonoBehaviour {
	public static int ProgressId;
}
