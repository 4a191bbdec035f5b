using UnityEngine;

// This class detects if the gameObject it is attached to is visible in the observers vison
// Usage: attach this script onto the gameObject you want to target 

public delegate void VisibilityEvent(bool visible, GameObject target);
public class VisibilityDetector : MonoBehaviour
{
    public bool RaycastTest = false;
    public bool Visible { get; private set; }
    public event VisibilityEvent VisibilityChanged;

    bool lastWillRender = false;
    bool willRender = false;
    void OnWillRenderObject()
    {
        // detection should only take account of the camera tagged "Observer" (not scene camera)
        if (Camera.current.tag == "Observer")
        {
            if (RaycastTest)
            {
                RaycastHit hit;
                // if this is blocked by a collider on layer 9, then consider it not visible
                bool blocked = Physics.Raycast(transform.position, (Camera.current.transform.position - transform.position).normalized, out hit, Vector3.Distance(transform.position, Camera.current.transform.position), 1 << 9);
                if (blocked)
                    return;
            }

            willRender = true;
        }
    }

    /// <summary>
    /// Update runs before rendering, so Visible reports the previous frame's Observer render;
    /// clearing willRender makes an unseen frame read false.
    /// </summary>
    void Update()
    {
        Visible = willRender;
        if (willRender != lastWillRender && VisibilityChanged != null)
            VisibilityChanged(willRender, gameObject);

        lastWillRender = willRender;

        willRender = false;
    }
}
