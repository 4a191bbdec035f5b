/*
 * Directs the second scene: it plays the intro, the voice lines and the music for each stage, and
 * rooms such as SpikeRoom call its static methods to move the story on. Each music stage stops
 * what is playing, registers its clips with MusicComposer and starts the first one. The static
 * skip flags outlive a scene reload, so after a death Start puts the player back at the spike room
 * or the mirror room. Because every static member works through the single instance stored in
 * Awake, they can only be used once that Awake has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scene2 : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by every static method; a second Scene2 would replace it.
    /// </summary>
    static Scene2 thisobj;
    public Transform spikeSpawn;
    public Transform mirrorSpawn;
    public AudioClip[] track;
    public AudioClip spikes_secondary_track;
    public Transform player;
    public DoorRoom doorRoom;
    public MirrorRoom mirrorRoom;
    public SpikeRoom spikeRoom;
    public LightEffects[] beginningLamps;
    public AudioClip[] lines;
    float beginningLightIntensity;
    /// <summary>
    /// Static, so they keep their values when Update reloads the level after a death; StartSpikes
    /// and StartGateScene set them.
    /// </summary>
    public static bool skipToSpikes, skipToMirror;
	// Start of room
	// Ambient light. Left open door
	// Dark door room with glowing lights on the ground. Red to green light and backing lights. -- BEFORE OPEN DOOR
	// Backroom where the lighting doesnt come down.  Small door unlocks -- BEFORE GREEN LIGHT
	// Level under filled with spikes, many doors open on the other side
	// Walk to center, each room where lamps are off but one lamp is on
	// Then walk to large gate where the monster is circling

    void Awake()
    {
        thisobj = this;
    }

    /// <summary>
    /// Swaps the clip on the one AudioSource, so any line still playing is cut off; SpikeRoom
    /// checks LinePlaying first when it must not do that.
    /// </summary>
    public static void PlayLine(int id)
    {
        thisobj.audio.clip = thisobj.lines[id];
        thisobj.audio.Play();
    }

    public static bool LinePlaying { get { return thisobj.audio.isPlaying; } }

    void Update()
    {
        // Dead is cleared before the reload so the reload is requested only once.
        if (PlayerController.Dead)
        {
            PlayerController.Dead = false;
            Application.LoadLevel(Application.loadedLevelName);
        }
    }

    IEnumerator Start()
    {
        CameraEffects.SetBgColor(0, Color.black);
        PlayerController.Dead = false;
        PlayerController.deathTriggered = false;
        // Full intro, only on a fresh start: lamps go dark at once, music starts after 2 s, and
        // after 2 more seconds the lamps fade back up over 4 s.
        if (!skipToSpikes && !skipToMirror)
        {
            // The first lamp's intensity is taken as the target for all lamps, so they all come
            // back at that value.
            beginningLightIntensity = beginningLamps[0].light.intensity;
            foreach (LightEffects lamp in beginningLamps)
            {
                lamp.IntensityFade(0, 0);
            }
            yield return new WaitForSeconds(2);
            MusicComposer.AddClip(track[0], player);
            MusicComposer.AddClip(track[1], player);
            MusicComposer.Play(track[0], 1, true);	// Ambient song
            yield return new WaitForSeconds(2);
            foreach (LightEffects lamp in beginningLamps)
            {
                lamp.IntensityFade(beginningLightIntensity, 4);
            }
        }
        PlayerController.AllowMove = PlayerController.AllowTurn = true;
        if (!skipToSpikes && !skipToMirror)
            PlayLine(0);
        if (skipToSpikes)
        {
            // Lets ten physics steps pass before the player is moved to the checkpoint.
            for (int i = 0; i < 10; i++)
                yield return new WaitForFixedUpdate();
            PlayerController.playerTrans.position = spikeSpawn.position;
            // Multiplies onto the current rotation, so the turn is relative to how the player was
            // facing.
            PlayerController.playerTrans.rotation *= Quaternion.Euler(new Vector3(0, 90, 0));
            Clock.CurrentClock.OpenHour = true;
            Clock.CurrentClock.fullRandHourRange = true;
            Clock.CurrentClock.changes = 0;
        }
        if (skipToMirror)
        {
            for (int i = 0; i < 10; i++)
                yield return new WaitForFixedUpdate();
            PlayerController.playerTrans.position = mirrorSpawn.position;
            PlayerController.playerTrans.rotation *= Quaternion.Euler(new Vector3(0, 180, 0));
            // Calls StartGateScene again on a mirror restart, which sets the flags once more and
            // restarts the gate music.
            StartGateScene();
            ActivateMirrorRoom();
        }
    }

    /// <summary>
    /// Toggles track[1], which the intro registers with the player and FirstOpenDoorMusic registers
    /// again.
    /// </summary>
    public static void DoorViewAreaTrigger(bool play)
    {
        MusicComposer.Play(thisobj.track[1], 1, play);	// Ambient voice song
    }

    public static void ActivateMirrorRoom()
    {
        thisobj.mirrorRoom.Activate(true);
    }

    public static void DeactivateDoorRoom()
    {
        thisobj.doorRoom.gameObject.SetActive(false);
    }

    public static void DeactivateSpikeRoom()
    {
        thisobj.spikeRoom.gameObject.SetActive(false);
    }

    public static void FirstOpenDoorMusic()
    {
        MusicComposer.StopAll(1);
        MusicComposer.AddClip(thisobj.track[1], null);
        MusicComposer.AddClip(thisobj.track[2], null);
        MusicComposer.AddClip(thisobj.track[3], null);
        MusicComposer.Play(thisobj.track[2], 1, true);	// First door open
    }

    /// <summary>
    /// Toggles track[3], which FirstOpenDoorMusic registers.
    /// </summary>
    public static void GreenLightMusic(bool play)
    {
        MusicComposer.Play(thisobj.track[3], 1, play);
    }

    public static void ProperTime()
    {
        MusicComposer.StopAll(1);
        MusicComposer.AddClip(thisobj.track[4], null);
        MusicComposer.Play(thisobj.track[4], 1, true);
    }

    public static void StartSpikes()
    {
        // From here on a death reload restarts at spikeSpawn.
        skipToSpikes = true;
        MusicComposer.StopAll(.2f);
        MusicComposer.AddClip(thisobj.track[5], null);
        MusicComposer.Play(thisobj.track[5], 0, true);
    }

    public static void SpikesSafe()
    {
        MusicComposer.StopAll(0f);
        MusicComposer.AddClip(thisobj.track[6], null);
        MusicComposer.AddClip(thisobj.track[7], null);
        MusicComposer.Play(thisobj.track[6], 0, true);
    }

    public static void SpikesNoPit()
    {
        // Switches to track[7], which SpikesSafe registers.
        MusicComposer.Play(thisobj.track[7], 1, true);
    }

    public static void StartSpikesSecondary()
    {
        MusicComposer.StopAll(0f);
        MusicComposer.AddClip(thisobj.spikes_secondary_track, null);
        MusicComposer.Play(thisobj.spikes_secondary_track, 0, true);
    }

    public static void StartGateScene()
    {
        // Moves the checkpoint from the spike room to the mirror room for later reloads.
        skipToSpikes = false;
        skipToMirror = true;
        MusicComposer.StopAll(3);
        MusicComposer.AddClip(thisobj.track[8], null);
        MusicComposer.AddClip(thisobj.track[9], null);
        MusicComposer.Play(thisobj.track[8], 3, true);
    }

    public static void GateOpen(bool play)
    {
        // Toggles track[9], registered in StartGateScene.
        MusicComposer.Play(thisobj.track[9], .2f, play);
    }

    public static void WalkThroughGate()
    {
        MusicComposer.StopAll(1);
        MusicComposer.AddClip(thisobj.track[10], null);
        MusicComposer.Play(thisobj.track[10], 1, true);
    }

    public static void MonsterAttack()
    {
        MusicComposer.StopAll(0);
        MusicComposer.AddClip(thisobj.track[11], null);
        MusicComposer.Play(thisobj.track[11], 0, true);
    }

    public static void MirrorSpin()
    {
        MusicComposer.StopAll(1);
        MusicComposer.AddClip(thisobj.track[12], null);
        MusicComposer.AddClip(thisobj.track[13], null);
        MusicComposer.Play(thisobj.track[12], 1, true);
    }

    public static void MirrorSpinning(bool play)
    {
        // Toggles track[13], registered in MirrorSpin.
        MusicComposer.Play(thisobj.track[13], 1, play);
    }

    public static void End()
    {
        MusicComposer.StopAll(.2f);
        MusicComposer.AddClip(thisobj.track[14], null);
        MusicComposer.Play(thisobj.track[14], .2f, true);
    }
}
