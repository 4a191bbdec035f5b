// Stand-in for the Unity engine's audio: a source plays its clip for clip.length seconds, for ever
// when it loops. Nothing is heard.
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; private set; }

		// Not in Unity, which loads clips from assets.
		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		float time;

		public void Play() {
			isPlaying = clip != null;
			time = 0;
		}

		public void Stop() {
			isPlaying = false;
		}

		internal static void Advance(float dt) {
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (AudioSource source in go.GetComponents<AudioSource>()) {
						source.time += dt;
						if (source.isPlaying && !source.loop && (source.clip == null || source.time >= source.clip.length))
							source.isPlaying = false;
					}
		}
	}
}
