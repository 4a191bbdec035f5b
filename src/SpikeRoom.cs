/*
 * Runs the spike room as a single coroutine that waits on trigger volumes and visibility detectors
 * and moves to the next step each time one of them changes. Most changes to the room (doors,
 * blocks, the exit) happen only while the matching detector reports it out of view, so the player
 * never sees the swap. It calls Scene2 for voice lines, music stages and the handover to the
 * mirror room, and it uses Spikes.Attack, Alternate and Revert to drive each spike.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpikeRoom : MonoBehaviour
{
    Vector3 origPos;
    public TriggerEventSource roomEnterTrigger;
    public VisibilityDetector doorVisibility;
    public GameObject door, doorBlock;
    public VisibilityDetector pitVisibility;
    public VisibilityDetector exitVisibility, exitOpenVisibility;
    public GameObject pitBlock, exitBlock, exitOpen;
    public TriggerEventSource roomExitTrigger, secondSpikesTrigger, totalExitTrigger;
    public GameObject message0, message1;
    public Transform redLight;
    public LightEffects roomLight;
    public Transform slideWall;
    public Spikes[] spikes = new Spikes[8];
    public VisibilityDetector[] spikesVisibility = new VisibilityDetector[4];

    void Awake()
    {
        origPos = transform.localPosition;
    }

    IEnumerator Start()
    {
        // First the player must have entered, then looked away from the door before it is closed
        // behind them.
        while (!roomEnterTrigger.Triggered)
            yield return new WaitForEndOfFrame();
        while (doorVisibility.Visible)
            yield return new WaitForEndOfFrame();
        Scene2.DeactivateDoorRoom();
        Scene2.StartSpikes();
        redLight.gameObject.SetActive(true);
        roomLight.IntensityFade(.3f, .5f);
        door.SetActive(false);
        doorBlock.SetActive(true);
        Scene2.PlayLine(5);
        for (int i = 0; i < 4; i++)
        {
            if (i == 3) Scene2.PlayLine(6);
            spikes[i].Attack();
            // Each spike has three steps: the player sees it, looks away, then looks back, and
            // looking back turns it into its alternate form. For the fourth spike, the first two
            // steps wait until no line is playing.
            bool sawSpikes = false, lookedAway = false;
            while (!spikes[i].Done)
            {
                // A missing detector leaves that spike unscripted, so it just finishes its attack.
                if (!sawSpikes && spikesVisibility[i] != null && spikesVisibility[i].Visible)
                    if (!Scene2.LinePlaying || i != 3)
                    {
                        sawSpikes = true;
                        if (i == 3) Scene2.PlayLine(7);
                    }
                if (sawSpikes && spikesVisibility[i] != null && !spikesVisibility[i].Visible)
                    if (!Scene2.LinePlaying || i != 3)
                    {
                        lookedAway = true;
                        if (i == 3) Scene2.PlayLine(8);
                    }
                if (lookedAway && spikesVisibility[i] != null && spikesVisibility[i].Visible)
                {
                    spikes[i].Alternate();
                    if (i == 3) Scene2.SpikesSafe();
                }
                yield return new WaitForEndOfFrame();
            }
            // Short pause before the next spike starts.
            yield return new WaitForSeconds(0.2f);
        }
        while (pitVisibility.Visible)
            yield return new WaitForEndOfFrame();
        pitBlock.SetActive(true);
        while (Scene2.LinePlaying)
            yield return new WaitForEndOfFrame();
        Scene2.PlayLine(9);
        while (!roomExitTrigger.Triggered)
            yield return new WaitForEndOfFrame();
        Scene2.SpikesNoPit();
        Scene2.PlayLine(10);
        redLight.gameObject.SetActive(false);
        roomLight.IntensityFade(2.5f, .5f);
        // Lowered 8 units here; DoorSlideUp raises it by the same 8.
        slideWall.transform.position += Vector3.down * 8;
        for (int i = 4; i < 12; i++)
        {
            spikes[i].gameObject.SetActive(true);
        }
        // Puts spikes[3] at spikes[2]'s height and back in its normal form.
        spikes[3].transform.position = new Vector3(spikes[3].transform.position.x,
            spikes[2].transform.position.y, spikes[3].transform.position.z);
        spikes[3].Revert();
        // Cleared so an earlier pass through this trigger does not count.
        secondSpikesTrigger.Triggered = false;
        while (!secondSpikesTrigger.Triggered)
            yield return new WaitForEndOfFrame();
        while (exitVisibility.Visible)
            yield return new WaitForEndOfFrame();
        StartCoroutine(DoorSlideUp());
        Scene2.StartSpikesSecondary();
        Scene2.PlayLine(11);
        exitBlock.SetActive(true);
        redLight.gameObject.SetActive(true);
        roomLight.IntensityFade(.3f, .5f);
        // Spikes 4 to 11 start 1.25 s apart, so the last starts about 8.75 s after the first.
        for (int i = 4; i < 12; i++)
        {
            spikes[i].Attack();
            yield return new WaitForSeconds(1.25f);
        }

        Scene2.PlayLine(12);
        while (exitVisibility.Visible)
            yield return new WaitForEndOfFrame();
        exitBlock.SetActive(false);
        message0.SetActive(false);
        message1.SetActive(true);
        totalExitTrigger.Triggered = false;
        // The exit is closed again once the player has gone through and looked away from it.
        while (!totalExitTrigger.Triggered)
            yield return new WaitForEndOfFrame();
        while (exitVisibility.Visible)
            yield return new WaitForEndOfFrame();
        exitBlock.SetActive(true);
        while (exitOpenVisibility.Visible)
            yield return new WaitForEndOfFrame();
        exitOpen.SetActive(false);
        Scene2.PlayLine(13);
        redLight.gameObject.SetActive(false);
        roomLight.gameObject.SetActive(false);
        Scene2.ActivateMirrorRoom();
        Scene2.StartGateScene();
    }

    void Update()
    {
        // Turns 360 degrees per second whatever the frame rate.
        redLight.eulerAngles += new Vector3(0, 360, 0) * Time.deltaTime;
    }

    /// <summary>
    /// Raises the wall over about one second; at l = 0.5 it is 4 units up. The last line puts it at
    /// exactly +8, since the loop stops one frame short.
    /// </summary>
    IEnumerator DoorSlideUp()
    {
        Vector3 origPos = slideWall.transform.position;
        for (float l = 0; l < 1; l += Time.deltaTime)
        {
            slideWall.transform.position = origPos + Vector3.up * l * 8;
            yield return new WaitForEndOfFrame();
        }
        slideWall.transform.position = origPos + Vector3.up * 8;
    }
}
