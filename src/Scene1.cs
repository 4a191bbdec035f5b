/*
 * Drives the scripted first level as a chain of coroutines. Part1 runs the dark intro, the
 * changing room, the door and the tube ride, then starts Part2 for the colour-ring puzzles and the
 * bridge, and the sequence continues through the asteroid and the meteorite rain before loading
 * "Part 2". Each step waits by polling other components' flags once a frame, and swaps music
 * through MusicComposer and voice lines through this object's audio source. Static fields survive
 * a scene reload: Update turns a death into a teleport or a reload, and the skip flags then make
 * Part1 jump past the gated sections.
 */
using UnityEngine;
using System.Collections;

public class Scene1 : MonoBehaviour {
	
	//Sounds
	public AudioClip[] track = new AudioClip[11];
    
    //Colors
    public Color skyColor;
    public Color ambientColor;
    public Color nightColor;
	
	//Object references
    public Transform player;
    public Transform fallenTree;
    public Transform fallenTreeWind;
    public Transform[]    activateObjects0;
    public Transform[]    activateObjects1;
    public InvisibleMat   checkChair;
	/// <summary>
	/// doorTrigger ends the room section once it is out of view; doorVisibility holds the music
	/// change until the new door is in view.
	/// </summary>
	public VisibilityDetector doorTrigger,doorVisibility;
	public Transform table;
	public Transform door;
	/// <summary>
	/// The door opens only while none of these detectors reports Visible.
	/// </summary>
	public VisibilityDetector[] doorOpenDetectors;
	public TriggerEventSource doorWalkThroughTrigger;
	public Door doorControl;
	
	//Glass tube restore
	public Transform glassTube;
	
	//Helpers
	public HelpHUDItem LookAroundHelp;
	public HelpHUDItem TurnAroundHelp;
	public HelpHUDItem WalkAroundHelp;

	public LightEffects startPointLight,startDirectionalLight;

	public TriggerEventSource tubeTrigger0, tubeTrigger1;
	public GameObject smallForest;
	public GameObject terrainPhase;
	
	public GameObject whitePlane;
	
	public AudioClip[] lines;
	
	//Debug
	public static bool SkipToDoor = false;
	/// <summary>
	/// When set, every gated section of Part1 and Part2 is skipped and Part2 teleports the player
	/// to spawnAsteroid.
	/// </summary>
	public static bool SkipToAsteroid = false;
	
	public TubeElevator tubeElevator;
	public GameObject stationCollider;
	
	public FlockPositioner flock;
	public Transform spawnAsteroid;
	
	public Platform platform;
	public VisibilityDetector firstBridgeConnectionVisbility;
	public Transform firstBridgeConnection;
	public TriggerEventSource BridgeBreakTrigger;
	public BridgePlatform BridgeBreakPlatform;
	public GameObject ForestGlow;
	public BridgePlatform LastBridgePlatform;
  public GameObject CastlePart;
  public GameObject[] StationDisableObjects;
	public GameObject AsteroidObj;
	public GameObject clouds;
	
	public PuzzleRing[] turnPlatformRings;
	public PuzzleRing[] makeBridgeRings;
	public GameObject bridge;
	
	public SoundFade[] fadeOutAll;
	
	public GameObject SmallMeteorites;
	
	//States
	public enum SceneState{
		Dark,
		SmallChanges,
		BiggerChanges,
		MakeDoor,
		BridgePart
	}
    /// <summary>
    /// Static and advanced by Part1 and Part2 as the story moves on; only the full intro path sets
    /// it back to Dark.
    /// </summary>
    public static SceneState State = SceneState.Dark;
	
	/// <summary>
	/// Set when the player walks through the door; ends the BeginningLightsAnim loop.
	/// </summary>
	private bool breakLightAnim = false;
	
	/// <summary>
	/// When non-null, a death teleports the player here instead of reloading the scene.
	/// </summary>
	public static Vector3? deathRespawn = null;
	
