/*
 * Advances a mark through phases. The player stands in its trigger, which makes Running true, and
 * this lets the mirror spin. Once the mirror has turned more than 90 degrees, entering the spin
 * trigger while the top mirror is visible calls NextPhase. Each phase swaps the mesh and colour,
 * activates more wobbler children, and fades the light and wobbler tint. The fourth step opens the
 * hole, stops player movement and terrain collision, and calls Scene2.End.
 */
using UnityEngine;
using System.Collections;

public class HoleMark : MonoBehaviour {

	public Material wobblerMaterial;
	public Mesh[] phaseMeshes;
	public Color[] phaseColors;
	public int phase;

	bool playerIn;
	public bool Running { get{ return playerIn; } }

	public VisibilityDetector topMirrorVisibility;
	public TriggerEventSource mirrorSpinTrigger;

	VisibilityDetector markVisibility;
	TriggerEventSource trigger;

	public GameObject hole;
	public TerrainCollider terrainCollider;

	public GameObject playerLight;
	public ParticleSystem surroundingParticles;
	
	public Transform wobblers;

	bool wasInvisible;

	// Use this for initialization
	void Awake () {
		trigger = GetComponent<TriggerEventSource>();
		trigger.TriggerEnter += trigger_TriggerEnter;
		trigger.TriggerLeave += trigger_TriggerLeave;

		markVisibility = GetComponent<VisibilityDetector>();
		markVisibility.VisibilityChanged += HoleMark_VisibilityChanged;

		topMirrorVisibility.VisibilityChanged += topMirrorVisibility_VisibilityChanged;


		mirrorSpinTrigger.TriggerEnter += mirrorSpinTrigger_TriggerEnter;
		mirrorSpinTrigger.TriggerLeave += mirrorSpinTrigger_TriggerLeave;

		renderer.material.color = phaseColors[0];
		// The light starts black, so the first fade brings it up to the phase 0 colour.
		light.color = Color.black;
		StartCoroutine(LightColorChange(phaseColors[0]));

		ActivateWobblers(0);
	}

	void ActivateWobblers(int id){
		// Turns on every child whose name contains the id as a substring. Children are never
		// turned off, so wobblers from earlier phases stay active.
		for(int c = 0; c < wobblers.GetChildCount(); c++){
			Transform child = wobblers.GetChild(c);
			if(child.name.Contains(id.ToString())) child.gameObject.SetActive(true);
		}
	}

	void mirrorSpinTrigger_TriggerLeave (object sender, int id, Collider collider)
	{
		MirrorHolder.AngleCounter = 0;
	}

	void mirrorSpinTrigger_TriggerEnter (object sender, int id, Collider collider)
	{
		// The angle count is reset on entering, on leaving and on any top-mirror visibility
		// change. So the 90 degrees must build up in one stretch outside this trigger, with the
		// top mirror's visibility unchanged.
		if(MirrorHolder.AngleCounter > 90 && topMirrorVisibility.Visible) NextPhase();
		MirrorHolder.AngleCounter = 0;
	}

	void topMirrorVisibility_VisibilityChanged (bool visible, GameObject gobj)
	{
		MirrorHolder.AngleCounter = 0;
	}

	void NextPhase(){
		GameObject go = PlaySound.Play(GlobalData.Data.sfx_deepC, transform.position);
		// Pitch rises with the phase before the increment: phase 0 plays at 1.0 and phase 3 at
		// 1.45.
		go.audio.pitch = 1 + phase * 0.15f;

		phase++;
		ActivateWobblers(phase);

		// Phases 1 to 3 index phaseMeshes and phaseColors, so each array needs at least four
		// entries.
		if(phase < 4){
			GetComponent<MeshFilter>().mesh = phaseMeshes[phase];
			renderer.material.color = phaseColors[phase];
			StartCoroutine(LightColorChange(phaseColors[phase]));
		}else{
			// Clearing playerIn makes Running false, which also ends the mirror spin driven from
			// MirrorRoom.
			hole.SetActive(true);
			playerLight.SetActive(true);
			terrainCollider.enabled = false;
			PlayerController.AllowMove = false;
			PlayerController.gravityModifier /= 4;
			CameraEffects.SetFog(3, 15, 45, Color.black);
			Scene2.End();
			renderer.enabled = false;
			StartCoroutine(LightColorChange(Color.black));
			playerIn = false;
			Scene2.PlayLine(17);
		}
	}

	/// <summary>
	/// Fades the light to newColor over about one second. Each frame the wobbler tint follows the
	/// light colour, raised by 0.015 per channel and clamped, with its own alpha kept. The particle
	/// colour switches at once.
	/// </summary>
	IEnumerator LightColorChange(Color newColor){
		surroundingParticles.startColor = newColor;

		Color oldColor = light.color;
		for(float t = 0; t < 1; t += Time.deltaTime){
			Color c = Color.Lerp(oldColor, newColor, t);
			light.color = c;
			float alpha = wobblerMaterial.GetColor("_TintColor").a;
			wobblerMaterial.SetColor("_TintColor", new Color(Mathf.Clamp01(c.r + 0.015f), Mathf.Clamp01(c.g + 0.015f), Mathf.Clamp01(c.b + 0.015f), alpha));
			yield return new WaitForEndOfFrame();
		}
		light.color = newColor;
	}

	
	void HoleMark_VisibilityChanged (bool visible, GameObject gobj)
	{
	}


	bool notFirstPlayerIn;
	void trigger_TriggerLeave (object sender, int id, Collider collider)
	{
		// The exit chime sounds only if the player was counted inside, so it stays silent after
		// the final phase.
		if(playerIn) PlaySound.Play(GlobalData.Data.sfx_pianoC, transform.position);
		playerIn = false;
		surroundingParticles.emissionRate = 10;
	}

	void trigger_TriggerEnter (object sender, int id, Collider collider)
	{
		if(!notFirstPlayerIn){
			Scene2.PlayLine(16);
			notFirstPlayerIn = true;
		}
		playerIn = true;
		PlaySound.Play(GlobalData.Data.sfx_pianoA, transform.position);
		surroundingParticles.emissionRate = 50;
	}
}
