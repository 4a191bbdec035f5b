/*
 * Each time the VisibilityDetector on this object reports it has become hidden, swaps the mesh
 * between sphere and square and enables the matching collider.
 */
using UnityEngine;

public class TestObject : MonoBehaviour {

    public Mesh sphereMesh;
    public Mesh squareMesh;

    bool sphere = false;
	void Start ()
    {
        VisibilityDetector det = GetComponent<VisibilityDetector>();
        det.VisibilityChanged += TestObject_VisibilityChanged;
	}

    void TestObject_VisibilityChanged(bool visible, GameObject gobj)
    {
        if (!visible)
        {
            // sphere starts false, so the first hide switches the object to the sphere mesh and
            // SphereCollider.
            sphere = !sphere;
            GetComponent<SphereCollider>().enabled = sphere;
            GetComponent<BoxCollider>().enabled = !sphere;
            GetComponent<MeshFilter>().mesh = sphere ? sphereMesh : squareMesh;
        }
    }
}
