// Stand-in for the Oculus SDK's OVRCameraController (the headset's camera rig, a device).
using UnityEngine;

public class OVRCameraController : MonoBehaviour {
	public Color BackgroundColor;
}
