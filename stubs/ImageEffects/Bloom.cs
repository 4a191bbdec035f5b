// Stand-in for the Unity image effect Bloom: a plain post effect that keeps its intensity.
using UnityEngine;

public class Bloom : MonoBehaviour {
	public float bloomIntensity;
}
