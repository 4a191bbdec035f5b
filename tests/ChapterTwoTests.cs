/*
 * Tests for chapter two, run inside a World fixture that builds a player, shared services and
 * scene objects, advances time with Frames and Engine.Run, and steers the player with MoveTo and
 * Look. Each test wires one component by hand and walks it through its sequence: Scene2, DoorRoom,
 * SpikeRoom, MirrorRoom, HoleMark or Credits. At each step it checks gates, blocks, lights, music
 * tracks and voice lines. Scene2's static skipToSpikes and skipToMirror flags choose the starting
 * checkpoint, so every test that builds a Scene2 sets both flags first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChapterTwoTests : World {
	/// <summary>
	/// Places the player at the origin and puts the spike spawn 20 units along x and the mirror
	/// spawn 20 units along z. One beginning lamp is made with Lamp(2) and one with Lamp's default,
	/// and the fresh-start test expects both to end at intensity 2.
	/// </summary>
	Scene2 BuildScene2() {
		Player(Vector3.zero);
		Services();
		Scene2 s = Chapter2(true);
		s.player = player.transform;
		s.spikeSpawn = Obj("SpikeSpawn", null, new Vector3(20, 0, 0)).transform;
		s.mirrorSpawn = Obj("MirrorSpawn", null, new Vector3(0, 0, 20)).transform;
		s.beginningLamps = new[] { Lamp(2), Lamp() };
		return s;
	}

	[Fact]
	public void Scene2FreshStartBringsTheLampsBackAndDeathReloads() {
		// Loading "Part 2" first lets the reload after death be checked against the same level
		// name.
		Application.LoadLevel("Part 2");
		Frames(1);
		// The skip flags are static and outlive a test, so both are cleared to force the
		// fresh-start path.
		Scene2.skipToSpikes = Scene2.skipToMirror = false;
		Scene2 s = BuildScene2();
		// The background starts white so the next check shows that the scene itself turned it
		// black.
		head.backgroundColor = Color.white;
		Frames(2);
		Assert.True(s.beginningLamps.All(l => l.light.intensity == 0) && head.backgroundColor == Color.black);
		Engine.Run(2.1f);
		Assert.True(Playing(s.track[0]) && s.audio.clip == null);
		Engine.Run(6);
		Assert.True(s.beginningLamps.All(l => l.light.intensity == 2));
		Assert.True(s.audio.clip == s.lines[0] && PlayerController.AllowMove && PlayerController.AllowTurn);
		// One frame after the static Dead flag is set, this Scene2 is expected to be gone, the
		// flag cleared and "Part 2" loaded again.
		PlayerController.Dead = true;
		Frames(1);
		Assert.True(s == null && !PlayerController.Dead);
		Assert.Equal("Part 2", Application.loadedLevelName);
	}

	[Fact]
	public void Scene2CheckpointsPlaceThePlayer() {
		Scene2.skipToSpikes = true;
		Scene2.skipToMirror = false;
		Scene2 s = BuildScene2();
		Clock clock = BuildClock(new Vector3(0, 0, 10));
		// Placement at the spike spawn is expected only after 12 frames, so the player is still at
		// the origin after 10.
		Frames(10);
		Assert.Equal(Vector3.zero, PlayerController.playerPos);
		Frames(2);
		Assert.Equal(s.spikeSpawn.position, PlayerController.playerPos);
		// The third argument is decimal precision, so the angle must round to 90.0.
		Assert.Equal(90, PlayerController.forwardAngle, 1);
		// At the spike checkpoint the clock 10 units ahead is already on its open hour with the
		// full random range and no changes, and no voice line has played.
		Assert.True(clock.OpenHour && clock.fullRandHourRange && clock.changes == 0 && s.audio.clip == null);

		// Engine.Reset clears the world so the second Scene2 is built fresh, this time with only
		// the mirror flag set.
		Engine.Reset();
		Scene2.skipToSpikes = false;
		Scene2.skipToMirror = true;
		s = BuildScene2();
		Frames(12);
		Assert.Equal(s.mirrorSpawn.position, PlayerController.playerPos);
		Assert.Equal(180, PlayerController.forwardAngle, 1);
		// The mirror checkpoint faces 180 degrees, turns on the mirror room's first activation
		// object and plays track 8. It also leaves skipToSpikes false.
		Assert.True(s.mirrorRoom.activateObjects[0].activeSelf && Playing(s.track[8]) && !Scene2.skipToSpikes);
	}

	[Fact]
	public void Scene2MusicCuesPlayTheirTracks() {
		Services();
		Scene2 s = Chapter2();
		AudioClip[] t = s.track;
		// Each pair holds a static Scene2 cue and the clip it must start one frame later. Cues
		// that take a bool are wrapped to pass true, and StartSpikesSecondary is checked against
		// spikes_secondary_track rather than the track array.
		var cues = new (System.Action, AudioClip)[] {
			(Scene2.FirstOpenDoorMusic, t[2]), (() => Scene2.DoorViewAreaTrigger(true), t[1]), (() => Scene2.GreenLightMusic(true), t[3]),
			(Scene2.ProperTime, t[4]), (Scene2.StartSpikes, t[5]), (Scene2.SpikesSafe, t[6]), (Scene2.SpikesNoPit, t[7]),
			(Scene2.StartSpikesSecondary, s.spikes_secondary_track), (Scene2.StartGateScene, t[8]), (() => Scene2.GateOpen(true), t[9]),
			(Scene2.WalkThroughGate, t[10]), (Scene2.MonsterAttack, t[11]), (Scene2.MirrorSpin, t[12]),
			(() => Scene2.MirrorSpinning(true), t[13]), (Scene2.End, t[14])
		};
		foreach (var (cue, clip) in cues) {
			cue();
			Frames(1);
			// The clip name is passed as the failure message, so a failing cue can be identified.
			Assert.True(Playing(clip), clip.name);
		}
		// Track 12, started by MirrorSpin, is expected to have stopped once the later cues ran.
		Assert.False(Playing(t[12]));
	}

	/// <summary>
	/// DoorRoom shows a gate's state through two child objects, so each gate gets separate open and
	/// closed objects.
	/// </summary>
	static GateDoorSwitch Gate() {
		GateDoorSwitch gate = Obj("Gate").AddComponent<GateDoorSwitch>();
		gate.openObj = Obj("Open");
		gate.closedObj = Obj("Closed");
		return gate;
	}

	[Fact]
	public void DoorRoomGatesToggleUnseenUntilTheClockOpens() {
		Player(Vector3.zero);
		Services();
		Scene2 s = Chapter2();
		// The clock is placed 20 units behind the origin and is only checked at the end of the
		// test.
		Clock clock = BuildClock(new Vector3(0, 0, -20));
		DoorRoom room = Obj("DoorRoom").AddComponent<DoorRoom>();
		GateDoorSwitch g0 = room.gate0 = Gate(), g1 = room.gate1 = Gate();
		Vector3 at0 = new Vector3(0, 0, 20), at1 = new Vector3(20, 0, 0);
		// These trigger spots lie 20 units apart along x, away from the origin where
		// doorObserveArea sits.
		Vector3 area0 = new Vector3(50, 0, 0), area1 = new Vector3(70, 0, 0), walk = new Vector3(90, 0, 0), hour = new Vector3(110, 0, 0);
		room.gate0_visibility = Seen("Gate0", null, at0);
		room.gate1_visibility = Seen("Gate1", null, at1);
		// The second Trigger argument matches the gate index named in each field.
		room.trig0_gate0 = Trigger(area0, 0);
		room.trig0_gate1 = Trigger(area1, 1);
		room.trig1_gate0 = Trigger(new Vector3(0, 0, 50), 0);
		room.trig1_gate1 = Trigger(new Vector3(0, 0, 70), 1);
		room.doorObserveArea = Trigger(Vector3.zero);
		room.TriggerWalkThrough = Trigger(walk);
		room.TriggerSeeHour = Trigger(hour);
		room.mark0 = Obj("Mark0");
		room.mark1 = Obj("Mark1");
		room.IndicatorLamp = Obj("Indicator").AddComponent<Light>();
		room.DoubleLookBlock = Obj("DoubleLookBlock");
		room.HourBlock = Obj("HourBlock");
		// AreaBlock starts inactive and HourBlock active, and the test follows both as they flip.
		room.AreaBlock = Off("AreaBlock");
		Frames(2);
		// Initial state: gate 0 closed, gate 1 open, no marks shown and the hour block up.
		Assert.True(g0.Closed && !g1.Closed && !room.mark0.activeSelf && room.HourBlock.activeSelf);
		Look(at0, false);
		Look(at0);
		// In the first round, entering area 0 leaves gate 0 closed and unmarked. Entering area 1
		// then swaps the two gates and shows only mark 1.
		MoveTo(area0);
		Assert.True(g0.Closed && !room.mark0.activeSelf);

		MoveTo(area1);
		Assert.True(!g0.Closed && g1.Closed && room.mark1.activeSelf && !room.mark0.activeSelf);
		MoveTo(Vector3.zero);
		Assert.Same(s.lines[1], s.audio.clip);
		// As the test name says, gate changes are checked only after a look away and back. Gate 1
		// stays closed and gate 0 open, and one more look at gate 0 closes it.
		Look(at1);
		Look(at1, false);
		Look(at1);
		Assert.True(g1.Closed && !g0.Closed);
		Look(at0);
		Assert.True(g0.Closed);

		MoveTo(walk);
		Assert.True(s.audio.clip == s.lines[2] && !room.TriggerWalkThrough.gameObject.activeSelf);
		// The hour trigger now hides AreaBlock. Entering area 0 then opens both gates, shows mark
		// 0, turns the indicator red and raises DoubleLookBlock.
		MoveTo(hour);
		Assert.False(room.AreaBlock.activeSelf);
		MoveTo(area0);
		Assert.True(!g0.Closed && !g1.Closed && room.mark0.activeSelf && room.IndicatorLamp.color == Color.red && room.DoubleLookBlock.activeSelf);
		MoveTo(Vector3.zero);
		Look(at1);
		Look(at1, false);
		Look(at1);
		Assert.True(g1.Closed && room.DoubleLookBlock.activeSelf);
		Look(at1, false);
		Look(at1);
		Assert.True(!g1.Closed && room.IndicatorLamp.color == Color.green && !room.DoubleLookBlock.activeSelf && s.audio.clip == s.lines[3]);

		MoveTo(hour);
		Assert.True(room.AreaBlock.activeSelf && clock.fullRandHourRange && clock.GetComponent<VisibilityDetector>().RaycastTest);
		Assert.True(s.audio.clip == s.lines[4] && !room.TriggerSeeHour.gameObject.activeSelf);
		// With changes set to 1, looking at the clock and then away opens its hour and removes
		// HourBlock.
		clock.changes = 1;
		Look(clock.transform.position);
		Look(clock.transform.position, false);
		Assert.True(clock.OpenHour && !room.HourBlock.activeSelf);
	}

	[Fact]
	public void SpikeRoomRunsBothWavesAndOpensTheMirrorRoom() {
		// The player starts 5 units back so that moving to the origin enters roomEnterTrigger.
		Player(new Vector3(0, 0, -5));
		Services();
		Scene2 s = Chapter2();
		SpikeRoom room = Obj("SpikeRoom").AddComponent<SpikeRoom>();
		Vector3 door = new Vector3(0, 0, 20), spike = new Vector3(20, 0, 0), exit = new Vector3(0, 0, -20);
		room.roomEnterTrigger = Trigger(Vector3.zero);
		room.doorVisibility = Seen("Door", null, door);
		room.pitVisibility = Seen("Pit", null, new Vector3(-20, 0, 0));
		room.exitVisibility = Seen("Exit", null, exit);
		room.exitOpenVisibility = Seen("ExitOpen", null, new Vector3(20, 0, 20));
		// Only spike 3 gets a visibility detector; it is the spike the test looks at and the one
		// that stops when it switches to its alternate part.
		room.spikesVisibility[3] = Seen("Spike3", null, spike);
		Vector3 roomExit = new Vector3(50, 0, 0), second = new Vector3(70, 0, 0), total = new Vector3(90, 0, 0);
		room.roomExitTrigger = Trigger(roomExit);
		room.secondSpikesTrigger = Trigger(second);
		room.totalExitTrigger = Trigger(total);
		room.door = Obj("Door");
		room.exitOpen = Obj("ExitOpen");
		room.message0 = Obj("Message0");
		room.doorBlock = Off("DoorBlock");
		room.pitBlock = Off("PitBlock");
		room.exitBlock = Off("ExitBlock");
		room.message1 = Off("Message1");
		room.redLight = Off("Red").transform;
		room.roomLight = Lamp();
		room.slideWall = Obj("Wall").transform;
		room.spikes = new Spikes[12];
		for (int i = 0; i < 12; i++) {
			// Spikes are created inactive in a row at height 30, with Piston and Spikes children
			// on and Alternate and SmokeBlow off. Only the first four are switched on; the rest
			// wait for the second wave.
			GameObject go = Obj("Spike" + i, null, new Vector3(i * 5, 30, 100), false);
			foreach (string name in new[] { "Piston", "Spikes", "Alternate", "SmokeBlow" })
				Obj(name, go.transform, go.transform.position, name != "Alternate" && name != "SmokeBlow");
			go.AddComponent<AudioSource>();
			room.spikes[i] = go.AddComponent<Spikes>();
			room.spikes[i].StopWhenAlternate = i == 3;
			go.SetActive(i < 4);
		}
		// part reports whether the named child of spike i is active.
		System.Func<int, string, bool> part = (i, name) => room.spikes[i].transform.Find(name).gameObject.activeSelf;
		Engine.Run(1);
		MoveTo(Vector3.zero);
		Engine.Run(1);
		Assert.True(room.door.activeSelf);
		Look(spike);
		Assert.True(!room.door.activeSelf && room.doorBlock.activeSelf && room.redLight.gameObject.activeSelf && !s.doorRoom.gameObject.activeSelf);
		Assert.True(Playing(s.track[5]) && Scene2.skipToSpikes && s.audio.clip == s.lines[5]);
		// After 6.5 seconds spike 0 has finished, shows smoke, shakes the camera and rests at y 9.
		Engine.Run(6.5f);
		Assert.True(room.spikes[0].Done && part(0, "SmokeBlow") && PlayerController.shakeMagnitude > 0);
		Assert.Equal(9, room.spikes[0].transform.position.y, 3);
		Engine.Run(14.2f);
		Assert.Same(s.lines[7], s.audio.clip);
		Look(spike, false);
		Engine.Run(0.6f);
		Assert.Same(s.lines[8], s.audio.clip);
		Look(spike);
		Frames(2);
		Assert.True(room.spikes[3].Done && part(3, "Alternate") && !part(3, "Piston") && !part(3, "SmokeBlow") && Playing(s.track[6]));
		Engine.Run(1);
		Assert.True(room.pitBlock.activeSelf && s.audio.clip == s.lines[9]);

		MoveTo(roomExit);
		Assert.True(Playing(s.track[7]) && s.audio.clip == s.lines[10] && room.slideWall.position.y == -8);
		Assert.True(room.spikes.All(sp => sp.gameObject.activeSelf) && part(3, "Piston") && !part(3, "Alternate"));
		Assert.Equal(room.spikes[2].transform.position.y, room.spikes[3].transform.position.y);
		MoveTo(second);
		Assert.True(room.exitBlock.activeSelf && Playing(s.spikes_secondary_track) && s.audio.clip == s.lines[11]);
		Engine.Run(11);
		Assert.True(room.slideWall.position.y == 0 && room.spikes[4].Done && !room.exitBlock.activeSelf && room.message1.activeSelf && !room.message0.activeSelf);
		MoveTo(total);
		Assert.True(room.exitBlock.activeSelf && !room.exitOpen.activeSelf && !room.roomLight.gameObject.activeSelf);
		Assert.True(s.audio.clip == s.lines[13] && s.mirrorRoom.activateObjects[0].activeSelf && Scene2.skipToMirror && Playing(s.track[8]));
		Engine.Run(5);
		Assert.True(room.spikes[11].Done);
	}

	HoleMark BuildHoleMark(Vector3 pos, VisibilityDetector top, TriggerEventSource spin) {
		// The mark is created inactive and switched on only after every field is filled, so its
		// startup sees them set. It has four phase meshes and colours and five wobblers.
		GameObject go = Obj("HoleMark", null, pos, false);
		go.transform.localScale = Vector3.one * 2;
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<TriggerEventSource>();
		go.AddComponent<VisibilityDetector>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<MeshFilter>();
		go.AddComponent<Light>();
		HoleMark h = go.AddComponent<HoleMark>();
		h.wobblerMaterial = new Material();
		h.phaseMeshes = new[] { new Mesh(), new Mesh(), new Mesh(), new Mesh() };
		h.phaseColors = new[] { Color.red, Color.green, Color.blue, Color.white };
		h.topMirrorVisibility = top;
		h.mirrorSpinTrigger = spin;
		h.hole = Off("Hole");
		// The terrain collider is World's ground, so the hole test can check that it gets
		// disabled.
		h.terrainCollider = ground;
		h.playerLight = Off("PlayerLight");
		h.surroundingParticles = Obj("Particles").AddComponent<ParticleSystem>();
		h.wobblers = Obj("Wobblers").transform;
		for (int i = 0; i < 5; i++)
			Obj("Wobbler" + i, h.wobblers, default(Vector3), false);
		go.SetActive(true);
		return h;
	}

	[Fact]
	public void MirrorRoomGateMirrorAndMonster() {
		Player(Vector3.zero);
		Services();
		Scene2 s = Chapter2();
		// The room is built inactive and enabled only after all its fields and children are wired.
		GameObject go = Off("MirrorRoom");
		MirrorRoom room = go.AddComponent<MirrorRoom>();
		room.ringParticlesHolder = Obj("Rings").transform;
		room.activateObjects = new GameObject[0];
		room.gate = Obj("Gate", null, new Vector3(0, 0, 10)).AddComponent<MirrorGate>();
		room.gate.side0 = Obj("Side0", room.gate.transform).transform;
		room.gate.side1 = Obj("Side1", room.gate.transform).transform;
		// These open angles are later read back from each side's local Y angle.
		room.gate.side0_OpenAngle = 90;
		room.gate.side1_OpenAngle = 270;
		Vector3 mirror = new Vector3(0, 0, 50), top = new Vector3(-30, 0, 20), hole = new Vector3(20, 0, 20);
		room.mirrorVisibility = Seen("Mirror", null, mirror);
		room.mirrorHolder = Obj("Holder").AddComponent<MirrorHolder>();
		Obj("MirrorRod", room.mirrorHolder.transform);
		room.mirrorHolder.MaxSpinSpeed = 180;
		room.gateWalkThroughTrigger = Trigger(new Vector3(0, 0, 15));
		GameObject move = (room.mirrorMoveTrigger = Trigger(new Vector3(0, 0, 20))).gameObject;
		move.AddComponent<MeshRenderer>();
		move.AddComponent<ParticleSystem>();
		move.AddComponent<Light>();
		room.creditsTrigger = Trigger(new Vector3(0, 0, -20));
		room.playerCredits = Off("Credits");
		room.mirrorActivation = Off("Activation");
		room.monster = Obj("Monster", null, mirror, false);
		Obj("Body", room.monster.transform);
		Obj("Teeth", room.monster.transform);
		Seen("Eye", room.monster.transform, mirror);
		Monster monster = room.monster.AddComponent<Monster>();
		monster.mark = Off("Mark");
		monster.blockBuilding = Off("Block");
		room.lights = new[] { Lamp() };
		room.topMirrorVisibility = Seen("Top", null, top);
		room.holeMark = BuildHoleMark(hole, room.topMirrorVisibility, Trigger(new Vector3(-50, 0, 0)));
		room.SurroundingFire = Off("Fire");
		go.SetActive(true);

		Look(new Vector3(-10, 0, 0));
		Engine.Run(0.5f);
		Assert.True(!room.mirrorActivation.activeSelf && room.gate.Open);
		MoveTo(new Vector3(0, 0, 3));
		Assert.True(room.mirrorActivation.activeSelf && !s.spikeRoom.gameObject.activeSelf && s.audio.clip == s.lines[14]);
		// Looking at the mirror shuts the gate with side 0 at 0 degrees, and looking behind
		// reopens it to the set angles.
		Look(mirror);
		Assert.True(!room.gate.Open && room.gate.side0.localEulerAngles.y == 0);
		Look(new Vector3(0, 0, -10));
		Assert.True(room.gate.Open);
		Assert.Equal(90, room.gate.side0.localEulerAngles.y, 3);
		Assert.Equal(270, room.gate.side1.localEulerAngles.y, 3);
		Look(mirror);

		MoveTo(new Vector3(0, 0, 15));
		Assert.True(room.SurroundingFire.activeSelf && room.gate.Open && s.audio.clip == s.lines[15] && Playing(s.track[10]));
		// The move trigger turns its material and light green and wakes the monster with track 11.
		MoveTo(new Vector3(0, 0, 20));
		Assert.True(room.mirrorMoveTrigger.renderer.material.color == Color.green && room.mirrorMoveTrigger.light.color == Color.green);
		Assert.True(room.monster.activeSelf && Playing(s.track[11]));
		// At 2.1 seconds the lamp flickers at 0.8. Two seconds later it is dark, and the arm and
		// mirror sit at 90 degrees.
		Engine.Run(2.1f);
		Assert.Equal(0.8f, room.lights[0].flickerPercent);
		Engine.Run(2);
		Assert.True(room.lights[0].light.intensity == 0 && room.gate.Open);
		Assert.Equal(90, room.mirrorHolder.ArmAngle, 1);
		Assert.Equal(90, room.mirrorHolder.MirrorAngle, 1);
		// One frame after a Look call with false at the monster, the Monster component is gone.
		// Its mark and block building stay active, and track 12 plays.
		Look(room.monster.transform.position, false);
		Frames(1);
		Assert.True(monster == null && monster.mark.activeSelf && monster.blockBuilding.activeSelf && Playing(s.track[12]));

		// Standing at the hole and looking at the top mirror spins it past 180 degrees in 2
		// seconds with track 13. The spin stops within a second of a Look call with false.
		MoveTo(hole);
		Look(top);
		float angle = room.mirrorHolder.MirrorAngle;
		Engine.Run(2);
		Assert.True(MirrorHolder.Spin && Playing(s.track[13]) && MirrorHolder.AngleCounter > 180 && room.mirrorHolder.MirrorAngle > angle + 180);
		Look(top, false);
		Engine.Run(1);
		Assert.False(MirrorHolder.Spin);
		// The credits trigger behind the player turns on the player credits.
		MoveTo(new Vector3(0, 0, -20));
		Assert.True(room.playerCredits.activeSelf);
	}

	[Fact]
	public void HoleMarkAdvancesPhasesAndOpensTheHole() {
		Player(Vector3.zero);
		GlobalData data = Services();
		Scene2 s = Chapter2();
		Vector3 at = new Vector3(10, 0, 0), top = new Vector3(-20, 0, 10);
		VisibilityDetector topMirror = Seen("Top", null, top);
		HoleMark h = BuildHoleMark(at, topMirror, Trigger(new Vector3(-20, 0, 0)));
		Transform mirror = Obj("Mirror", null, new Vector3(-20, 0, 10)).transform;
		mirror.gameObject.AddComponent<Rigidbody>();
		mirror.gameObject.AddComponent<BoxCollider>();
		// spin sets the static angle counter and then carries the mirror body to the spin trigger
		// at (-20,0,0) and back, one frame each way.
		System.Action<float> spin = degrees => {
			MirrorHolder.AngleCounter = degrees;
			mirror.position = new Vector3(-20, 0, 0);
			Frames(1);
			mirror.position = new Vector3(-20, 0, 10);
			Frames(1);
		};
		// At 1.1 seconds the mark is in phase 0: red light and the first wobbler shown.
		Engine.Run(1.1f);
		Assert.True(h.light.color == Color.red && h.wobblers.GetChild(0).gameObject.activeSelf);
		MoveTo(at);
		Assert.True(h.Running && s.audio.clip == s.lines[16]);
		MoveTo(Vector3.zero);
		s.audio.clip = null;
		MoveTo(at);
		Assert.True(h.Running && s.audio.clip == null);
		// None of these steps moves the phase past 0: a spin made before the top mirror is seen,
		// an 80-degree spin, or a Look call with false, which also resets the counter.
		spin(100);
		Look(top);
		spin(80);
		MirrorHolder.AngleCounter = 100;
		Look(top, false);
		Assert.Equal(0, MirrorHolder.AngleCounter);
		spin(100);
		Look(top);
		Assert.Equal(0, h.phase);
		for (int phase = 1; phase < 4; phase++) {
			spin(100);
			Engine.Run(1);
			Assert.True(h.phase == phase && h.GetComponent<MeshFilter>().mesh == h.phaseMeshes[phase] && h.light.color == h.phaseColors[phase]);
			Assert.True(h.renderer.material.color == h.phaseColors[phase] && h.wobblers.GetChild(phase).gameObject.activeSelf);
			// The expected pitch is 0.85 + 0.15 × phase: phase 1 gives 1.0, phase 2 gives 1.15 and
			// phase 3 gives 1.3, checked to three decimals.
			Assert.Equal(0.85f + phase * 0.15f, Sounds(data.sfx_deepC).Last().pitch, 3);
		}
		spin(100);
		Assert.True(h.hole.activeSelf && h.playerLight.activeSelf && !ground.enabled && !h.renderer.enabled && !h.Running);
		Assert.True(!PlayerController.AllowMove && PlayerController.gravityModifier == 0.25f && Playing(s.track[14]) && s.audio.clip == s.lines[17]);
		// After 3.1 seconds the fog is black and runs from 15 to 45.
		Engine.Run(3.1f);
		Assert.True(RenderSettings.fogColor == Color.black && RenderSettings.fogStartDistance == 15 && RenderSettings.fogEndDistance == 45);
	}

	[Fact]
	public void CreditsRollEachTextureThenLoadTheMenu() {
		Player(Vector3.zero);
		Services();
		Scene2 s = Chapter2();
		// Track 0 is registered and started so the test can check that the credits end the music.
		MusicComposer.AddClip(s.track[0], null);
		MusicComposer.Play(s.track[0]);
		GameObject go = Off("Credits");
		Transform text = Obj("CreditsText", go.transform).transform;
		Renderer pipe = Obj("HalfPipe", text).AddComponent<MeshRenderer>();
		ParticleSystem stars = Obj("Stars", go.transform).AddComponent<ParticleSystem>();
		Credits credits = go.AddComponent<Credits>();
		credits.textures = new[] { new Texture(), new Texture() };
		credits.delays = new[] { 1f, 1f };
		go.SetActive(true);
		// The first texture is on the half pipe as soon as the credits activate.
		Assert.Same(credits.textures[0], pipe.material.mainTexture);
		// After 0.5 seconds the text is mid-turn, and by 1.5 seconds it has reached 180 degrees.
		Engine.Run(0.5f);
		Assert.InRange(text.eulerAngles.y, 20, 160);
		Engine.Run(1);
		Assert.Equal(180, text.eulerAngles.y, 1);
		Engine.Run(1.6f);
		Assert.Same(credits.textures[1], pipe.material.mainTexture);
		// At 7.2 seconds the stars stop emitting and track 0 has stopped, but no level has loaded
		// yet. The menu loads by 17.2 seconds.
		Engine.Run(4.1f);
		Assert.True(!stars.enableEmission && !Music(s.track[0]).Play);
		Assert.Null(Application.loadedLevelName);
		Engine.Run(10);
		Assert.Equal("Menu", Application.loadedLevelName);
	}
}
