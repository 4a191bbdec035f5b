/*
 * On wake, puts setMesh into the MeshFilter and then calls ReStart on the same object's
 * MegaModifyObject.
 */
using UnityEngine;

public class MegaModifyResetMesh : MonoBehaviour {
	public Mesh setMesh;
	void Awake () {
		GetComponent<MeshFilter>().mesh = setMesh;
		GetComponent<MegaModifyObject>().ReStart();
	}

}
