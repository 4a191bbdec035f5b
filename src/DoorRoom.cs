/*
 * Runs a two-gate room puzzle. Each gate toggles when the player enters a gate area, or when the
 * player, inside the observe area, loses sight of a gate and then sees it again. A phase counter
 * gates the steps. Entering a gate area moves phase 0 to 1, and the walk-through trigger sets 2.
 * The see-hour trigger sets 3, but only once the double-look passage is open. Opening gate1 by
 * looking away in phase 2 or later sets DoubleLookOpen, which drives the lamp, a blocker, and
 * Scene2's music and lines.
 */
using UnityEngine;

public class DoorRoom : MonoBehaviour {

	public GateDoorSwitch gate0, gate1;

	public VisibilityDetector gate0_visibility, gate1_visibility;

	public TriggerEventSource trig0_gate0, trig0_gate1, trig1_gate0, trig1_gate1;
	public TriggerEventSource doorObserveArea, TriggerWalkThrough, TriggerSeeHour;

	public GameObject mark0, mark1;
	public Light IndicatorLamp;
	public GameObject DoubleLookBlock;
	public GameObject HourBlock;
	public GameObject AreaBlock;

	bool madeGreen;

	bool doubleLookOpen_var;
	bool DoubleLookOpen
	{
		get { return doubleLookOpen_var; }
		set { 
			Scene2.GreenLightMusic(value);
			if(!madeGreen && value){
				Scene2.PlayLine(3);
				madeGreen = true;
			}
			doubleLookOpen_var = value;
			IndicatorLamp.color = value ? Color.green : Color.red;
			DoubleLookBlock.SetActive(!value);
		}
	}

	int phase;

	bool playerInDoorObserveArea;
	/// <summary>
	/// Id of the last gate trigger entered. It starts at 0, so a gate-0 event is ignored until a
	/// gate-1 event has come first.
	/// </summary>
	int currentGateArea;

	/// <summary>
	/// Set when the watched gate leaves view, so its next return to view toggles it. Entering or
	/// leaving the observe area clears it, so the look-away must happen entirely inside that area.
	/// </summary>
	bool gateTrigger;
	bool isFirstLook;

	bool enteredObserverArea;

	// Use this for initialization
	void Start () {

		//init
		gate0.Closed = true;
		gate1.Closed = false;
		mark0.SetActive(false);
		mark1.SetActive(false);

		trig0_gate0.TriggerEnter += GateTriggerEnter;
		trig1_gate0.TriggerEnter += GateTriggerEnter;
		trig0_gate1.TriggerEnter += GateTriggerEnter;
		trig1_gate1.TriggerEnter += GateTriggerEnter;

		doorObserveArea.TriggerEnter += doorObserveArea_TriggerEnter;
		doorObserveArea.TriggerLeave += doorObserveArea_TriggerLeave;

		gate0_visibility.VisibilityChanged += gate0_visibility_VisibilityChanged;
		gate1_visibility.VisibilityChanged += gate1_visibility_VisibilityChanged;

		TriggerWalkThrough.TriggerEnter += TriggerWalkThrough_TriggerEnter;
		TriggerSeeHour.TriggerEnter += TriggerSeeHour_TriggerEnter;

		phase = 0;
	}

	void TriggerSeeHour_TriggerEnter (object sender, int id, Collider collider)
	{
		// Fires only after the passage is open. The trigger then disables itself, so this runs
		// once.
		if(!DoubleLookOpen) return;
		phase = 3;

		TriggerSeeHour.gameObject.SetActive(false);
		Clock.CurrentClock.fullRandHourRange = true;
		Clock.CurrentClock.GetComponent<VisibilityDetector>().RaycastTest = true;

		AreaBlock.SetActive(true);

		Scene2.PlayLine(4);
	}

	void TriggerWalkThrough_TriggerEnter (object sender, int id, Collider collider)
	{
		phase = 2;

		TriggerWalkThrough.gameObject.SetActive(false);
		Scene2.FirstOpenDoorMusic();

		Scene2.PlayLine(2);
	}

	void Update(){
		// HourBlock stays up whenever the current clock is not at its open hour. The check is
		// skipped while there is no clock.
		if(Clock.CurrentClock) HourBlock.SetActive(!Clock.CurrentClock.OpenHour);
	}

	void gate1_visibility_VisibilityChanged (bool visible, GameObject gobj)
	{

		if(phase == 0) return;

		if(!playerInDoorObserveArea) return;
		// Looking only toggles the gate opposite the area last entered. The gate tied to the
		// player's current area never responds.
		if(currentGateArea == 1) return;
		
		if(!visible){
			gateTrigger = true;
		}else{
			if(gateTrigger){
				gate1.Closed = !gate1.Closed;
				PlaySound.Play(gate1.Closed ? GlobalData.Data.sfx_lowA : GlobalData.Data.sfx_lowC, transform.position);
				gateTrigger = false;
				
				if(!gate1.Closed && phase > 1) DoubleLookOpen = true;
			}
		}
	}

	void gate0_visibility_VisibilityChanged (bool visible, GameObject gobj)
	{

		if(phase == 0) return;

		if(!playerInDoorObserveArea) return;
		if(currentGateArea == 0) return;
		
		if(!visible){
			gateTrigger = true;
		}else{
			if(gateTrigger){
				gateTrigger = false;
				gate0.Closed = !gate0.Closed;
				PlaySound.Play(gate0.Closed ? GlobalData.Data.sfx_lowA : GlobalData.Data.sfx_lowC, transform.position);
			}
		}
		
	}

	void doorObserveArea_TriggerLeave (object sender, int id, Collider collider)
	{
		playerInDoorObserveArea = false;
		gateTrigger = false;
		if(phase > 0) Scene2.DoorViewAreaTrigger(false);
	}

	void doorObserveArea_TriggerEnter (object sender, int id, Collider collider)
	{
		playerInDoorObserveArea = true;
		isFirstLook = true;
		gateTrigger = false;
		if(phase > 0) {
			Scene2.DoorViewAreaTrigger(true);
			if(!enteredObserverArea){
				Scene2.PlayLine(1);
				enteredObserverArea = true;
			}
		}

	}

	void GateTriggerEnter (object sender, int id, Collider collider)
	{
		if(currentGateArea == id) return;
		// Leaving phase 0 enables the look-away toggles and the Scene2 observe-area calls.
		if(phase == 0) phase = 1;
		currentGateArea = id;
		// Area 0 flips gate0, forces gate1 open and closes the double-look passage. Area 1 forces
		// gate0 open and flips gate1.
		if(id == 0){
			gate0.Closed = !gate0.Closed;
			gate1.Closed = false;
			DoubleLookOpen = false;
			mark0.SetActive(true);
			mark1.SetActive(false);
		}else{
			gate0.Closed = false;
			gate1.Closed = !gate1.Closed;
			mark0.SetActive(false);
			mark1.SetActive(true);
		}
	}
}
