// Stand-in for the MegaFiers package's MegaModifyObject: the mesh deformer is not rebuilt; ReStart
// takes the MeshFilter's mesh anew.
using UnityEngine;

public class MegaModifyObject : MonoBehaviour {
	public Mesh mesh;

	public void ReStart() {
		mesh = GetComponent<MeshFilter>().mesh;
	}
}
