/*
 * Provides the shared fixture for every test class: a base constructor that resets the engine, the
 * Spy record and the player's death flags, plus builders that assemble only the objects a test
 * needs. Builders that configure components before they wake create the object inactive and
 * activate it last. Prefabs carry a Spy, so every copy the scripts make lands in Spy.made, which
 * Music, Playing and Sounds then search by clip. The assembly attribute turns off parallel test
 * runs because all of this state is static.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Put on a prefab: records each copy the scripts make.
public class Spy : MonoBehaviour {
	/// <summary>
	/// Cleared by World's constructor and kept in creation order, so LastOrDefault finds the newest
	/// copy.
	/// </summary>
	public static List<GameObject> made = new List<GameObject>();

	void Awake() {
		made.Add(gameObject);
	}
}

// Each test starts from an empty scene and builds only what its job touches, as a scene would.
public class World {
	protected PlayerController player;
	protected Camera head;
	protected TerrainCollider ground;

	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every test.
	/// </summary>
	public World() {
		Engine.Reset();
		Spy.made.Clear();
		PlayerController.Dead = PlayerController.deathTriggered = false;
	}

	/// <summary>
	/// The parent is set before the position, so pos is a world position even under a parent; with
	/// active false, the object can be configured before it wakes.
	/// </summary>
	protected static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3), bool active = true) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = pos;
		go.SetActive(active);
		return go;
	}

	protected static GameObject Off(string name) {
		return Obj(name, null, default(Vector3), false);
	}

	protected static VisibilityDetector Seen(string name, Transform parent, Vector3 pos) {
		GameObject go = Obj(name, parent, pos);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<VisibilityDetector>();
	}

	protected static TriggerEventSource Trigger(Vector3 pos, int id = 0) {
		GameObject go = Obj("Trigger", null, pos);
		// Scale 2 doubles the box around pos.
		go.transform.localScale = Vector3.one * 2;
		go.AddComponent<BoxCollider>().isTrigger = true;
		TriggerEventSource t = go.AddComponent<TriggerEventSource>();
		t.id = id;
		return t;
	}

	protected static LightEffects Lamp(float intensity = 1) {
		GameObject go = Obj("Lamp", null, default(Vector3), false);
		go.AddComponent<Light>().intensity = intensity;
		LightEffects fx = go.AddComponent<LightEffects>();
		go.SetActive(true);
		return fx;
	}

	protected static Clock BuildClock(Vector3 pos) {
		// The tests find the HourHand child by name; the renderer and detector are added before
		// Clock, so both exist when the clock wakes.
		GameObject go = Obj("Clock", null, pos, false);
		Obj("HourHand", go.transform, pos);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<VisibilityDetector>();
		Clock clock = go.AddComponent<Clock>();
		go.SetActive(true);
		return clock;
	}

	protected static AudioClip[] Clips(string name, int count, float length = 0.5f) {
		return Enumerable.Range(0, count).Select(i => new AudioClip(name + i, length)).ToArray();
	}

	// The player standing on the ground, its head the "Observer" camera, and the camera effects.
	protected PlayerController Player(Vector3 pos) {
		GameObject root = Obj("Player", null, pos);
		root.AddComponent<CharacterController>();
		// The head sits 0.4 above the root and the 1000-wide ground one unit below, so falling
		// tests only need to disable the ground.
		GameObject h = Obj("Head", root.transform, pos + Vector3.up * 0.4f);
		h.tag = "Observer";
		head = h.AddComponent<Camera>();
		h.AddComponent<Bloom>();
		h.AddComponent<ScreenOverlay>();
		player = root.AddComponent<PlayerController>();
		GameObject g = Obj("Ground", null, pos + Vector3.down);
		g.transform.localScale = new Vector3(1000, 1, 1000);
		ground = g.AddComponent<TerrainCollider>();
		// CameraEffects is pointed at the player root; the camera tests read its effects from the
		// head and from cameras under the root.
		Obj("Effects").AddComponent<CameraEffects>().player = root;
		return player;
	}

	protected void MoveTo(Vector3 pos) {
		player.transform.position = pos;
		// Waiting two frames lets trigger enter and leave events fire.
		Frames(2);
	}

	// Turns the head to (or away from) the target and waits the frame a detector lags.
	protected void Look(Vector3 target, bool at = true) {
		Vector3 dir = target - head.transform.position;
		// With at false the head aims exactly the opposite way, so the target leaves view.
		head.transform.rotation = Quaternion.LookRotation(at ? dir : -dir);
		Frames(2);
	}

	/// <summary>
	/// Fixed 0.02 s steps, so 50 frames make one second.
	/// </summary>
	protected static void Frames(int n) {
		for (int i = 0; i < n; i++)
			Engine.Step(0.02f);
	}

	// GlobalData with a clip in each field, PlaySound and MusicComposer with their prefabs.
	protected static GlobalData Services() {
		GlobalData data = Obj("Data").AddComponent<GlobalData>();
		data.InvisibleMaterial = new Material();
		// Every public AudioClip field gets a one-second clip named after that field.
		foreach (FieldInfo f in typeof(GlobalData).GetFields())
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(data, new AudioClip(f.Name, 1));
		Obj("Sounds").AddComponent<PlaySound>().soundObject_prefab = Prefab<SoundObject>();
		Obj("Music").AddComponent<MusicComposer>().audioObject_prefab = Prefab<MusicSource>();
		return data;
	}

	static GameObject Prefab<T>() where T : Component, new() {
		// The prefab is inactive and holds an AudioSource, T and a Spy, so each copy made is
		// recorded.
		GameObject p = Off(typeof(T).Name);
		p.AddComponent<AudioSource>();
		p.AddComponent<T>();
		p.AddComponent<Spy>();
		return p;
	}

	// The live music source of a clip, or null.
	protected static MusicSource Music(AudioClip clip) {
		// Later copies win, so a song that is started again returns its newest source.
		return Spy.made.Select(g => g.GetComponent<MusicSource>()).LastOrDefault(m => m != null && m.audio.clip == clip);
	}

	protected static bool Playing(AudioClip clip) {
		MusicSource m = Music(clip);
		return m != null && m.Play;
	}

	protected static List<AudioSource> Sounds(AudioClip clip) {
		// Copies carrying a SoundObject whose first AudioSource holds the clip.
		return Spy.made.Where(g => g.GetComponents<SoundObject>().Length > 0 && g.GetComponents<AudioSource>()[0].clip == clip).Select(g => g.audio).ToList();
	}

	// The chapter two director with its tracks, lines and rooms; disabled, it only serves the statics.
	protected static Scene2 Chapter2(bool run = false) {
		GameObject go = Off("Scene2");
		go.AddComponent<AudioSource>();
		Scene2 s = go.AddComponent<Scene2>();
		// Fifteen 60 s tracks, eighteen half-second lines, disabled door and spike rooms, and an
		// inactive mirror room with one inactive object to activate.
		s.track = Clips("track", 15, 60);
		s.spikes_secondary_track = new AudioClip("secondary", 60);
		s.lines = Clips("line", 18);
		(s.doorRoom = Obj("DoorRoom").AddComponent<DoorRoom>()).enabled = false;
		(s.spikeRoom = Obj("SpikeRoom").AddComponent<SpikeRoom>()).enabled = false;
		s.mirrorRoom = Off("MirrorRoom").AddComponent<MirrorRoom>();
		s.mirrorRoom.activateObjects = new[] { Off("Inside") };
		// Set before activation, so run decides from the start whether the director is enabled.
		s.enabled = run;
		go.SetActive(true);
		return s;
	}

	protected static Transform Group(string name, Vector3 pos) {
		Transform g = Obj(name, null, pos).transform;
		// The bottom pair is 1.5 apart along z, and the top pair sits 1.5 above it.
		Obj("B0", g, pos);
		Obj("B1", g, pos + new Vector3(0, 0, 1.5f));
		Obj("T0", g, pos + new Vector3(0, 1.5f, 0));
		Obj("T1", g, pos + new Vector3(0, 1.5f, 1.5f));
		return g;
	}

	protected static Bridge BuildBridge(Transform start, Transform end) {
		GameObject go = Off("Bridge");
		Bridge b = go.AddComponent<Bridge>();
		// Each prefab is inactive and carries the components it is given here; planks and rails
		// get two joints each.
		b.Length = 4;
		b.init_start = start;
		b.init_end = end;
		b.rope_prefab = Off("Rope");
		b.rope_prefab.AddComponent<UltimateRope>();
		b.segment_prefab = Off("Plank");
		b.segment_prefab.AddComponent<FixedJoint>();
		b.segment_prefab.AddComponent<FixedJoint>();
		b.side_prefab = Off("Rail");
		b.side_prefab.AddComponent<HingeJoint>();
		b.side_prefab.AddComponent<HingeJoint>();
		b.bridgeLinker_prefab = Off("Linker");
		b.bridgeLinker_prefab.AddComponent<Rigidbody>();
		b.bridgeLinker_prefab.AddComponent<BridgeLinker>();
		go.SetActive(true);
		return b;
	}

	protected static Asteroid BuildAsteroid(Vector3 pos, bool active = true) {
		GameObject go = Obj("AsteroidObj", null, pos, false);
		// An inactive Asteroid detector, an inactive Burn child and an active Visibility detector;
		// active decides whether the Asteroid wakes at once.
		Seen("Asteroid", go.transform, pos).gameObject.SetActive(false);
		Obj("Burn", go.transform, pos, false);
		Seen("Visibility", go.transform, pos);
		Asteroid a = go.AddComponent<Asteroid>();
		a.moonMaterial = new Material();
		go.SetActive(active);
		return a;
	}
}
