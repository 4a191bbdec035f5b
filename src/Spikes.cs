/*
 * Plays a spike trap's attack: it creeps down, then drops fast, then plays the hit effects and
 * sets Done, which SpikeRoom polls. Alternate swaps the visible model for its alternate form and,
 * when StopWhenAlternate is set, can end the attack early with no hit. Revert brings back the
 * normal model but does not reset Done or the alternate flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spikes : MonoBehaviour
{
    public bool Done { get; private set; }
    public AudioClip run_sfx, attack_sfx, hit_sfx;
    public bool StopWhenAlternate;
    bool alternateForm;
    bool breakAttack;

    public void Attack()
    {
        StartCoroutine(AttackAnim());
    }

    public void Alternate()
    {
        // Only the first call has an effect.
        if (alternateForm) return;
        alternateForm = true;
        if (StopWhenAlternate)
            breakAttack = true;
        transform.Find("Piston").gameObject.SetActive(false);
        transform.Find("Spikes").gameObject.SetActive(false);
        transform.Find("Alternate").gameObject.SetActive(true);
    }

    public void Revert()
    {
        transform.Find("Piston").gameObject.SetActive(true);
        transform.Find("Spikes").gameObject.SetActive(true);
        transform.Find("Alternate").gameObject.SetActive(false);
    }

    IEnumerator AttackAnim()
    {
        audio.clip = run_sfx;
        audio.loop = true;
        audio.Play();
        Vector3 origPos = transform.position;
        float offsetY = 0;
        // Two speeds: 1 unit/s for the first 6 units (about 6 s), then 50 units/s to the cap of
        // 21, so the last 15 units take about 0.3 s.
        while (offsetY < 21)
        {
            if (offsetY < 6)
            {
                offsetY += Time.deltaTime;
                // breakAttack is only checked during the slow part, so once the fast drop has
                // started it always finishes.
                if (breakAttack)
                    break;
            }
            else
            {
                offsetY = Mathf.Min(21, offsetY + Time.deltaTime * 50);
                if (audio.clip != attack_sfx)
                {
                    audio.Stop();
                    audio.clip = attack_sfx;
                    audio.loop = false;
                    audio.Play();
                }
            }
            transform.position = origPos + Vector3.down * offsetY;
            yield return new WaitForEndOfFrame();
        }
        // A broken attack skips the shake, the sound and the smoke, but still sets Done.
        if (!breakAttack)
        {
            PlayerController.shakeMagnitude = 1;
            audio.Stop();
            audio.clip = hit_sfx;
            audio.Play();
            transform.Find("SmokeBlow").gameObject.SetActive(true);
        }
        Done = true;
    }
}