	void Awake() {
		glassTube.gameObject.SetActive(false);
		terrainPhase.SetActive(true);
		// The terrain stays active but is parked 1000 units below; Part1 moves it back to the
		// origin when the tube ride reaches the sky.
		terrainPhase.transform.position = new Vector3(0.0f,-1000.0f,0.0f);
		foreach (Transform activateObject in activateObjects0) {
			activateObject.gameObject.SetActive(false);
		}
		foreach (Transform activateObject in activateObjects1) {
			activateObject.gameObject.SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(Part1());
	}
	
	IEnumerator Part1() {
		// Movement and turning start enabled so skipped runs are playable at once; the full intro
		// then locks both.
		PlayerController.AllowMove = true;
		PlayerController.AllowTurn = true;
		CameraEffects.SetBgColor(0.0f,Color.black);
		if (!SkipToDoor && !SkipToAsteroid) {
			PlayerController.AllowMove = false;
			PlayerController.AllowTurn = false;
			// Zero-duration fades put both lights at intensity 0 at once, so the intro starts in
			// darkness.
			startPointLight.IntensityFade(0.0f,0.0f);
			startDirectionalLight.IntensityFade(0.0f,0.0f);
			State = SceneState.Dark;
	
			MusicComposer.AddClip(track[0],player);
			MusicComposer.Play(track[0],1.0f,true);
			
			yield return new WaitForSeconds(4.0f);
			CameraEffects.SetBloom(5.0f,10.0f);
			yield return new WaitForSeconds(10.0f);
			audio.clip = lines[0];
			audio.Play();
			// Voice lines are awaited by polling isPlaying every physics step.
			while (audio.isPlaying) {
				yield return new WaitForFixedUpdate();
			}
			fallenTree.audio.Play();
			yield return new WaitForSeconds(4.0f);
			
			// The wind object is switched on for only one second while the music changes.
			fallenTreeWind.gameObject.SetActive(true);
			MusicComposer.StopAll(1.0f);
			MusicComposer.AddClip(track[1],player);
			MusicComposer.AddClip(track[2],startPointLight.transform);
			MusicComposer.AddClip(track[3],table);
			MusicComposer.Play(track[1],1.0f,true);
			yield return new WaitForSeconds(1.0f);
			fallenTreeWind.gameObject.SetActive(false);
			
			yield return new WaitForSeconds(2.0f);
			audio.clip = lines[1];
			audio.Play();
			while (audio.isPlaying) {
				yield return new WaitForFixedUpdate();
			}
		}
		CameraEffects.SetBloom(1.0f,0.25f);
		
		if (!SkipToAsteroid) {
		  // The light bobbing runs alongside the rest of Part1 until breakLightAnim is set at the
		  // door.
		  StartCoroutine(BeginningLightsAnim());
		  startPointLight.flickerPercent = 0.1f;
		  startPointLight.IntensityFade(0.6f,10.0f);
		  startDirectionalLight.IntensityFade(0.2f,10.0f);
		}
		
		if (!SkipToDoor && !SkipToAsteroid) {
			MusicComposer.Play(track[2],4.0f,true);
			yield return new WaitForSeconds(10.0f);
			State = SceneState.SmallChanges;
			audio.clip = lines[2];
			audio.Play();
			foreach (Transform activateObject in activateObjects0) {
				activateObject.gameObject.SetActive(true);
			}
			LookAroundHelp.Activated = true;
			yield return new WaitForSeconds(4.0f);
			LookAroundHelp.Activated = false;
			// Waits for checkChair to report Invisible, then for the voice line to finish.
			while (!checkChair.Invisible) {
				yield return new WaitForEndOfFrame();
			}
			while (audio.isPlaying) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(4.0f);
			MusicComposer.Play(track[1],1.0f,false);
			MusicComposer.Play(track[3],1.0f,true);
			State = SceneState.BiggerChanges;
			audio.clip = lines[3];
			audio.Play();
			foreach (Transform activateObject in activateObjects1) {
				activateObject.gameObject.SetActive(true);
			}
			TurnAroundHelp.Activated = true;
			PlayerController.AllowTurn = true; //Was disabled by checkChair
			yield return new WaitForSeconds(6.0f);
			TurnAroundHelp.Activated = false;
			while (audio.isPlaying) {
				yield return new WaitForFixedUpdate();
			}
			audio.clip = lines[4];
			audio.Play();
			while (audio.isPlaying) {
				yield return new WaitForFixedUpdate();
			}
			
			// Loops until every ShowHide on activateObjects1 has used up its changes (MaxChanges
			// at 0 or below); objects without a ShowHide are ignored.
			bool canContinue = true;
			do {
				yield return new WaitForEndOfFrame();
				canContinue = true;
				foreach (Transform activateObject in activateObjects1) {
					ShowHide showHide = activateObject.gameObject.GetComponent<ShowHide>();
					if (showHide && showHide.MaxChanges > 0) {
						canContinue = false;
						break;
					}
				}
			} while (!canContinue);
			audio.clip = lines[5];
			audio.Play();
			while (audio.isPlaying) {
				yield return new WaitForFixedUpdate();
			}
			doorTrigger.gameObject.SetActive(true);
			// Four frames pass after activating the trigger before Visible is polled; the section
			// ends once the trigger is out of view.
			for (int i=0;i<4;++i) {
				yield return new WaitForEndOfFrame();
			}
			while (doorTrigger.Visible) {
				yield return new WaitForEndOfFrame();
			}
		}
		// Cleared once the door is reached so the skip covers a single reload; Update sets it
		// again on the next death.
		SkipToDoor = false;
		
		if (!SkipToAsteroid) {
			doorTrigger.gameObject.SetActive(false);
			// The table is swapped for the door while the trigger is out of view, then the music
			// change waits until the door comes into view.
			table.gameObject.SetActive(false);
			door.gameObject.SetActive(true);
			while (!doorVisibility.Visible) {
				yield return new WaitForEndOfFrame();
			}
			
			MusicComposer.StopAll(1.0f);
			MusicComposer.AddClip(track[4],player);
			MusicComposer.AddClip(track[5],player);
			MusicComposer.Play(track[4],1.0f,true);
			
			audio.clip = lines[6];
			audio.Play();
			PlaySound.Play(GlobalData.Data.sfx_deepC,door.transform.position);
			BevelCubeGenerator.Stop();
			yield return new WaitForSeconds(4.0f);
		}
		PlayerController.AllowMove = true;
		WalkAroundHelp.Activated = true;
		
		if (!SkipToAsteroid) {
			bool doorOpen = false;
			bool walkedThrough = false;
			// Each frame the door should be open only if no detector is visible. On each change
			// Triggered is cleared so an earlier pass does not count, and closing also pauses one
			// second. The loop ends when the walk-through trigger fires while the door is open.
			do {
				bool shouldOpen = true;
				for (int i=0;i<doorOpenDetectors.Length;++i) {
					if (doorOpenDetectors[i].Visible) {
						shouldOpen = false;
						break;
					}
				}
				if (doorOpen != shouldOpen) {
					doorOpen = shouldOpen;
					if (doorOpen) {
						doorWalkThroughTrigger.Triggered = false;
						doorControl.Open();
					} else {
						doorWalkThroughTrigger.Triggered = false;
						doorControl.Close();
						yield return new WaitForSeconds(1.0f);
					}
				}
				if (doorOpen && doorWalkThroughTrigger.Triggered) {
					walkedThrough = true;
				}
				yield return new WaitForEndOfFrame();
			} while (!walkedThrough);
			WalkAroundHelp.Activated = false;
			
			MusicComposer.Play(track[5],1.0f,true);
			PlaySound.Play(GlobalData.Data.sfx_deepA,door.transform.position);
			breakLightAnim = true;
			
			//Replace the activation tube
			glassTube.gameObject.SetActive(true);
			fallenTree.gameObject.SetActive(false);
			Quaternion prevRot = startDirectionalLight.transform.rotation;
			// The light swings to a fixed rotation over two seconds, since l grows by deltaTime/2.
			// SmoothStep applied twice eases harder than once: at l=0.25 one SmoothStep gives
			// about 0.156, the second about 0.066.
			Quaternion newRot = Quaternion.Euler(36,327,89);
			float l = 0.0f;
			while (l<1.0f) {
				startDirectionalLight.transform.rotation = Quaternion.Slerp(prevRot,newRot,Mathf.SmoothStep(0.0f,1.0f,Mathf.SmoothStep(0.0f,1.0f,l)));
				yield return new WaitForEndOfFrame();
				l+=Time.deltaTime/2.0f;
			}
			
			audio.clip = lines[7];
			audio.Play();
			// The elevator sets run once the player is within 2.7 units after it has opened;
			// parenting the player makes the player rise with it.
			while (!tubeElevator.run) {
				yield return new WaitForEndOfFrame();
			}
			player.transform.parent = tubeElevator.transform;
			MusicComposer.StopAll(1.0f);
			MusicComposer.AddClip(track[6],player);
			MusicComposer.AddClip(track[7],player);
			MusicComposer.AddClip(track[8],player);
			MusicComposer.AddClip(track[9],player);
			MusicComposer.Play(track[6],1.0f,true);
			
			yield return new WaitForSeconds(3.0f);
			
			audio.clip = lines[8];
			audio.Play();
		
			while (!tubeTrigger0.Triggered) {
				yield return new WaitForEndOfFrame();
			}
			MusicComposer.Play(track[7],1.0f,true);
			// The forest is raised 25.5 units once tubeTrigger0 fires.
			smallForest.transform.localPosition += Vector3.up*25.5f;
			CameraEffects.SetFog(0.5f,200.0f,500.0f);
		}
		// On the full path BeginningLightsAnim has stopped by now; with SkipToAsteroid it was
		// never started.
		Destroy(startPointLight.gameObject);
		
		if (!SkipToAsteroid) {
			yield return new WaitForSeconds(1.0f);
			audio.clip = lines[9];
			audio.Play();
			
			while (!tubeTrigger1.Triggered) {
				yield return new WaitForEndOfFrame();
			}
			
			MusicComposer.Play(track[8],1.0f,true);
			MusicComposer.Play(track[9],1.0f,true);
		}
		
		// From here both paths meet: sky, fog, ambient and light are set for the outdoor phase.
		CameraEffects.SetFog(0.5f, 1000.0f, 2000.0f, skyColor);
		CameraEffects.SetBgColor(0.5f,skyColor);
		CameraEffects.SetAmbientColor(6.0f,ambientColor);
		startDirectionalLight.IntensityFade(1.0f,2.0f);
		smallForest.SetActive(false);
		whitePlane.SetActive(false);
		// Brings the terrain parked in Awake back to the origin.
		terrainPhase.transform.position = new Vector3(0.0f,0.0f,0.0f);
		
		flock.gameObject.SetActive(true);
		clouds.SetActive(true);
		
		if (!SkipToAsteroid) {
			Quaternion prevRot = startDirectionalLight.transform.rotation;
			Quaternion newRot = Quaternion.Euler(53,13,225);
			float l = 0.0f;
			// Same double-eased swing, over one second here.
			while (l<1.0f) {
				startDirectionalLight.transform.rotation = Quaternion.Slerp(prevRot,newRot,Mathf.SmoothStep(0.0f,1.0f,Mathf.SmoothStep(0.0f,1.0f,l)));
				yield return new WaitForEndOfFrame();
				l+=Time.deltaTime/1.0f;
			}
		}
		bridge.SetActive(false);
		
        if (!SkipToAsteroid) {
    	  yield return new WaitForSeconds(0.5f);
    		audio.clip = lines[10];
    		audio.Play();
    		// Waits until the elevator reaches its top and clears run, then unparents the player.
    		while (tubeElevator.run) {
    			yield return new WaitForEndOfFrame();
    		}
            flock.height = 12.0f;
            flock.circleRadius = 30.0f;
            player.transform.parent = null;
    		MusicComposer.StopAll(1.0f);
    		MusicComposer.AddClip(track[10],player);
    		MusicComposer.Play(track[10],1.0f,true);
    		
    		stationCollider.SetActive(true);
        }

		// Part2 starts while Part1 still waits to play its last voice line.
		StartCoroutine(Part2());
		if (!SkipToAsteroid) {
			yield return new WaitForSeconds(2.0f);
			audio.clip = lines[11];
			audio.Play();
		}
		
	}
	
	IEnumerator Part2() {
		if (SkipToAsteroid) {
			PlayerController.playerTrans.position = spawnAsteroid.position;
		}
		ForestGlow.SetActive(true);
		
		if (!SkipToAsteroid) {
  		//Turn object by color challenge
  		foreach (PuzzleRing ring in turnPlatformRings) {
  			ring.AllowColorChange = true;
  		}
  		// Solved when every ring is visible, not StartDisabled, and shows the same colour as the
  		// first ring; checked once a frame. The first element is read, so the array must not be
  		// empty.
  		bool puzzleSolved = false;
  		do {
  			yield return new WaitForEndOfFrame();
  			
  			puzzleSolved = true;
  			Color checkColor = turnPlatformRings[0].RingColor;
  			foreach (PuzzleRing ring in turnPlatformRings) {
  				if (ring.StartDisabled || !ring.Visible || checkColor != ring.RingColor) {
  					puzzleSolved = false;
  				}
  			}
  		} while(puzzleSolved == false);
  		foreach (PuzzleRing ring in turnPlatformRings) {
  			ring.AllowColorChange = false;
  		}
  		
  		// The player rides the platform as a child; the wait lasts until Turn is cleared and
  		// turnStrength has dropped to 0.
  		player.transform.parent = platform.transform;
  		platform.Turn = true;
  		while (platform.Turn || platform.turnStrength > 0.0f) {
  			yield return new WaitForEndOfFrame();
  		}
  		yield return new WaitForSeconds(0.5f);
  		foreach (PuzzleRing ring in turnPlatformRings) {
  			ring.DestroyOnInvisible = true;
  		}
  		player.transform.parent = null;
		
  		// The bridge rings are enabled only after the first bridge connection has left view.
  		while (firstBridgeConnectionVisbility.Visible) {
  			yield return new WaitForEndOfFrame();
  		}
  		foreach (PuzzleRing ring in makeBridgeRings) {
  			ring.gameObject.SetActive(true);
  			ring.AllowColorChange = true;
  		}
  		do {
  			yield return new WaitForEndOfFrame();
  			
  			// Same check as the first puzzle, without the StartDisabled condition.
  			puzzleSolved = true;
  			Color checkColor = makeBridgeRings[0].RingColor;
  			foreach (PuzzleRing ring in makeBridgeRings) {
  				if (!ring.Visible || checkColor != ring.RingColor) {
  					puzzleSolved = false;
  				}
  			}
  		} while(puzzleSolved == false);
  		foreach (PuzzleRing ring in makeBridgeRings) {
  			ring.AllowColorChange = false;
  		}
  		
  		audio.clip = lines[12];
  		audio.Play();
  		while (firstBridgeConnectionVisbility.Visible) { //If bridge didnt settle yet. Shouldnt happen in game.
  			yield return new WaitForEndOfFrame();
  		}
  		
  		State = SceneState.BridgePart;
  		
  		bridge.SetActive(true);
  		while (!firstBridgeConnectionVisbility.Visible) {
  			yield return new WaitForEndOfFrame();
  		}
  		while (audio.isPlaying) {
  			yield return new WaitForEndOfFrame();
  		}
  		audio.clip = lines[13];
  		audio.Play();
		
  		MusicComposer.StopAll(1.0f);
  		MusicComposer.AddClip(track[11],player);
  		MusicComposer.Play(track[11],1.0f,true);
  		
  		// Waits until BridgePlatform.CurrentId is no longer -1.
  		while (BridgePlatform.CurrentId == -1) {
  			yield return new WaitForEndOfFrame();
  		}
  		
      // Station objects are disabled while the connection is out of sight, then the sequence waits
      // for it to be seen again.
      while (firstBridgeConnectionVisbility.Visible) {
  		  yield return new WaitForEndOfFrame();
  	  }
  	  
      foreach (GameObject obj in StationDisableObjects) {
          obj.SetActive(false);
      }
		
  		while (!firstBridgeConnectionVisbility.Visible) {
  			yield return new WaitForEndOfFrame();
  		}
  		
  		PlaySound.Play(GlobalData.Data.sfx_pianoA,transform.position);
  		flock.height = 5.0f;
  		flock.circleRadius = 25.0f;
            flock.circleSpeed /= 2.5f;
  		
  		// Detaches the first connection, marks platform 0 ready to reconnect and makes it current.
  		Bridge.CurrentBridge.Disconnect(firstBridgeConnection);
  		BridgePlatform.platforms[0].ReadyToReconnect = true;
  		BridgePlatform.CurrentId = 0;
  		
  		firstBridgeConnection.gameObject.SetActive(false);
  		
  		yield return new WaitForSeconds(1.0f);
  		audio.clip = lines[14];
  		audio.Play();
  		while (!BridgeBreakTrigger.Triggered) {
  			yield return new WaitForEndOfFrame();
  		}
  		PlaySound.Play(GlobalData.Data.sfx_pianoC,transform.position);
  		
  		// The platform that is current when the break trigger fires powers down, the bridge
  		// relinks to the break platform's group, and the light turns over 0.6 seconds before the
  		// power-up sound.
  		BridgePlatform currentPlatform = BridgePlatform.platforms[BridgePlatform.CurrentId];
  		currentPlatform.audio.clip = currentPlatform.sfx_powerdown;
  		currentPlatform.audio.Play();
  		
  		Bridge.CurrentBridge.Relink(BridgeBreakPlatform.bridgeConnectionGroup,0.6f);
  		
  		Quaternion prevRot = startDirectionalLight.transform.rotation;
  		Quaternion newRot = Quaternion.Euler(53,333,225);
  		float oldShadowStrength = startDirectionalLight.light.shadowStrength;
  		float l = 0.0f;
  		while (l<1.0f) {
  			startDirectionalLight.transform.rotation = Quaternion.Slerp(prevRot,newRot,Mathf.SmoothStep(0.0f,1.0f,Mathf.SmoothStep(0.0f,1.0f,l)));
  			yield return new WaitForEndOfFrame();
  			l+=Time.deltaTime/0.6f;
  		}
  		
  		currentPlatform.audio.clip = currentPlatform.sfx_powerup;
  		currentPlatform.audio.Play();
  		
  		// Waits for the last platform to reconnect before the music change.
  		while (!LastBridgePlatform.Reconnected) {
  			yield return new WaitForEndOfFrame();
  		}
  		yield return new WaitForSeconds(1.0f);
  		audio.clip = lines[15];
  		audio.Play();
  		MusicComposer.StopAll(1.0f);
  		MusicComposer.AddClip(track[12],player);
  		MusicComposer.Play(track[12],1.0f,true);
		
  		//make them disconnect from the last platform
  		Bridge.CurrentBridge.Disconnect(LastBridgePlatform.bridgeConnectionGroup);
  	}

    // Snaps the light to the rotation the break turn ended on.
    startDirectionalLight.transform.rotation = Quaternion.Euler(53,333,225);

	// Set so that a reload after this point skips straight to the asteroid section.
	SkipToAsteroid = true;
    PlaySound.Play(GlobalData.Data.sfx_pianoC,transform.position);
    FloatingIsland.FloatAway = true;
    flock.height = 20f;
    flock.circleRadius = 40f;
    flock.circleSpeed /= 2f;
	
	yield return new WaitForSeconds(4.0f);
	audio.clip = lines[16];
	audio.Play();
		
	// Cleared so any later death reloads the scene instead of teleporting.
	deathRespawn = null;
	CastlePart.SetActive(true);
	// The last platform is disabled only once its child detector reports it out of view.
	VisibilityDetector lastBridgeVisibility = LastBridgePlatform.GetComponentInChildren<VisibilityDetector>();
	while (lastBridgeVisibility.Visible) {
		yield return new WaitForEndOfFrame();
	}
	LastBridgePlatform.gameObject.SetActive(false);
	
	audio.clip = lines[17];
	audio.Play();
	
	while (audio.isPlaying) {
		yield return new WaitForEndOfFrame();
	}
	yield return new WaitForSeconds(1.0f);
	
	audio.clip = lines[18];
	audio.Play();
	SmallMeteorites.SetActive(true);
	
	//Meteorite rain begins slow and gets faster
	for (int i=0;i<10;++i) {
		// The rate rises by 4 each second: 4, 8, up to 40 after ten steps.
		SmallMeteorites.particleSystem.emissionRate = (i+1)*4;
		yield return new WaitForSeconds(1.0f);
	}
	
	AsteroidObj.SetActive(true);
	Asteroid asteroid = AsteroidObj.GetComponent<Asteroid>();
	clouds.particleSystem.enableEmission = false;
	foreach (ParticleSystem part in ForestGlow.GetComponentsInChildren<ParticleSystem>()) {
		part.enableEmission = false;
	}

	while (!asteroid.Visibility.Visible) { //Incase some fly away or whatever
		yield return new WaitForEndOfFrame();
	}
	// Unblock is set only after the asteroid is seen; the next wait is for it to become Active.
	asteroid.Unblock = true;
	
    while (!asteroid.Active) {
		yield return new WaitForEndOfFrame();
    }
	
	MusicComposer.StopAll(0.1f);
	MusicComposer.AddClip(track[13],player);
	MusicComposer.Play(track[13],0.1f,true);
	
	yield return new WaitForSeconds(1.0f);
    audio.clip = lines[19];
	audio.Play();

    // Night colours fade in over one second once the moon is active, and the light drops to 0.4.
    while (!asteroid.MoonActive) {
      yield return new WaitForEndOfFrame();
    }
	
	MusicComposer.StopAll(1.0f);
	MusicComposer.AddClip(track[14],player);
	MusicComposer.Play(track[14],1.0f,true);
	
	CameraEffects.SetBgColor(1.0f,nightColor);
	CameraEffects.SetFog(1.0f,1000.0f,2000.0f,nightColor);
    CameraEffects.SetAmbientColor(1.0f,nightColor);
	startDirectionalLight.IntensityFade(0.4f,1.0f);
    
	yield return new WaitForSeconds(1.0f);
	
	asteroid.Disappear();
	// While attackLerp runs to 1, sky, fog and ambient go from nightColor to black and the light
	// from 0.4 to 0 through zero-duration calls each frame; at attackLerp 0.5 the light is at 0.2.
	while (asteroid.attackLerp<1.0f) {
		Color newC = Color.Lerp(nightColor,Color.black,asteroid.attackLerp);
		CameraEffects.SetBgColor(0.0f,newC);
		CameraEffects.SetFog(0.0f,1000.0f,2000.0f,newC);
      	CameraEffects.SetAmbientColor(0.0f,newC);
	  	startDirectionalLight.IntensityFade(Mathf.Lerp(0.4f,0.0f,asteroid.attackLerp),0.0f);
		yield return new WaitForEndOfFrame();
	}
	
	yield return new WaitForSeconds(4.0f);
	// The rain slows again: i from 10 down to 1 gives rates 44 down to 8; lines[20] starts on the
	// sixth step, at rate 24.
	for (int i=10;i>0;--i) {
		SmallMeteorites.particleSystem.emissionRate = (i+1)*4;
		if (i==5) {
			audio.clip = lines[20];
			audio.Play();
		}
		yield return new WaitForSeconds(1.0f);
	}

	yield return new WaitForSeconds(1.0f);

	SmallMeteorites.particleSystem.enableEmission = false;
	

	audio.clip = lines[21];
	audio.Play();

	// Every SoundFade targets 0 and the music stops over six seconds, matching the wait before the
	// next level loads.
	foreach (SoundFade fade in fadeOutAll) {
		fade.TargetVolume = 0.0f;
		fade.FadeSpeed = 4.0f;
	}
	
	MusicComposer.StopAll(6.0f);
	
	yield return new WaitForSeconds(6.0f);
	Application.LoadLevel("Part 2");
  }
  /// <summary>
  /// Each physics step the point light jitters up to 0.01 units per axis around its start and bobs
  /// by up to 0.5 on a sine of elapsed time, while the directional light tilts about x by up to 10
  /// degrees plus up to 1 degree of noise.
  /// </summary>
  IEnumerator BeginningLightsAnim() {
	Vector3 startPoint = startPointLight.transform.position;
	Quaternion startRotation = startDirectionalLight.transform.rotation;
	float floatAngle = 0;
	while (true) {
		if (breakLightAnim) break;
		startPointLight.transform.position = startPoint+new Vector3(Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f))*0.01f+Vector3.up*Mathf.Sin(floatAngle)*0.5f;
		startDirectionalLight.transform.rotation = startRotation*Quaternion.Euler(new Vector3(Mathf.Sin(floatAngle)*10+Random.Range(-1.0f,1.0f),0.0f,0.0f));
		floatAngle+=Time.deltaTime;
		yield return new WaitForFixedUpdate();
	}
	yield break;
  }
  
  void Update() {
  	// The flags are cleared first so a death is handled once. With deathRespawn set the player is
  	// teleported and the overlay turned off; otherwise the level reloads with SkipToDoor set, and
  	// Part1 resumes at the door.
  	if (PlayerController.Dead) {
		PlayerController.Dead = false;
		PlayerController.deathTriggered = false;
		if (deathRespawn != null) {
			PlayerController.playerTrans.position = (Vector3)deathRespawn;
			CameraEffects.SetOverlay(false);
		} else {
			SkipToDoor = true;
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
  }
}
