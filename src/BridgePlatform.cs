/*
 * Moves the bridge forward along a chain of numbered platforms during Scene1's bridge part. Coming
 * within 3 units makes a platform current and sets the respawn point above it. When a platform
 * behind the current one is seen again, it frees the bridge, flags the current platform ready and
 * destroys itself. The next platform then shows its holder; the ready platform rises, turns its
 * ring toward it and moves the bridge over.
 */
using UnityEngine;
using System.Collections.Generic;

public class BridgePlatform : MonoBehaviour {
	public AudioClip sfx_powerup, sfx_powerdown;

	/// <summary>
	/// Every Awake resets this; neighbours are read as platforms[Id - 1] and platforms[Id + 1], so
	/// ids must run without gaps for those lookups to find an entry.
	/// </summary>
	public static int CurrentId = -1;
	public static Dictionary<int, BridgePlatform> platforms = new Dictionary<int, BridgePlatform>(); 

	public float Raise;
	public int Id;
	public bool ReadyToReconnect;
	public bool ReadyToConnect;
	public bool Reconnecting;
	public bool Reconnected;

	private float ringFloatLerp;
	private float reconnectLerp;
	private float ringOldY, ringNewY;
	private float OldY, NewY;
	private Transform bridgeRing;
	private Transform bridgeHolder;
	public Transform bridgeConnectionGroup; 

	void Awake() {
		CurrentId = -1;

		// Removing first lets a platform with a reused Id replace the stale entry instead of Add
		// throwing on a duplicate key.
		platforms.Remove(Id);
		platforms.Add(Id, this);
		bridgeRing = transform.Find("BridgeRing");
		transform.Find("Visibility").GetComponent<VisibilityDetector>().VisibilityChanged += BridgePlatform_VisibilityChanged;
		bridgeHolder = bridgeRing.Find("BridgeHolder");
		bridgeConnectionGroup = bridgeHolder.Find("BridgeConnectionGroup");
		if(Id != 0) {
			bridgeHolder.gameObject.SetActive(false);
		}

		// On odd ids the four anchor points are mirrored across local z, swapping the sides the
		// ropes meet on alternate platforms.
		if((Id & 1) == 1) {
			//mirror
			Transform t = bridgeConnectionGroup.Find("B0").transform;
			t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, -t.localPosition.z);
			t = bridgeConnectionGroup.Find("B1").transform;
			t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, -t.localPosition.z);
			t = bridgeConnectionGroup.Find("T0").transform;
			t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, -t.localPosition.z);
			t = bridgeConnectionGroup.Find("T1").transform;
			t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, -t.localPosition.z);
		}
	}

	void BridgePlatform_VisibilityChanged(bool visible, GameObject gobj) {
		// The power-down sound plays at the platform after this one, and the current platform's
		// ReadyToReconnect starts its ring rising in Update.
		if(visible && CurrentId > Id) {
			Bridge.CurrentBridge.Disconnect(bridgeConnectionGroup);
			PlaySound.Play(sfx_powerdown, platforms[Id + 1].transform.position);
			platforms[CurrentId].ReadyToReconnect = true;
			Destroy(gameObject);
		}
		// The next platform arms only while its predecessor is ready, and its ring is turned to
		// face back toward it with the same 90 degree offset Update uses for ringNewY.
		if(visible && Id != 0 && Id == CurrentId + 1 && platforms[Id - 1].ReadyToReconnect) {
			ReadyToConnect = true;
			bridgeHolder.gameObject.SetActive(true);
			bridgeRing.eulerAngles = new Vector3(0, Quaternion.LookRotation(platforms[Id - 1].transform.position - transform.position).eulerAngles.y - 90, 0);
		}
	}

	void Update() {
		if(Scene1.State != Scene1.SceneState.BridgePart)
			return;
		float minDist = Vector3.Distance(PlayerController.playerPos, transform.position);
		// Progress only moves forward: a platform with a lower Id never takes CurrentId back.
		if(minDist < 3 && CurrentId < Id) {
			CurrentId = Id;
			Scene1.deathRespawn = transform.position + Vector3.up * 4;
		}

		// The ring rises to 7 units over two seconds while waiting to reconnect, and sinks back at
		// the same rate once Reconnected.
		ringFloatLerp += Time.deltaTime * (ReadyToReconnect && !Reconnected ? 1f : -1f) * 0.5f;
		ringFloatLerp = Mathf.Clamp01(ringFloatLerp);
		bridgeRing.localPosition = Vector3.up * ringFloatLerp * 7;

		if(ReadyToReconnect && platforms[Id + 1].ReadyToConnect && !Reconnecting) {
			Reconnecting = true;
			// The player is parented so they ride the platform's rise; the ring's start yaw and
			// its yaw toward the next platform are recorded once.
			PlayerController.playerTrans.parent = transform;
			OldY = transform.position.y;
			ringOldY = bridgeRing.eulerAngles.y;
			ringNewY = Quaternion.LookRotation(platforms[Id + 1].transform.position - transform.position).eulerAngles.y - 90;
		}
		if(Reconnecting && !Reconnected) {
			// Quarter rate makes the turn take four seconds, while the height uses
			// reconnectLerp*1.2, so the full Raise is reached after about 3.3 seconds.
			reconnectLerp += Time.deltaTime / 4f;
			reconnectLerp = Mathf.Clamp01(reconnectLerp);
			bridgeRing.eulerAngles = new Vector3(bridgeRing.eulerAngles.x, Mathf.SmoothStep(ringOldY, ringNewY, reconnectLerp), 0);
			transform.position = new Vector3(transform.position.x, OldY + Mathf.Clamp01(reconnectLerp * 1.2f) * Raise, transform.position.z);
		}
		// This runs once: it connects the bridge to the next platform's group, then detaches this
		// group and reattaches it half a second later.
		if(reconnectLerp >= 1f && !Reconnected) {
			PlayerController.playerTrans.parent = null;
			Reconnected = true;
			audio.clip = sfx_powerup;
			audio.Play();
			Bridge.CurrentBridge.Connect(platforms[Id + 1].bridgeConnectionGroup);
			Bridge.CurrentBridge.Relink(bridgeConnectionGroup, 0.5f);
		}
	}
}
