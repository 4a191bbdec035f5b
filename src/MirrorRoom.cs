/*
 * Scripts the mirror room. Update activates the mirror once, when the player is within 8 units of
 * the gate while the mirror is out of view. It also opens or closes the gate as the player turns,
 * and allows spinning only while the top mirror is visible and the hole mark is running. Start
 * then waits in turn for the gate walk-through, the mirror-move trigger and a sight of the mirror.
 * Finally it releases the monster and swings the mirror holder to 90 degrees.
 */
using UnityEngine;
using System.Collections;

public class MirrorRoom : MonoBehaviour {
	
	public Transform ringParticlesHolder;
	public GameObject[] activateObjects;

	public MirrorGate gate;
	public VisibilityDetector gateVisibility;
	public VisibilityDetector mirrorVisibility;
	public MirrorHolder mirrorHolder;
	public TriggerEventSource gateWalkThroughTrigger;
	public TriggerEventSource mirrorMoveTrigger;
	public TriggerEventSource creditsTrigger;
	public GameObject playerCredits;

	public GameObject mirrorActivation;
	public GameObject monster;

	public LightEffects[] lights;

	public VisibilityDetector topMirrorVisibility;
	public HoleMark holeMark;

	bool mirrorActive;

	bool walkedThroughGate;

	public GameObject SurroundingFire;

	void Awake(){
		Activate(false);
		creditsTrigger.TriggerEnter += creditsTrigger_TriggerEnter;
	}

	void creditsTrigger_TriggerEnter (object sender, int id, Collider collider)
	{
		playerCredits.SetActive(true);
	}

	IEnumerator Start () {
	
		while(!gateWalkThroughTrigger.Triggered) yield return new WaitForEndOfFrame();

		walkedThroughGate = true;

		SurroundingFire.SetActive(true);

		PlaySound.Play(GlobalData.Data.sfx_pianoA, transform.position);

		Scene2.WalkThroughGate();
		Scene2.PlayLine(15);

		while(!mirrorMoveTrigger.Triggered) yield return new WaitForEndOfFrame();
		mirrorMoveTrigger.renderer.material.color = Color.green;
		mirrorMoveTrigger.particleSystem.startColor = Color.green;
		mirrorMoveTrigger.light.color = Color.green;

		while(!mirrorVisibility.Visible) yield return new WaitForEndOfFrame();

		float origArmAngle = mirrorHolder.ArmAngle;
		float origMirrorAngle = mirrorHolder.MirrorAngle;

		monster.SetActive(true);
		Scene2.MonsterAttack();

		bool activated = false;
		// Stepping by deltaTime/4 makes the swing last about four seconds. Past the halfway point
		// the lights get their flicker and fade, once.
		for(float t = 0; t < 1; t += Time.deltaTime / 4f){

			if(t > 0.5f && !activated){
				activated = true;
				foreach(LightEffects light in lights){
					light.flickerPercent = 0.8f;
					light.IntensityFade(0, 0.6f);
				}
			}

			float lerp = Mathf.SmoothStep(0, 1, t);
			mirrorHolder.ArmAngle = Mathf.SmoothStep(origArmAngle, 90, lerp);
			mirrorHolder.MirrorAngle = Mathf.SmoothStep(origMirrorAngle, 90, lerp);
			yield return new WaitForEndOfFrame();
		}
	}

	public void Activate(bool active){
		foreach(GameObject go in activateObjects){
			go.SetActive(active);
		}
	}

	bool gateState;
	bool mirrorSpin;
	
	void Update () {

		float distPlayerToGate = Vector3.Distance(PlayerController.playerPos, gate.transform.position);

		if(!mirrorActive && distPlayerToGate < 8 && !mirrorVisibility.Visible){
			mirrorActivation.SetActive(true);
			mirrorActive = true;
			Scene2.DeactivateSpikeRoom();
			Scene2.PlayLine(14);
		}

		ringParticlesHolder.localEulerAngles += new Vector3(0, 180, 0) * Time.deltaTime;
	
		bool old = gateState;
		// True when the facing is at least 90 degrees from angle 0: a forwardAngle of 120 gives
		// true, and 30 gives false.
		gateState = !(Mathf.Abs(Mathf.DeltaAngle(PlayerController.forwardAngle, 0)) < 90);

		// Before the walk-through, the gate follows only changes of facing, and only while the
		// player is more than 3 units away. After it, the gate is held open.
		if(gateState != old && distPlayerToGate > 3 && !walkedThroughGate) gate.Open = gateState;
		if(walkedThroughGate) gate.Open = true;

		MirrorHolder.Spin = topMirrorVisibility.Visible && holeMark.Running;
	}

}
