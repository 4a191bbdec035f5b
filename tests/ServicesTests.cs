/*
 * Tests the shared services the scenes rely on: visibility detection, trigger events, music and
 * one-shot sounds, timed camera effects, invisible materials and render queues, the rope sample
 * menu, the ball bounce with its mesh modifiers, the Oculus helpers and AmplifyColor's field
 * flags. Each test builds only the objects it needs through World and drives time with Frames and
 * Engine.Run. It then reads component state, event logs, the copies recorded in Spy.made, or the
 * recorded GUILayout labels and GL quads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ServicesTests : World {
	[Fact]
	public void VisibilityFollowsTheObserverAFrameLate() {
		Player(Vector3.zero);
		VisibilityDetector v = Seen("Target", null, new Vector3(0, 0, 10));
		List<bool> changes = new List<bool>();
		v.VisibilityChanged += (visible, go) => changes.Add(visible);
		// Visibility lags a frame: it is false after the first frame and true after the second.
		Frames(1);
		Assert.False(v.Visible);
		Frames(1);
		Assert.True(v.Visible);
		Engine.Run(1);
		// A second camera facing the target does not keep it visible: once the Observer turns
		// away, the log reads true, then false.
		Obj("Other", null, new Vector3(0, 0, 20)).AddComponent<Camera>().transform.rotation = Quaternion.LookRotation(-Vector3.forward);
		Look(v.transform.position, false);
		Assert.Equal(new[] { true, false }, changes);
		Look(v.transform.position);
		// With RaycastTest on, a collider wall between head and target still leaves the target
		// visible, until the wall is moved to layer 9.
		v.RaycastTest = true;
		GameObject wall = Obj("Wall", null, new Vector3(0, 0, 5));
		wall.AddComponent<BoxCollider>();
		Frames(2);
		Assert.True(v.Visible);
		wall.layer = 9;
		Frames(2);
		Assert.False(v.Visible);
	}

	[Fact]
	public void TriggerSourceReportsItsIdAndFiltersByTag() {
		Player(Vector3.zero);
		// Trigger id 4, 2 units wide, placed 10 units to the side so the player starts outside it.
		TriggerEventSource t = Trigger(new Vector3(10, 0, 0), 4);
		List<string> log = new List<string>();
		t.TriggerEnter += (source, id, c) => log.Add("in" + id);
		t.TriggerLeave += (source, id, c) => log.Add("out" + id);
		MoveTo(new Vector3(10, 0, 0));
		MoveTo(Vector3.zero);
		Assert.Equal(new[] { "in4", "out4" }, log);
		Assert.True(t.Triggered);
		// A Player tag on the trigger filters events: an untagged player's enter and leave are not
		// logged, but a tagged player's enter is.
		t.tag = "Player";
		MoveTo(new Vector3(10, 0, 0));
		MoveTo(Vector3.zero);
		player.gameObject.tag = "Player";
		MoveTo(new Vector3(10, 0, 0));
		Assert.Equal(new[] { "in4", "out4", "in4" }, log);
	}

	[Fact]
	public void MusicFadesAndSoundsEndWithTheirClip() {
		Services();
		AudioClip song = new AudioClip("song", 60), beep = new AudioClip("beep", 1);
		Transform follow = Obj("Follow", null, new Vector3(1, 2, 3)).transform;
		// Registering the song with a transform makes its source sit at that transform's position.
		MusicComposer.AddClip(song, follow);
		MusicSource m = Music(song);
		// After the beep, the song plays with a 2 s fade-in: it is about halfway (0.42 to 0.45)
		// after 1 s and settled at 0.87 after 2.1 s.
		MusicComposer.Play(beep);
		MusicComposer.Play(song, 2);
		Engine.Run(1);
		Assert.True(m.audio.isPlaying && m.transform.position == follow.position);
		Assert.InRange(m.audio.volume, 0.42f, 0.45f);
		Engine.Run(1.1f);
		Assert.Equal(0.87f, m.audio.volume, 3);
		// During StopAll's 1 s fade, re-adding the song starts a new source while the old one
		// still sounds at 0.5 s. By 1.1 s the old one is destroyed, which Unity's null comparison
		// reports.
		MusicComposer.StopAll(1);
		MusicComposer.AddClip(song, null);
		Engine.Run(0.5f);
		Assert.True(m != null && m.audio.volume > 0 && Music(song) != m);
		Engine.Run(0.6f);
		Assert.True(m == null);

		// One sound plays at a fixed point and one follows the moved transform; both are destroyed
		// once the 1 s beep has played.
		GameObject sound = PlaySound.Play(beep, new Vector3(5, 0, 0));
		GameObject following = PlaySound.Play(beep, Vector3.zero, follow);
		follow.position = Vector3.one;
		Engine.Run(0.5f);
		Assert.True(sound.transform.position == new Vector3(5, 0, 0) && sound.audio.isPlaying && following.transform.position == Vector3.one);
		Engine.Run(0.6f);
		Assert.True(sound == null && following == null);

		GameObject wind = Obj("Wind");
		wind.AddComponent<AudioSource>();
		// Volume must be partway to TargetVolume after 1 s and reach 0.2 by 6 s.
		wind.AddComponent<SoundFade>().TargetVolume = 0.2f;
		Engine.Run(1);
		Assert.InRange(wind.audio.volume, 0.3f, 0.8f);
		Engine.Run(5);
		Assert.Equal(0.2f, wind.audio.volume, 2);
	}

	[Fact]
	public void CameraEffectsReachTheirTargetsInTime() {
		Player(Vector3.zero);
		// An extra camera and rig under the player check that the background colour reaches every
		// camera, not only the head.
		Camera second = Obj("Second", player.transform).AddComponent<Camera>();
		OVRCameraController rig = Obj("Rig", player.transform).AddComponent<OVRCameraController>();
		CameraEffects.SetBgColor(1, Color.red);
		CameraEffects.SetAmbientColor(1, Color.green);
		CameraEffects.SetFog(1, 10, 20);
		CameraEffects.SetBloom(1, 3);
		CameraEffects.SetOverlay(1, 0.5f);
		// Halfway through the 1 s effects, ambient green is at 0.5 and bloom is at 1.5 of its 3.
		Engine.Run(0.5f);
		Assert.Equal(0.5f, RenderSettings.ambientLight.g, 1);
		Assert.Equal(1.5f, head.GetComponent<Bloom>().bloomIntensity, 1);
		// After 1.02 s every target is exact, and SetFog without a colour leaves fogColor at
		// (0,0,0,0).
		Engine.Run(0.52f);
		Assert.True(head.backgroundColor == Color.red && second.backgroundColor == Color.red && rig.BackgroundColor == Color.red);
		Assert.True(RenderSettings.ambientLight == Color.green && RenderSettings.fogStartDistance == 10 && RenderSettings.fogEndDistance == 20);
		Assert.True(RenderSettings.fogColor == new Color(0, 0, 0, 0) && head.GetComponent<Bloom>().bloomIntensity == 3);
		Assert.Equal(0.5f, head.GetComponent<ScreenOverlay>().intensity);
		CameraEffects.SetFog(0, 5, 6, Color.blue);
		CameraEffects.SetBgColor(0, Color.blue);
		CameraEffects.SetOverlay(false);
		Frames(1);
		Assert.True(RenderSettings.fogColor == Color.blue && RenderSettings.fogEndDistance == 6 && rig.BackgroundColor == Color.blue);
		Assert.False(head.GetComponent<ScreenOverlay>().enabled);
	}

	[Fact]
	public void InvisibleMatSwapsEverySubmeshAndRenderQueueInstances() {
		GlobalData data = Services();
		Material a = new Material(), b = new Material(), c = new Material();
		GameObject go = Off("Thing");
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterials = new[] { a, b };
		InvisibleMat inv = go.AddComponent<InvisibleMat>();
		go.SetActive(true);
		MeshRenderer child = Obj("Part", go.transform).AddComponent<MeshRenderer>();
		child.sharedMaterial = c;
		inv.Invisible = true;
		Material[] hidden = r.sharedMaterials;
		Assert.Equal(new[] { data.InvisibleMaterial, data.InvisibleMaterial, data.InvisibleMaterial }, new[] { hidden[0], hidden[1], child.sharedMaterial });
		// Setting the same value again must keep the very same array, so nothing is swapped twice.
		inv.Invisible = true;
		Assert.Same(hidden, r.sharedMaterials);
		Obj("Late", go.transform).AddComponent<MeshRenderer>().sharedMaterial = c;
		// Turning visible again restores each original material, per submesh and per renderer.
		inv.Invisible = false;
		Assert.Equal(new[] { a, b, c }, new[] { r.sharedMaterials[0], r.sharedMaterials[1], child.sharedMaterial });

		GameObject queued = Off("Queued");
		queued.AddComponent<MeshRenderer>().sharedMaterials = new[] { a, b };
		queued.AddComponent<SetRenderQueue>();
		queued.SetActive(true);
		Material[] own = queued.renderer.sharedMaterials;
		// SetRenderQueue gives the renderer its own material copies, the first at 3000 and the
		// second at 2000, leaving the shared a at 2000.
		Assert.True(own[0].renderQueue == 3000 && own[1].renderQueue == 2000 && a.renderQueue == 2000 && own[0] != a);
	}

	[Fact]
	public void RopeSampleKeysLoadScenesAndGUIDrawsTheHeaderFirst() {
		for (int k = 0; k < 4; k++) {
			Engine.Reset();
			GameObject go = Obj("Logic");
			go.AddComponent<LogicGlobal>();
			go.AddComponent<LogicLamp>();
			go.AddComponent<LogicSimpleRopes>();
			Frames(1);
			// One frame records 8 labels: the Press 1-4 header at 0 and again at 4, ahead of the
			// Lamp and Simple texts.
			Assert.Equal(8, GUILayout.labels.Count);
			Assert.True(GUILayout.labels[0].StartsWith("Press 1-4") && GUILayout.labels[4] == GUILayout.labels[0]);
			Assert.True(GUILayout.labels[1].StartsWith("Lamp") && GUILayout.labels[5].StartsWith("Simple"));
			Input.PressKey(KeyCode.Alpha1 + k);
			Frames(1);
			Assert.Equal(k, Application.loadedLevel);
		}
	}

	[Fact]
	public void BallBounceSquashesBelowGroundAndMeshResetRestarts() {
		GameObject ball = Obj("Ball");
		MegaStretch stretch = ball.AddComponent<MegaStretch>();
		MegaModifyObject mod = ball.AddComponent<MegaModifyObject>();
		BallBounce b = ball.AddComponent<BallBounce>();
		Engine.Run(0.2f);
		// After 0.2 s the ball is falling below 0.9, its transform follows py, and it has no
		// stretch yet.
		Assert.True(b.py < 0.9f && b.vel < 0 && ball.transform.position.y == b.py && stretch.amount == 0);
		while (b.py > -0.5f)
			Frames(1);
		// Once py is below -0.5, the ball is pinned at y 0 and stretch.amount takes py, with the
		// modifier on.
		Assert.Equal(b.py, stretch.amount);
		Assert.True(mod.enabled && ball.transform.position.y == 0);
		while (b.py < 0)
			Frames(1);
		// Back above ground the stretch resets to 0, and the modifier turns off one frame later.
		Assert.True(stretch.amount == 0 && mod.enabled);
		Frames(1);
		Assert.False(mod.enabled);

		GameObject go = Off("Reset");
		MeshFilter filter = go.AddComponent<MeshFilter>();
		MegaModifyObject restarted = go.AddComponent<MegaModifyObject>();
		MegaModifyResetMesh reset = go.AddComponent<MegaModifyResetMesh>();
		reset.setMesh = new Mesh();
		go.SetActive(true);
		Assert.True(filter.mesh == reset.setMesh && restarted.mesh == reset.setMesh);
	}

	[Fact]
	public void OculusHelpersCopyMatricesDrawQuadsAndSetTransforms() {
		OVR.ovrMatrix4f source = new OVR.ovrMatrix4f { m = new float[4, 4] };
		// Fills 1 to 16 row by row; the converted matrix must keep every entry in the same row and
		// column.
		for (int i = 0; i < 16; i++)
			source.m[i / 4, i % 4] = i + 1;
		Matrix4x4 m = source.ToMatrix4x4();
		for (int i = 0; i < 16; i++)
			Assert.Equal(i + 1, m[i / 4, i % 4]);

		OVRUtils utils = new OVRUtils();
		RenderTexture to = new RenderTexture();
		utils.Blit(new RenderTexture(), to, new Material(2), false);
		utils.DrawQuad(true);
		// Blit and DrawQuad together record three quads into the target, four vertices each; quad
		// 0 starts at texture coordinate (0,0) and quad 2 at (0,1).
		Assert.Equal(3, GL.drawn.Count);
		Assert.True(GL.drawn.TrueForAll(q => q.mode == GL.QUADS && q.target == to && q.vertices.Count == 4));
		Assert.Equal(new Vector2(0, 0), GL.drawn[0].texCoords[0]);
		Assert.Equal(new Vector2(0, 1), GL.drawn[2].texCoords[0]);

		GameObject g = Obj("G", null, new Vector3(1, 2, 3));
		g.transform.localScale = Vector3.one * 2;
		OVRUtils.SetLocalTransformIdentity(ref g);
		Assert.True(g.transform.localPosition == Vector3.zero && g.transform.localScale == Vector3.one && g.transform.localEulerAngles == Vector3.zero);
		Transform x = Obj("X", null, new Vector3(4, 5, 6)).transform;
		x.rotation = Quaternion.Euler(0, 90, 0);
		x.localScale = Vector3.one * 3;
		// g takes x's world position, its scale and its 90 degree yaw as local values.
		OVRUtils.SetLocalTransform(ref g, ref x);
		Assert.True(g.transform.localPosition == x.position && g.transform.localScale == x.localScale);
		Assert.Equal(90, g.transform.localEulerAngles.y, 3);
	}

	[Fact]
	public void VolumeEffectFieldFlagsTakeNameTypeAndBlending() {
		AmplifyColor.VolumeEffectFieldFlags fromInfo = new AmplifyColor.VolumeEffectFieldFlags(typeof(Light).GetField("intensity"));
		// Built from a FieldInfo, the flags take the field name and full type name and leave
		// blendFlag false; built from a Color field record, blendFlag is true.
		Assert.Equal(("intensity", "System.Single", false), (fromInfo.fieldName, fromInfo.fieldType, fromInfo.blendFlag));
		AmplifyColor.VolumeEffectFieldFlags fromField = new AmplifyColor.VolumeEffectFieldFlags(new AmplifyColor.VolumeEffectField { fieldName = "color", fieldType = "UnityEngine.Color" });
		Assert.Equal(("color", "UnityEngine.Color", true), (fromField.fieldName, fromField.fieldType, fromField.blendFlag));
	}
}
