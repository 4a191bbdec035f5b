// Stand-in for the MegaFiers package's MegaStretch modifier: keeps its amount.
using UnityEngine;

public class MegaStretch : MonoBehaviour {
	public float amount;
}
