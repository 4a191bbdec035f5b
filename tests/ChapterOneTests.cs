using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChapterOneTests : World {
	/// <summary>
	/// Builds a bridge platform: the root, then BridgeRing, then BridgeHolder, then a connection
	/// group, plus a Visibility child. The root is created inactive and switched on only after Id,
	/// Raise and the two clips are set, so the component sees them when it is activated.
	/// </summary>
	static BridgePlatform Platform(int id, Vector3 pos) {
		GameObject go = Obj("Platform" + id, null, pos, false);
		go.AddComponent<AudioSource>();
		Transform ring = Obj("BridgeRing", go.transform, pos).transform;
		// The connection group is reparented under the holder, so it turns with the ring. The B1
		// checks in BridgePlatformsHandTheBridgeOn depend on this.
		Group("BridgeConnectionGroup", pos).parent = Obj("BridgeHolder", ring, pos).transform;
		Seen("Visibility", go.transform, pos);
		BridgePlatform p = go.AddComponent<BridgePlatform>();
		p.Id = id;
		p.Raise = 2;
		p.sfx_powerup = new AudioClip("up", 1);
		p.sfx_powerdown = new AudioClip("down", 1);
		go.SetActive(true);
		return p;
	}

	// The objects the chapter's director reaches from the asteroid checkpoint on.
	Scene1 BuildScene1() {
		Player(Vector3.zero);
		Services();
		// Off makes the scene object inactive. It is switched on only at the end, once every
		// reference below is filled in.
		GameObject go = Off("Scene1");
		go.AddComponent<AudioSource>();
		Scene1 s = go.AddComponent<Scene1>();
		// track needs at least 15 clips because the first test checks track[13] and track[14].
		s.track = Clips("track", 15, 60);
		s.lines = Clips("line", 22);
		s.player = player.transform;
		// Both activation lists are empty, so the checkpoint path has nothing extra to switch on.
		s.activateObjects0 = s.activateObjects1 = new Transform[0];
		s.glassTube = Obj("Tube").transform;
		s.terrainPhase = Obj("Terrain");
		s.smallForest = Obj("Forest");
		s.whitePlane = Obj("Plane");
		s.bridge = Obj("Bridge");
		s.CastlePart = Off("Castle");
		s.clouds = Off("Clouds");
		s.clouds.AddComponent<ParticleSystem>();
		s.SmallMeteorites = Off("Meteorites");
		s.SmallMeteorites.AddComponent<ParticleSystem>();
		s.ForestGlow = Off("Glow");
		Obj("Sparks", s.ForestGlow.transform).AddComponent<ParticleSystem>();
		s.WalkAroundHelp = Off("Help").AddComponent<HelpHUDItem>();
		s.startPointLight = Lamp();
		s.startDirectionalLight = Lamp();
		s.flock = Off("Flock").AddComponent<FlockPositioner>();
		s.flock.follow = player.transform;
		s.spawnAsteroid = Obj("Spawn", null, new Vector3(10, 0, 0)).transform;
		// The last platform must end up inactive once the scene runs from the asteroid checkpoint.
		s.LastBridgePlatform = Platform(9, new Vector3(0, 0, -30));
		s.AsteroidObj = BuildAsteroid(new Vector3(10, 0, 60), false).gameObject;
		GameObject wind = Obj("Wind");
		wind.AddComponent<AudioSource>();
		// A single fade on the wind. The first test expects its target volume to be 0 once Part 2
		// is loaded.
		s.fadeOutAll = new[] { wind.AddComponent<SoundFade>() };
		s.nightColor = new Color(0, 0, 0.3f);
		go.SetActive(true);
		return s;
	}

	[Fact]
	public void Scene1FromTheAsteroidCheckpointLoadsPart2() {
		// These flags must be set before BuildScene1, because the scene reads them when it starts.
		// SkipToAsteroid puts the player at spawnAsteroid, which is (10, 0, 0).
		Scene1.SkipToAsteroid = true;
		Scene1.SkipToDoor = false;
		Scene1 s = BuildScene1();
		Asteroid a = s.AsteroidObj.GetComponent<Asteroid>();
		Transform model = a.transform.Find("Asteroid");
		Frames(2);
		Assert.Equal(new Vector3(10, 0, 0), PlayerController.playerPos);
		Assert.True(FloatingIsland.FloatAway);
		// 16 s in: the respawn point is cleared, the castle is on, meteorite emission is 40, the
		// asteroid is active and track 13 plays.
		Engine.Run(16);
		Assert.True(Scene1.deathRespawn == null && s.CastlePart.activeSelf && !s.LastBridgePlatform.gameObject.activeSelf);
		Assert.Equal(40, s.SmallMeteorites.particleSystem.emissionRate);
		Assert.True(a.Active && Playing(s.track[13]));
		Assert.False(s.clouds.particleSystem.enableEmission);
		// Looking at the model, waiting 2 s, then looking away and back is what makes the asteroid
		// turn into the moon.
		Look(model.position);
		Engine.Run(2);
		Look(model.position, false);
		Look(model.position);
		Assert.True(a.MoonActive);
		// 31 s in: track 14 plays and the model has sunk to y -50. The camera background and the
		// fog have almost no blue left.
		Engine.Run(13);
		Assert.True(Playing(s.track[14]));
		Assert.Equal(-50, model.position.y, 1);
		Assert.True(head.backgroundColor.b < 0.01f && RenderSettings.fogColor.b < 0.01f);
		Assert.Null(Application.loadedLevelName);
		// Part 2 loads only after a further 22 s, 53 s after the checkpoint in all.
		Engine.Run(22);
		Assert.Equal("Part 2", Application.loadedLevelName);
		Assert.Equal(0, s.fadeOutAll[0].TargetVolume);
	}

	[Fact]
	public void Scene1DeathRespawnsOrReloadsFromTheDoor() {
		// Loading Part 1 first means the level name after the death path below can only be "Part
		// 1" if the scene reloads it.
		Application.LoadLevel("Part 1");
		Frames(1);
		Scene1.SkipToAsteroid = true;
		Scene1 s = BuildScene1();
		Frames(2);
		// With a respawn point set, death moves the player there and clears Dead, deathTriggered
		// and the screen overlay.
		Scene1.deathRespawn = new Vector3(3, 0, 3);
		PlayerController.Dead = PlayerController.deathTriggered = true;
		Frames(2);
		Assert.Equal(new Vector3(3, 0, 3), PlayerController.playerPos);
		Assert.False(head.GetComponent<ScreenOverlay>().enabled || PlayerController.Dead || PlayerController.deathTriggered);
		// Without a respawn point, death sets SkipToDoor and reloads Part 1. Here s == null shows
		// that the scene component was destroyed by the reload.
		Scene1.deathRespawn = null;
		PlayerController.Dead = true;
		Frames(1);
		Assert.True(Scene1.SkipToDoor && s == null);
		Assert.Equal("Part 1", Application.loadedLevelName);
	}

	[Fact]
	public void AsteroidApproachesWhileSeenAndTurnsIntoTheMoon() {
		Player(Vector3.zero);
		// The asteroid is 70 units straight ahead of a player at the origin.
		Asteroid a = BuildAsteroid(new Vector3(0, 0, 70));
		Transform model = a.transform.Find("Asteroid");
		Frames(3);
		Assert.True(a.Active && model.gameObject.activeSelf && !a.transform.Find("Visibility").gameObject.activeSelf);
		// While seen, the asteroid approaches: after 0.5 s its z is below 68.
		Engine.Run(0.5f);
		Look(model.position, false);
		float z = model.position.z;
		Assert.True(z < 68);
		// Out of view it holds still: z is unchanged after a further second.
		Engine.Run(1);
		Assert.Equal(z, model.position.z);
		Assert.False(a.Deactivated);
		// A second full look, lasting 1 s and ended by looking away, deactivates it. The burn goes
		// off and the moon material is put on the model.
		Look(model.position);
		Engine.Run(1);
		Look(model.position, false);
		Assert.True(a.Deactivated && !a.MoonActive && !a.transform.Find("Burn").gameObject.activeSelf);
		Assert.Same(a.moonMaterial, model.renderer.sharedMaterial);
		Look(model.position);
		Assert.True(a.MoonActive);
		// Disappear sinks the model from y 0 to y -25 in 5 s, that is 5 units a second. At 10.1 s
		// it is held at -50.
		a.Disappear();
		Engine.Run(5);
		Assert.Equal(-25, model.position.y, 0);
		Engine.Run(5.1f);
		Assert.Equal(-50, model.position.y, 3);
	}

	[Fact]
	public void BridgeBuildsRopesPlanksAndRailsAndMovesItsLinkers() {
		// Three anchor groups: S and E lie 11 units apart on x, and G lies 9 units ahead on z.
		Transform s = Group("S", new Vector3(-3, 0, 0)), e = Group("E", new Vector3(8, 0, 0)), g = Group("G", new Vector3(0, 0, 9));
		Bridge b = BuildBridge(s, e);
		Assert.Same(b, Bridge.CurrentBridge);
		UltimateRope[] ropes = b.GetComponentsInChildren<UltimateRope>();
		FixedJoint[] planks = b.GetComponentsInChildren<FixedJoint>();
		HingeJoint[] rails = b.GetComponentsInChildren<HingeJoint>();
		// 4 ropes, 8 planks (FixedJoint) and 16 rails (HingeJoint), so each of the 4 links per
		// rope gets 2 planks and 4 rails.
		Assert.True(ropes.Length == 4 && planks.Length == 8 && rails.Length == 16);
		// Gives the rigidbody of link i on rope r, found by child name.
		System.Func<int, int, Rigidbody> link = (r, i) => ropes[r].transform.Find("Node 0 Link " + i).rigidbody;
		Assert.Equal(new Vector3(1.5f, 0, 0), link(0, 1).transform.position);
		// Ropes 0 and 1 carry the planks. The rails join, in order, ropes 2 to 0 and 3 to 1.
		for (int i = 0; i < 4; i++)
			Assert.Equal(new[] { link(0, i), link(1, i), link(2, i), link(0, i), link(3, i), link(1, i) },
				new Joint[] { planks[2 * i], planks[2 * i + 1], rails[4 * i], rails[4 * i + 1], rails[4 * i + 2], rails[4 * i + 3] }.Select(j => j.connectedBody));
		// Start and end linkers alternate, rope by rope: floor 0, floor 1, rail 0, rail 1.
		BridgeLinker[] l = b.GetComponentsInChildren<BridgeLinker>();
		// Linker 2k moves to the start group's anchor k, and linker 2k + 1 to the end group's
		// anchor k.
		string[] anchors = { "B0", "B1", "T0", "T1" };
		// The linkers are still travelling at 0.5 s. By 1.1 s they sit on their anchors and are
		// kinematic.
		Engine.Run(0.5f);
		Assert.NotEqual(s.Find("B0").position, l[0].transform.position);
		Engine.Run(0.6f);
		for (int k = 0; k < 4; k++) {
			Assert.Equal(s.Find(anchors[k]).position, l[2 * k].transform.position);
			Assert.Equal(e.Find(anchors[k]).position, l[2 * k + 1].transform.position);
			Assert.True(l[2 * k].rigidbody.isKinematic && l[2 * k + 1].rigidbody.isKinematic);
		}
		// Disconnect(false) makes the start linkers non-kinematic again.
		b.Disconnect(false);
		Assert.False(l[0].rigidbody.isKinematic);
		// Connect(g) moves the start side to G. Linker 6 is the start linker for T1.
		b.Connect(g);
		Engine.Run(1.1f);
		Assert.Equal(g.Find("T1").position, l[6].transform.position);
		// Relink frees end linker 1 at once and locks it again after the given 0.5 s.
		b.Relink(e, 0.5f);
		Frames(1);
		Assert.False(l[1].rigidbody.isKinematic);
		Engine.Run(0.5f);
		Assert.True(l[1].rigidbody.isKinematic);

		// BridgeConnectionTest is pointed at S and G. After 1.1 s the end linkers are on G, then
		// the start side is freed at 10.1 s, locked at 10.6 s and freed again at 13.6 s.
		GameObject go = Off("Cycle");
		BridgeConnectionTest cycle = go.AddComponent<BridgeConnectionTest>();
		cycle.bridge = b;
		cycle.bridgeConnectStart = s;
		cycle.bridgeConnectEnd = g;
		go.SetActive(true);
		Engine.Run(1.1f);
		Assert.Equal(g.Find("B0").position, l[1].transform.position);
		Engine.Run(9);
		Assert.False(l[0].rigidbody.isKinematic);
		Engine.Run(0.5f);
		Assert.True(l[0].rigidbody.isKinematic);
		Engine.Run(3);
		Assert.False(l[0].rigidbody.isKinematic);
	}

	[Fact]
	public void BridgePlatformsHandTheBridgeOn() {
		// The player starts one unit behind platform 0. Platforms 1 and 2 stand 20 and 40 units
		// ahead.
		Player(new Vector3(0, 0, -1));
		Services();
		BridgePlatform p0 = Platform(0, Vector3.zero), p1 = Platform(1, new Vector3(0, 0, 20));
		Platform(2, new Vector3(0, 0, 40));
		Transform first = Group("First", new Vector3(0, 0, -20));
		Bridge b = BuildBridge(first, p0.bridgeConnectionGroup);
		BridgeLinker[] l = b.GetComponentsInChildren<BridgeLinker>();
		// The connection groups of platforms 0 and 1 are mirrored, with B1 at local z 1.5 and
		// -1.5.
		Assert.Equal(1.5f, p0.bridgeConnectionGroup.Find("B1").localPosition.z);
		Assert.Equal(-1.5f, p1.bridgeConnectionGroup.Find("B1").localPosition.z);
		// In the Dark state no platform is current. Only BridgePart makes platform 0 current and
		// sets the respawn point to (0, 4, 0).
		Scene1.State = Scene1.SceneState.Dark;
		Frames(2);
		Assert.Equal(-1, BridgePlatform.CurrentId);
		Scene1.State = Scene1.SceneState.BridgePart;
		Frames(1);
		Assert.Equal(0, BridgePlatform.CurrentId);
		Assert.Equal(new Vector3(0, 4, 0), Scene1.deathRespawn.Value);

		// Freeing the bridge from First and marking platform 0 ready lets the next platform
		// connect once it has been looked at.
		b.Disconnect(first);
		p0.ReadyToReconnect = true;
		Look(p1.transform.position, false);
		Look(p1.transform.position);
		Frames(1);
		Transform ring1 = p1.transform.Find("BridgeRing");
		// The ring of platform 1 turns to yaw 90 and the player is parented to platform 0.
		Assert.True(p1.ReadyToConnect && ring1.Find("BridgeHolder").gameObject.activeSelf);
		Assert.Equal(90, ring1.eulerAngles.y, 1);
		Assert.Same(p0.transform, player.transform.parent);
		// Platform 0 is not yet reconnected after 2 s, but it is after 4.1 s. By then it has risen
		// by Raise (2), unparented the player and turned its ring to yaw 270.
		Engine.Run(2);
		Assert.False(p0.Reconnected);
		Engine.Run(2.1f);
		Assert.True(p0.Reconnected && player.transform.parent == null && p0.audio.isPlaying);
		Assert.Equal(2, p0.transform.position.y, 3);
		Assert.Equal(270, p0.transform.Find("BridgeRing").eulerAngles.y, 1);
		// 2.1 s later the bridge spans from platform 1's position to the raised platform 0 at (0,
		// 2, 0).
		Engine.Run(2.1f);
		Assert.Equal(p1.transform.position, l[0].transform.position);
		Assert.Equal(new Vector3(0, 2, 0), l[1].transform.position);

		// Reaching platform 1 makes it current. Looking back at platform 0 destroys it, frees
		// linker 1 and plays the power-down sound at platform 1's position.
		MoveTo(new Vector3(0, 0, 19));
		Assert.Equal(1, BridgePlatform.CurrentId);
		Look(p0.transform.position);
		Frames(1);
		Assert.True(p0 == null && p1.ReadyToReconnect && !l[1].rigidbody.isKinematic);
		Assert.Equal(p1.transform.position, Sounds(p0.sfx_powerdown).Single().transform.position);
	}

	[Fact]
	public void PuzzleRingsChangeColourWhenSeenAndPlatformTurns() {
		Player(Vector3.zero);
		Services();
		List<PuzzleRing> rings = new List<PuzzleRing>();
		// The rings sit 10 ahead, 10 behind and 30 ahead. Only the far one (z 30) starts disabled
		// and inactive.
		foreach (float z in new[] { 10f, -10f, 30f }) {
			GameObject go = Obj("Ring", null, new Vector3(0, 0, z), false);
			go.AddComponent<Light>();
			go.AddComponent<ParticleSystem>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<VisibilityDetector>();
			Obj("Circle", go.transform).AddComponent<MeshRenderer>();
			PuzzleRing r = go.AddComponent<PuzzleRing>();
			r.StartDisabled = z > 20;
			r.enable_sfx = new AudioClip("enable", 1);
			go.SetActive(z < 20);
			rings.Add(r);
		}
		PuzzleRing a = rings[0], b = rings[1], far = rings[2];
		// Activates the far ring in Update when the swap goes out of view.
		RandObject swap = Seen("Swap", null, Vector3.forward * 5).gameObject.AddComponent<RandObject>();
		swap.objects = new[] { far.gameObject };
		swap.StartInvisible = true;
		// After three frames, rings a and b have different light colours.
		Frames(3);
		Assert.NotEqual(a.light.color, b.light.color);
		Color before = a.RingColor;
		// Looking away from a leaves the inactive far ring unseen, with a black light.
		Look(a.transform.position, false);
		Assert.True(!far.Visible && far.light.color == Color.black);
		Look(a.transform.position);
		Assert.Equal(before, a.RingColor);
		// Until AllowColorChange is set, looking away and back leaves RingColor unchanged.
		a.AllowColorChange = true;
		Look(a.transform.position, false);
		Color shown = a.light.color;
		Look(a.transform.position);
		Assert.True(a.RingColor != before && a.RingColor == shown && a.renderer.material.color == shown);
		Look(a.transform.position, false);
		// The colour taken on when the ring is seen again is kept, while the light goes on
		// changing out of view.
		Engine.Run(1);
		Assert.True(a.RingColor == shown && a.light.color != shown);

		Look(far.transform.position);
		// At z 15 the far ring is still disabled; at z 25 it is enabled, lights up and plays its
		// enable sound exactly once.
		MoveTo(new Vector3(0, 0, 15));
		Assert.True(far.StartDisabled);
		MoveTo(new Vector3(0, 0, 25));
		Assert.True(!far.StartDisabled && far.light.color != Color.black);
		Assert.Single(Sounds(far.enable_sfx));
		// With DestroyOnInvisible set, b is destroyed once it has been seen and then looked away
		// from, and a is left alone.
		b.DestroyOnInvisible = true;
		Look(b.transform.position);
		Look(b.transform.position, false);
		Frames(1);
		Assert.True(b == null && a != null);

		GameObject turning = Obj("Platform");
		turning.AddComponent<AudioSource>();
		// A turning platform still turns after 16 s. By 22 s it has stopped at about a half turn
		// (yaw 175 to 182) with turnStrength 0.
		Platform p = turning.AddComponent<Platform>();
		p.Turn = true;
		Engine.Run(16);
		Assert.True(p.Turn);
		Engine.Run(6);
		Assert.True(!p.Turn && p.turnStrength == 0);
		Assert.InRange(turning.transform.localEulerAngles.y, 175, 182);
	}

	[Fact]
	public void UnseenObjectsChangeOnlyOutOfView() {
		Player(Vector3.zero);
		GlobalData data = Services();
		Material plain = new Material();
		ShowHide[] hiders = new ShowHide[3];
		Vector3[] at = { new Vector3(0, 0, 10), new Vector3(0, 0, -10), new Vector3(10, 0, 0) };
		for (int i = 0; i < 3; i++) {
			VisibilityDetector v = Seen("Hider", null, at[i]);
			v.renderer.sharedMaterial = plain;
			v.gameObject.AddComponent<InvisibleMat>();
			hiders[i] = v.gameObject.AddComponent<ShowHide>();
		}
		// Hiders 1 and 2 show as soon as possible, and hider 2 never hides.
		hiders[1].VisibleAsSoonAsPossible = hiders[2].VisibleAsSoonAsPossible = hiders[2].DontHide = true;
		// A hider counts as hidden while its shared material is the global invisible material.
		System.Func<int, bool> hidden = i => hiders[i].renderer.sharedMaterial == data.InvisibleMaterial;
		// Hider 0 is ahead and in view; it has hidden itself and stays hidden while seen.
		Frames(6);
		Assert.True(hidden(0) && !hidden(1) && !hidden(2));
		Engine.Run(1);
		Assert.True(hidden(0));
		// Material changes happen only when a hider leaves view. The first change shows it.
		Look(at[0], false);
		Assert.False(hidden(0));
		// The next change hides it again and uses up MaxChanges, so later looks leave it hidden.
		Look(at[0]);
		Look(at[0], false);
		Assert.True(hidden(0) && hiders[0].MaxChanges == 0);
		Look(at[0]);
		Look(at[0], false);
		// DontHide keeps hider 2 shown after it is looked at and away from.
		Look(at[2]);
		Look(at[2], false);
		Assert.True(hidden(0) && !hidden(2));

		Transform set = Obj("Set").transform;
		// RandObject collects its choices from the Objects sibling under Set, so r.objects holds
		// all 3 after one frame.
		Transform list = Obj("Objects", set).transform;
		for (int i = 0; i < 3; i++)
			Obj("Choice" + i, list);
		VisibilityDetector rand = Seen("Rand", set, new Vector3(-10, 0, 0));
		RandObject r = rand.gameObject.AddComponent<RandObject>();
		Frames(1);
		Assert.Equal(3, r.objects.Length);
		HashSet<GameObject> shown = new HashSet<GameObject>();
		// In each round exactly one choice is active and it stays while seen. Over 12 rounds more
		// than one distinct choice must show, so a swap happens out of view.
		for (int i = 0; i < 12; i++) {
			Look(rand.transform.position);
			GameObject seen = r.objects.Single(o => o.activeSelf);
			Engine.Run(0.2f);
			Assert.True(seen.activeSelf);
			Look(rand.transform.position, false);
			shown.Add(r.objects.Single(o => o.activeSelf));
		}
		Assert.True(shown.Count > 1);

		VisibilityDetector test = Seen("Test", null, new Vector3(0, 10, 10));
		MeshFilter mesh = test.gameObject.AddComponent<MeshFilter>();
		SphereCollider sphere = test.gameObject.AddComponent<SphereCollider>();
		BoxCollider box = test.gameObject.AddComponent<BoxCollider>();
		TestObject t = test.gameObject.AddComponent<TestObject>();
		t.sphereMesh = new Mesh();
		t.squareMesh = new Mesh();
		// Each look away switches TestObject between sphere and box: the matching collider is
		// enabled and the matching mesh is set.
		foreach (bool isSphere in new[] { true, false }) {
			Look(test.transform.position);
			Look(test.transform.position, false);
			Assert.True(sphere.enabled == isSphere && box.enabled != isSphere && mesh.mesh == (isSphere ? t.sphereMesh : t.squareMesh));
		}
	}

	[Fact]
	public void TubeElevatorOpensRisesAndStops() {
		// The player starts 8 units from the elevator. The moves to z -5 and then z -2 trigger its
		// two stages.
		Player(new Vector3(0, 0, -8));
		GameObject go = Obj("Elevator", null, Vector3.zero, false);
		GameObject ringCollider = Obj("RingCollider", go.transform);
		GameObject top = Obj("Top", go.transform);
		top.AddComponent<AudioSource>().clip = new AudioClip("open", 2);
		GameObject spin = Obj("Spinner", go.transform);
		spin.AddComponent<AudioSource>();
		ElevatorSpinner spinner = spin.AddComponent<ElevatorSpinner>();
		spinner.audioPitch = 2;
		ParticleSystem sparks = Obj("Sparks", spin.transform).AddComponent<ParticleSystem>();
		TubeElevator e = go.AddComponent<TubeElevator>();
		e.ascendSpeed = 50;
		e.topPart = top.transform;
		e.topPartEmitter = top.AddComponent<ParticleEmitter>();
		go.SetActive(true);
		// Nothing happens while the player stays at z -8.
		Engine.Run(1);
		Assert.False(top.audio.isPlaying || ringCollider.activeSelf);
		// At z -5 the top opens with sound and particles but does not rise. 1.1 s later the top
		// rests at local y 4 and the emitter is off.
		MoveTo(new Vector3(0, 0, -5));
		Assert.True(top.audio.isPlaying && e.topPartEmitter.emit && !e.run);
		Engine.Run(1.1f);
		Assert.True(top.transform.localPosition == Vector3.up * 4 && !e.topPartEmitter.emit);
		// At z -2 the ascent starts: the elevator, the spinner, the ring collider and the sparks
		// all run.
		MoveTo(new Vector3(0, 0, -2));
		Assert.True(e.run && spinner.run && ringCollider.activeSelf && sparks.enableEmission);
		// At 4 s the spinner pitch is at audioPitch (2). By 4.5 s the elevator has stopped at
		// local y 111.
		Engine.Run(4);
		Assert.Equal(2, spinner.audio.pitch);
		Engine.Run(0.5f);
		Assert.True(e.stopped && !e.run && !spinner.run && !ringCollider.activeSelf);
		Assert.Equal(111, go.transform.localPosition.y);
		// Standing on top does not restart it. The pitch winds down through 0.8 to 1.3 at 4 s and
		// reaches 0 by 10 s.
		MoveTo(new Vector3(0, 111, -1));
		Engine.Run(4);
		Assert.False(e.run);
		Assert.InRange(spinner.audio.pitch, 0.8f, 1.3f);
		Engine.Run(6);
		Assert.Equal(0, spinner.audio.pitch);
	}

	[Fact]
	public void DoorSwingsOpenAndShutAndGateSwitchShowsOneState() {
		GameObject go = Obj("Door", null, Vector3.zero, false);
		Transform flap = Obj("Flap", go.transform).transform;
		go.AddComponent<AudioSource>();
		Door door = go.AddComponent<Door>();
		door.open_sfx = new AudioClip("open", 1);
		door.close_sfx = new AudioClip("close", 1);
		go.SetActive(true);
		// Opening swings the flap 50 degrees a second: 50 after 1 s and 100 after 2.02 s.
		door.Open();
		Assert.True(go.audio.clip == door.open_sfx && go.audio.isPlaying);
		Engine.Run(1);
		Assert.Equal(50, flap.localEulerAngles.y, 0);
		Engine.Run(1.02f);
		Assert.Equal(100, flap.localEulerAngles.y, 2);
		// Closing is faster. It covers 50 degrees in 0.4 s, 125 a second, and is shut after 0.82
		// s.
		door.Close();
		Assert.Same(door.close_sfx, go.audio.clip);
		Engine.Run(0.4f);
		Assert.Equal(50, flap.localEulerAngles.y, 0);
		Engine.Run(0.42f);
		Assert.Equal(0, flap.localEulerAngles.y, 2);

		GateDoorSwitch gate = Obj("Gate").AddComponent<GateDoorSwitch>();
		gate.openObj = Obj("Open");
		gate.closedObj = Obj("Closed");
		// Setting Closed shows exactly one of the two objects.
		foreach (bool closed in new[] { true, false }) {
			gate.Closed = closed;
			Assert.True(gate.closedObj.activeSelf == closed && gate.openObj.activeSelf != closed);
		}
	}

	[Fact]
	public void BevelCubesSpawnUntilStoppedAndShrinkWhenUnseenPastAQuarterTurn() {
		Player(new Vector3(0, 0, -10));
		GameObject prefab = Off("Cube");
		prefab.AddComponent<MeshRenderer>();
		prefab.AddComponent<VisibilityDetector>();
		prefab.AddComponent<BevelCube>();
		// Spy records every cube that is made, so the count can be checked across the generator's
		// lifetime.
		prefab.AddComponent<Spy>();
		GameObject go = Obj("Generator");
		BevelCubeGenerator gen = go.AddComponent<BevelCubeGenerator>();
		gen.bevelcube_prefab = prefab;
		gen.directionSource = head.transform;
		// The loop waits frame by frame until the generator has placed its first cube.
		while (go.transform.childCount == 0)
			Frames(1);
		Transform cube = go.transform.GetChild(0);
		Frames(2);
		// A look and look-away shortly after spawning leaves the cube at full scale a second
		// later.
		Look(cube.position);
		Look(cube.position, false);
		Engine.Run(1);
		Assert.Equal(Vector3.one, cube.localScale);
		// After a look and look-away about 3.2 s later, the cube shrinks below half scale within
		// 0.3 s and is destroyed within 2 s more.
		Engine.Run(2.2f);
		Look(cube.position);
		Look(cube.position, false);
		Engine.Run(0.3f);
		Assert.True(cube.localScale.x < 0.5f);
		Engine.Run(2);
		Assert.True(cube == null);
		int made = Spy.made.Count;
		Assert.True(made >= 6);
		// After Stop, at most one more cube appears in 3 s.
		BevelCubeGenerator.Stop();
		Engine.Run(3);
		Assert.InRange(Spy.made.Count, made, made + 1);
	}

	[Fact]
	public void HelpHUDItemFadesInAndOut() {
		GameObject go = Obj("Help", null, new Vector3(0, 0, 5), false);
		Transform ring = Obj("Ring", go.transform).transform, tex = Obj("Tex", go.transform).transform;
		ring.gameObject.AddComponent<MeshRenderer>();
		tex.gameObject.AddComponent<MeshRenderer>();
		HelpHUDItem help = go.AddComponent<HelpHUDItem>();
		help.helpTexture = new Texture();
		go.SetActive(true);
		Assert.Same(help.helpTexture, tex.renderer.material.mainTexture);
		// On activation the ring shrinks: it is between scales 1.1 and 2.9 at 0.3 s and at scale 1
		// by 0.8 s, with the texture and the ring tint at alpha 1.
		help.Activated = true;
		Engine.Run(0.3f);
		Assert.InRange(ring.localScale.x, 1.1f, 2.9f);
		Engine.Run(0.5f);
		Assert.True(ring.localScale == Vector3.one && tex.renderer.material.color.a == 1 && ring.renderer.material.GetColor("_TintColor").a == 1);
		// On deactivation, 0.8 s later, the ring is back at scale 3, the texture alpha is 0 and
		// the texture is turned to z 270.
		help.Activated = false;
		Engine.Run(0.8f);
		Assert.True(ring.localScale == Vector3.one * 3 && tex.renderer.material.color.a == 0 && tex.localEulerAngles.z == 270);
	}

	[Fact]
	public void SceneryMoves() {
		Player(Vector3.zero);
		Services();
		FloatingIsland island = Obj("Island", null, new Vector3(0, 5, 0)).AddComponent<FloatingIsland>();
		island.verticalOffset = 1;
		// After 1.2 s at π/2.4 rad/s the bob phase is π/2, so the expected height is 5 + 1 = 6.
		island.verticalSpeed = Mathf.PI / 2.4f;
		island.spinOffsetY = 10;
		// After 1.2 s at π/1.2 rad/s the spin phase is π. The test expects yaw 350, which is
		// -spinOffsetY.
		island.spinSpeedY = Mathf.PI / 1.2f;
		island.FloatAwaySpeed = Vector3.right;
		FlockPositioner flock = Obj("Flock").AddComponent<FlockPositioner>();
		flock.follow = Obj("Centre", null, new Vector3(0, 0, 10)).transform;
		// At phase π/2 (1.2 s at π/2.4) the flock is expected 2 along x and 3 up from the centre
		// at (0, 0, 10).
		flock.circleRadius = 2;
		flock.circleSpeed = Mathf.PI / 2.4f;
		flock.height = 3;
		Transform fan = Obj("Fan").AddComponent<FanSpin>().transform;
		Rigidbody lamp = Obj("Lamp").AddComponent<Rigidbody>();
		lamp.gameObject.AddComponent<HangingLamp>();
		Transform sign = Obj("Sign", null, new Vector3(10, 0, 0)).AddComponent<RotateToPlayer>().transform;
		ParticleSystem glow = Obj("Glow").AddComponent<ParticleSystem>();
		glow.gameObject.AddComponent<BeginningParticles>();
		GameObject dying = Obj("Dying");
		dying.AddComponent<DieTimer>().SecondsToDie = 5;
		GameObject prefab = Off("Gen");
		prefab.AddComponent<Spy>();
		GenObj gen = Obj("Generator").AddComponent<GenObj>();
		gen.obj_prefab = prefab;
		gen.count = 3;
		SmallMeteorites meteorites = Obj("Meteorites").AddComponent<SmallMeteorites>();
		meteorites.meteorite_hit_sfx = new AudioClip("hit", 1);
		// A particle hit plays the hit clip at the struck object's position, with pitch between
		// 0.9 and 1.1.
		meteorites.gameObject.SendMessage("OnParticleCollision", flock.follow.gameObject);
		AudioSource hit = Sounds(meteorites.meteorite_hit_sfx).Single();
		Assert.Equal(flock.follow.position, hit.transform.position);
		Assert.InRange(hit.pitch, 0.9f, 1.1f);

		// After 1.2 s: the fan is at 288 degrees (240 a second), the lamp has a velocity and the
		// glow alpha is 0.084.
		Engine.Run(1.2f);
		Assert.Equal(6, island.transform.position.y, 3);
		Assert.Equal(350, island.transform.eulerAngles.y, 1);
		Assert.True(Vector3.Distance(new Vector3(2, 3, 10), flock.transform.position) < 0.01f);
		Assert.Equal(288, fan.localEulerAngles.y, 1);
		Assert.NotEqual(Vector3.zero, lamp.velocity);
		Assert.Equal(0.084f, glow.startColor.a, 3);
		// GenObj places its 3 copies one unit apart, at y 3, 4 and 5.
		Assert.Equal(new[] { 3f, 4f, 5f }, Spy.made.Where(g => g.name == "Gen").Select(g => g.transform.position.y));
		Assert.True(dying != null);
		// FloatAway drifts the island along x, to 9.5 after 10 s. The sign ends up facing the
		// player at yaw 90.
		FloatingIsland.FloatAway = true;
		Engine.Run(10);
		Assert.Equal(9.5f, island.transform.position.x, 1);
		Assert.Equal(90, sign.eulerAngles.y, 1);
		// The glow alpha keeps rising at 0.07 a second until it reaches 0.7. The DieTimer object
		// is gone well after its 5 s.
		Assert.Equal(0.7f, glow.startColor.a, 3);
		Assert.True(dying == null);
	}
}
