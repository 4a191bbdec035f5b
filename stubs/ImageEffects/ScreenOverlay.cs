// Stand-in for the Unity image effect ScreenOverlay: a plain post effect that keeps its intensity.
using UnityEngine;

public class ScreenOverlay : MonoBehaviour {
	public float intensity;
}
