/*
 * Keeps one MusicSource per clip. AddClip creates the source from a prefab, and Play fades it in
 * or out. StopAll fades every source out, marks it for destruction and drops it from the
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicComposer : MonoBehaviour {
	static MusicComposer thisobj;
	
	
	public GameObject audioObject_prefab;
	
	static Dictionary<AudioClip, MusicSource> musicSources;
	
	void Awake()
	{
		thisobj = this;
		
		musicSources = new Dictionary<AudioClip, MusicSource>();
	}

	public static void AddClip(AudioClip clip, Transform follow) {
		GameObject obj = (GameObject)Instantiate(thisobj.audioObject_prefab);
		MusicSource source = obj.GetComponent<MusicSource>();
		// A clip that is already registered throws here, after its object has been instantiated.
		musicSources.Add(clip, source);
		source.Init(clip);
		source.Follow = follow;
	}

	public static void Play(AudioClip clip, float fadeTime = 1.0f, bool Play = true) {
		if (!musicSources.ContainsKey(clip))
			return;
		musicSources[clip].fadeTime = fadeTime;
		musicSources[clip].Play = Play;
	}

	public static void StopAll(float fadeTime = 1.0f) {
		foreach (KeyValuePair<AudioClip, MusicSource> pair in musicSources) {
			pair.Value.fadeTime = fadeTime;
			pair.Value.Play = false;
			pair.Value.AutoDestroy = true;
		}
		// Clearing lets the same clips be added again while the old sources fade out.
		musicSources.Clear();
	}
}
