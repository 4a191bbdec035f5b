/*
 * Plays a clip at a position, optionally follows a transform each frame, and destroys its own
 * GameObject once the audio stops playing.
 */
using UnityEngine;

public class SoundObject : MonoBehaviour
{
    Transform follow;
    public void Init(AudioClip clip, Vector3 pos, Transform follow = null)
    {
        audio.clip = clip;
        audio.Play();
        transform.position = pos;
        this.follow = follow;
        Debug.Log("Playing Sound: " + clip);
    }
    void Update()
    {
        if (follow)
        {
            transform.position = follow.transform.position;
        }

        if (!audio.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
