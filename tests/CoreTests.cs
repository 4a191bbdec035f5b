/*
 * Drives the core gameplay scripts through scenes built by World and checks what they leave
 * behind: menu shortcuts and their checkpoint flags, player walking, turning, falling and death,
 * light fades and flicker, and the clock. Time moves only through Frames, at 0.02 s each, and
 * Engine.Run. Results are read from static fields such as PlayerController.playerPos and the
 * Scene1/Scene2 skip flags, so loops that repeat a setup call Engine.Reset first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests : World {
	/// <summary>
	/// The four skip flags in the same order as the shortcut table's expected arrays: door,
	/// asteroid, spikes, mirror.
	/// </summary>
	static bool[] Flags() {
		return new[] { Scene1.SkipToDoor, Scene1.SkipToAsteroid, Scene2.skipToSpikes, Scene2.skipToMirror };
	}

	[Fact]
	public void MenuShortcutsLoadTheirLevelWithTheirCheckpoints() {
		var shortcuts = new[] {
			(KeyCode.Space, KeyCode.JoystickButton7, "Part 1", new[] { false, false, false, false }),
			(KeyCode.Keypad1, KeyCode.JoystickButton0, "Part 1", new[] { true, false, false, false }),
			(KeyCode.Keypad2, KeyCode.JoystickButton1, "Part 1", new[] { false, true, false, false }),
			(KeyCode.Keypad3, KeyCode.JoystickButton2, "Part 2", new[] { false, false, false, false }),
			(KeyCode.Keypad4, KeyCode.JoystickButton3, "Part 2", new[] { false, false, true, false }),
			(KeyCode.Keypad5, KeyCode.JoystickButton5, "Part 2", new[] { false, false, false, true }),
		};
		foreach (var (key, button, level, flags) in shortcuts) {
			foreach (KeyCode k in new[] { key, button }) {
				Engine.Reset();
				// All flags are preset to true on the keyboard pass and false on the joystick
				// pass, so the final check proves the menu writes all four.
				Scene1.SkipToDoor = Scene1.SkipToAsteroid = Scene2.skipToSpikes = Scene2.skipToMirror = k == key;
				GameObject scene = Off("Menu");
				GameObject rig = Obj("Rig", scene.transform), plain = Obj("Camera", scene.transform, default(Vector3), false);
				Menu menu = scene.AddComponent<Menu>();
				menu.camera = rig.AddComponent<OVRCameraController>();
				menu.cam = plain.AddComponent<Camera>();
				menu.camera.BackgroundColor = menu.cam.backgroundColor = Color.white;
				scene.SetActive(true);
				// Two frames after a key that is not a shortcut, nothing is loaded, yet the rig is
				// shown, the plain camera is hidden and both backgrounds are black.
				Input.PressKey(KeyCode.Alpha1);
				Frames(2);
				Assert.Null(Application.loadedLevelName);
				Assert.True(rig.activeSelf && !plain.activeSelf);
				Assert.True(menu.camera.BackgroundColor == Color.black && menu.cam.backgroundColor == Color.black);
				Input.PressKey(k);
				Frames(1);
				Assert.Equal(level, Application.loadedLevelName);
				Assert.Equal(flags, Flags());
			}
		}
	}

	[Fact]
	public void PlayerWalksAndTurnsOnlyWhenAllowed() {
		Player(Vector3.zero);
		PlayerController.AllowMove = PlayerController.AllowTurn = false;
		Input.SetAxis("Vertical", 1);
		Input.SetAxis("Mouse X", 1);
		Engine.Run(1);
		Assert.Equal(Vector3.zero, PlayerController.playerPos);
		Assert.Equal(0, PlayerController.forwardAngle);
		PlayerController.AllowMove = true;
		// Raising the ground by 0.2 checks that the player follows its height, and one second of
		// full forward input must cover about 3 units.
		ground.transform.position += Vector3.up * 0.2f;
		Engine.Run(1);
		Assert.Equal(3, PlayerController.playerPos.z, 1);
		Assert.Equal(0.2f, PlayerController.playerPos.y, 3);
		PlayerController.AllowTurn = true;
		// Ten frames (0.2 s) at full Mouse X must turn the player 30 degrees.
		Frames(10);
		Assert.Equal(30, PlayerController.forwardAngle, 1);
	}

	[Fact]
	public void PlayerFallsWithoutGroundAndSlowerWithQuarteredGravity() {
		List<float> drops = new List<float>();
		foreach (float gravity in new[] { 1f, 0.25f }) {
			Engine.Reset();
			// Set before spawning to prove that Player puts it back to 1.
			PlayerController.gravityModifier = 0.25f;
			Player(Vector3.zero);
			Assert.Equal(1, PlayerController.gravityModifier);
			Engine.Run(0.5f);
			Assert.Equal(0, PlayerController.playerPos.y, 3);
			PlayerController.gravityModifier = gravity;
			ground.enabled = false;
			Engine.Run(1);
			drops.Add(-PlayerController.playerPos.y);
		}
		// Full gravity drops about 5 units in the second, and quarter gravity about a quarter of
		// that.
		Assert.InRange(drops[0], 4.5f, 5.5f);
		Assert.InRange(drops[1], 1.1f, 1.4f);
	}

	[Fact]
	public void PlayerDiesAfterTheFadeOnlyInADeathTrigger() {
		Player(Vector3.zero);
		ScreenOverlay overlay = head.GetComponent<ScreenOverlay>();
		overlay.enabled = false;
		Trigger(Vector3.zero).gameObject.tag = "Water";
		Engine.Run(2);
		Assert.False(PlayerController.deathTriggered || overlay.enabled);
		// Only the Death tag starts the fade; Dead turns true between 0.5 and 1.1 s, with the
		// overlay at full intensity 1.
		Trigger(Vector3.zero).gameObject.tag = "Death";
		Engine.Run(0.5f);
		Assert.True(PlayerController.deathTriggered && overlay.enabled);
		Assert.False(PlayerController.Dead);
		Engine.Run(0.6f);
		Assert.True(PlayerController.Dead);
		Assert.Equal(1, overlay.intensity);
	}

	[Fact]
	public void LightFadesReplaceEachOtherAndFlickerDipsBelowTheBase() {
		GameObject lamp = Obj("Lamp");
		Light light = lamp.AddComponent<Light>();
		LightEffects fx = lamp.AddComponent<LightEffects>();
		fx.IntensityFade(3, 1);
		Engine.Run(0.8f);
		Assert.InRange(light.intensity, 2.5f, 2.7f);
		Engine.Run(0.3f);
		Assert.Equal(3, light.intensity, 3);
		fx.IntensityFade(0.5f, 0);
		Assert.Equal(0.5f, light.intensity);
		fx.IntensityFade(2, 1);
		Engine.Run(0.5f);
		// Replaces the fade towards 2 midway, so only the latest target, 0, is ever reached.
		fx.IntensityFade(0, 0.5f);
		Engine.Run(1);
		Assert.Equal(0, light.intensity);
		fx.IntensityFade(1, 0);
		for (int i = 0; i < 20; i++) {
			Frames(1);
			Assert.Equal(1, light.intensity);
		}
		fx.flickerPercent = 1;
		bool dipped = false;
		// At flickerPercent 1 the light must dip below 0.99 within 20 frames yet never exceed its
		// base of 1.
		for (int i = 0; i < 20; i++) {
			Frames(1);
			dipped |= light.intensity < 0.99f;
			Assert.True(light.intensity <= 1);
		}
		Assert.True(dipped);
	}

	[Fact]
	public void ClockChangesUnseenAndOpensOnlyInTheFullRange() {
		Player(Vector3.zero);
		Services();
		Scene2 scene = Chapter2();
		Clock clock = BuildClock(new Vector3(0, 0, 10));
		GameObject go = clock.gameObject;
		Transform hand = go.transform.Find("HourHand");
		Assert.Same(clock, Clock.CurrentClock);
		Look(go.transform.position);
		Engine.Run(1);
		Assert.Equal(9, clock.hour);
		HashSet<int> hours = new HashSet<int>();
		// Thirty away-and-back looks must show more than three different hours and never 12, with
		// the hand at hour*30 mod 360, so 9 gives 270.
		for (int i = 0; i < 30; i++) {
			Look(go.transform.position, false);
			Look(go.transform.position);
			hours.Add(clock.hour);
			Assert.Equal(clock.hour * 30 % 360, hand.localEulerAngles.z, 2);
		}
		Assert.True(hours.Count > 3 && !hours.Contains(12) && !clock.OpenHour);
		clock.fullRandHourRange = true;
		clock.changes = 3;
		// With the full range and three changes left, three looks at most must reach 12, open the
		// clock, spend every change and start track 4.
		for (int i = 0; i < 3 && !clock.OpenHour; i++) {
			Look(go.transform.position, false);
			Look(go.transform.position);
		}
		Assert.True(clock.OpenHour && clock.hour == 12 && clock.changes == 0);
		Assert.True(Playing(scene.track[4]));
		// Once the clock is open the hour holds, and track 4 was spawned only once.
		Look(go.transform.position, false);
		Assert.Equal(12, clock.hour);
		Assert.Single(Spy.made, g => g.audio.clip == scene.track[4]);
	}
}
