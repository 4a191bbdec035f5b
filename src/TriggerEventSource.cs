/*
 * Relays trigger enter and exit to subscribers with this object's id and the collider, skipping
 * colliders whose tag differs when the tag field is set.
 */
using UnityEngine;


public delegate void TriggerEvent(TriggerEventSource source, int id, Collider c);
public class TriggerEventSource : MonoBehaviour
{
    public int id;
    public string tag;
    public event TriggerEvent TriggerEnter;
    public event TriggerEvent TriggerLeave;
    public bool Triggered;

    void OnTriggerEnter(Collider c)
    {
        if (tag != null && tag != string.Empty && c.tag != tag)
            return;

        if (TriggerEnter != null)
            TriggerEnter(this, id, c);

        // Stays true after the first matching entry, since exit never resets it.
        Triggered = true;
    }

    void OnTriggerExit(Collider c)
    {
        if (tag != null && tag != string.Empty && c.tag != tag)
            return;

        if (TriggerLeave != null)
            TriggerLeave(this, id, c);
    }
}
