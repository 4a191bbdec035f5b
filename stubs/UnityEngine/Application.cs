// Stand-in for the Unity engine's Application, Input and Debug. Input.PressKey and Input.SetAxis
// are not in Unity: they are how a host or a test gives input.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Application {
		static string pendingName;
		static int pendingIndex = -1;
		public static string loadedLevelName { get; private set; }
		public static int loadedLevel { get; private set; }

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) {
			pendingName = name;
		}

		public static void LoadLevel(int index) {
			pendingIndex = index;
		}

		internal static void LoadPending() {
			if (pendingName == null && pendingIndex < 0)
				return;
			Engine.DestroyAll();
			loadedLevelName = pendingName;
			loadedLevel = pendingIndex;
			pendingName = null;
			pendingIndex = -1;
		}

		internal static void Reset() {
			pendingName = null;
			pendingIndex = -1;
			loadedLevelName = null;
			loadedLevel = 0;
		}
	}

	public enum KeyCode {
		Space,
		Alpha1,
		Alpha2,
		Alpha3,
		Alpha4,
		Keypad1,
		Keypad2,
		Keypad3,
		Keypad4,
		Keypad5,
		JoystickButton0,
		JoystickButton1,
		JoystickButton2,
		JoystickButton3,
		JoystickButton5,
		JoystickButton7
	}

	public static class Input {
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		// Not in Unity: the key is down during the next step.
		public static void PressKey(KeyCode key) {
			pressed.Add(key);
		}

		// Not in Unity: the axis keeps this value until set again.
		public static void SetAxis(string axisName, float value) {
			axes[axisName] = value;
		}

		public static bool GetKeyDown(KeyCode key) {
			return down.Contains(key);
		}

		public static float GetAxis(string axisName) {
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}

		internal static void NextFrame() {
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void Reset() {
			pressed.Clear();
			down.Clear();
			axes.Clear();
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}
}
