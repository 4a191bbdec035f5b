// Stand-in for the Ultimate Rope Editor package's UltimateRope: Regenerate makes the rope's links,
// each a child with a Rigidbody, and nothing simulates them.
using System.Collections.Generic;
using UnityEngine;

public class UltimateRope : MonoBehaviour {
	public class RopeNode {
		public GameObject goNode;
		public float fLength;
		public int nNumLinks;
	}

	public bool AutoRegenerate = true;
	public GameObject RopeStart;
	public List<RopeNode> RopeNodes;

	// A fresh rope has one node.
	void Awake() {
		RopeNodes = new List<RopeNode> { new RopeNode() };
	}

	// Makes nNumLinks children "Node 0 Link i", evenly from RopeStart to the node.
	public void Regenerate(bool bResetNonRegenerated) {
		RopeNode node = RopeNodes[0];
		for (int i = 0; i < node.nNumLinks; i++) {
			GameObject link = new GameObject("Node 0 Link " + i);
			link.AddComponent<Rigidbody>();
			link.transform.parent = transform;
			link.transform.position = Vector3.Lerp(RopeStart.transform.position, node.goNode.transform.position, (i + 0.5f) / node.nNumLinks);
		}
	}
}
