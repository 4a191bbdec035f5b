/*
 * Builds a rope bridge from four ropes, two at deck level and two at rail height, each Width
 * apart. Deck segments and rail posts are jointed to matching rope links. Every rope end is a
 * BridgeLinker; connecting a side links its four linkers to children B0, B1, T0 and T1 of an
 * anchor transform, and disconnecting lets them hang. Awake builds the bridge, attaches init_start
 * and init_end, then publishes itself as CurrentBridge.
 */
using UnityEngine;
using System.Collections;

public class Bridge : MonoBehaviour {

	/// <summary>
	/// Set by the last Bridge to wake; BridgePlatform moves the bridge through this.
	/// </summary>
	public static Bridge CurrentBridge;
	public Transform init_start;
	public Transform init_end;

	private Transform startTransform;
	private Transform endTransform;

	public GameObject rope_prefab, segment_prefab, side_prefab, bridgeLinker_prefab;
	UltimateRope rope_bottom0, rope_bottom1, rope_top0, rope_top1;
	BridgeLinker link_SB0, link_SB1, link_ST0, link_ST1, link_EB0, link_EB1, link_ET0, link_ET1;
	public int Length = 20;
	public float Width = 1.5f;
	public float RailHeight = 1.5f;


	void Awake() {
		Init();
		Connect(init_start, false);
		Connect(init_end, true);
		CurrentBridge = this;
	}

	public void Disconnect(Transform obj) {
		// The end side is chosen only when obj is the current end anchor; any other transform,
		// null included, detaches the start side.
		Disconnect(obj == endTransform);
	}

	public void Relink(Transform obj, float time) {
		StartCoroutine(RelinkCoroutine(obj, time));
	}

	/// <summary>
	/// Connect without a side takes the end only when endTransform is null, so obj rejoins the side
	/// it left unless the end's state changes during the wait.
	/// </summary>
	IEnumerator RelinkCoroutine(Transform obj, float time) {
		Disconnect(obj);
		yield return new WaitForSeconds(time);
		Connect(obj);
	}

	public void Disconnect(bool end) {
		if(end) {
			endTransform = null;
			link_EB0.Unlink();
			link_EB1.Unlink();
			link_ET0.Unlink();
			link_ET1.Unlink();
		} else {
			startTransform = null;
			link_SB0.Unlink();
			link_SB1.Unlink();
			link_ST0.Unlink();
			link_ST1.Unlink();
		}
	}

	public void Connect(Transform linker, bool? end = null) {
		// With no side given, the end is filled when it is free and the start otherwise.
		if(end != null ? (bool) end : endTransform == null) {
			endTransform = linker;
			link_EB0.Link(linker.Find("B0"));
			link_EB1.Link(linker.Find("B1"));
			link_ET0.Link(linker.Find("T0"));
			link_ET1.Link(linker.Find("T1"));
		} else {
			startTransform = linker;
			link_SB0.Link(linker.Find("B0"));
			link_SB1.Link(linker.Find("B1"));
			link_ST0.Link(linker.Find("T0"));
			link_ST1.Link(linker.Find("T1"));
		}
	}

	/// <summary>
	/// Rope creation must come first because the segments and rails are jointed to its links, found
	/// by the name "Node 0 Link " plus an index from 0 to Length - 1.
	/// </summary>
	void Init() {
		rope_bottom0 = InitRope(new Vector3(0, 0, 0), out link_SB0, out link_EB0);
		rope_bottom1 = InitRope(new Vector3(0, 0, Width), out link_SB1, out link_EB1);
		rope_top0 = InitRope(new Vector3(0, RailHeight, 0), out link_ST0, out link_ET0);
		rope_top1 = InitRope(new Vector3(0, RailHeight, Width), out link_ST1, out link_ET1);
	
		for(int i = 0; i < Length; i++) {
			GameObject segment = (GameObject)Instantiate(segment_prefab);
			segment.transform.parent = transform;
			segment.transform.localEulerAngles = Vector3.zero;
			// The deck is stretched to Width along local z and centred at Width / 2, so it spans
			// from the bottom rope at z = 0 to the one at z = Width.
			segment.transform.localScale = new Vector3(segment.transform.localScale.x, segment.transform.localScale.y, Width); 
			// Segment i sits at x = 0.5 + i, the middle of unit-length link i; with Length 20 the
			// last one is at 19.5, inside the end linker at x = 20.
			segment.transform.localPosition = new Vector3(0.5f + i, 0, Width / 2);
			FixedJoint[] segmentJoints = segment.GetComponents<FixedJoint>();
			// The prefab must carry two FixedJoints, the first for bottom rope 0 and the second
			// for bottom rope 1.
			segmentJoints[0].connectedBody = rope_bottom0.transform.Find("Node 0 Link " + i).rigidbody;
			segmentJoints[1].connectedBody = rope_bottom1.transform.Find("Node 0 Link " + i).rigidbody;
			for(int z = 0; z < 2; z++) {
				GameObject rail = (GameObject)Instantiate(side_prefab);
				rail.transform.parent = transform;
				rail.transform.localEulerAngles = Vector3.zero;
				rail.transform.localScale = new Vector3(1f, RailHeight * 0.5f, 1f);
				rail.transform.localPosition = new Vector3(0.5f + i, RailHeight / 2, z == 0 ? 0 : Width);
				HingeJoint[] railJoints = rail.GetComponents<HingeJoint>();
				// On each side the rail's second HingeJoint takes the bottom rope link and its
				// first takes the top rope link at the same index.
				railJoints[1].connectedBody = (z == 0 ? rope_bottom0 : rope_bottom1).transform.Find("Node 0 Link " + i).rigidbody;
				railJoints[0].connectedBody = (z == 0 ? rope_top0 : rope_top1).transform.Find("Node 0 Link " + i).rigidbody;
			}
		}
	}

	/// <summary>
	/// Places one rope at offset, with a start linker at its local origin and an end linker Length
	/// units along local x. It gives the rope's single node Length links and regenerates it once by
	/// hand. The two linkers are passed back through the out parameters.
	/// </summary>
	UltimateRope InitRope(Vector3 offset, out BridgeLinker linkS, out BridgeLinker linkE) {
		GameObject gobj = (GameObject) Instantiate(rope_prefab);
		gobj.transform.parent = transform;
		gobj.transform.localPosition = offset;
		gobj.transform.localEulerAngles = Vector3.zero;
		UltimateRope ultimateRope = gobj.GetComponentInChildren<UltimateRope>();
		ultimateRope.AutoRegenerate = false;

		GameObject linkStart = (GameObject)Instantiate(bridgeLinker_prefab);
		GameObject linkEnd = (GameObject)Instantiate(bridgeLinker_prefab);
		linkStart.transform.parent = gobj.transform;
		linkStart.transform.localPosition = Vector3.zero;
		linkStart.transform.localEulerAngles = Vector3.zero;
		linkEnd.transform.parent = gobj.transform;
		linkEnd.transform.localEulerAngles = Vector3.zero;
		linkEnd.transform.localPosition = new Vector3(Length, 0, 0);
		ultimateRope.RopeStart = linkStart;
		ultimateRope.RopeNodes[0].goNode = linkEnd;
		ultimateRope.RopeNodes[0].fLength = Length;

		ultimateRope.RopeNodes[0].nNumLinks = Length;
		ultimateRope.Regenerate(false);
	
		linkS = linkStart.GetComponent<BridgeLinker>();
		linkE = linkEnd.GetComponent<BridgeLinker>();

		return ultimateRope;
	}
}
