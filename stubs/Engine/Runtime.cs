// Stand-in for the engine's runtime services: time, input, events, screen, application, logging,
// resources, the on-screen keyboard and WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void Reset() { timeScale = 1; deltaTime = time = realtimeSinceStartup = 0; }

		internal static void Advance() {
			deltaTime = Host.Step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += Host.Step;
		}
	}

	public enum KeyCode { None, Return, Escape, Space, A, D, S, W }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		static HashSet<KeyCode> before = new HashSet<KeyCode>();
		static bool mouseBefore;

		public static Vector3 mousePosition { get { return Host.mousePosition; } }
		public static int touchCount { get { return Host.touches.Length; } }
		public static string inputString { get { return Host.inputString; } }
		public static Touch GetTouch(int index) { return Host.touches[index]; }
		public static bool GetKey(KeyCode key) { return Host.keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Host.keys.Contains(key) && !before.Contains(key); }
		/// <summary>
		/// Only the left button (0) is ever reported; Unity also answers buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Host.mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return GetMouseButton(button) && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !Host.mouseHeld && mouseBefore; }

		public static float GetAxis(string axis) {
			// Any axis other than the two mouse axes gives 0 here; Unity throws an
			// ArgumentException for an axis that is not set up.
			return axis == "Mouse X" ? Host.mouseDelta.x : axis == "Mouse Y" ? Host.mouseDelta.y : 0;
		}

		static HashSet<KeyCode> now = new HashSet<KeyCode>();
		static bool mouseNow;

		internal static void Reset() { before.Clear(); now.Clear(); mouseBefore = mouseNow = false; }

		internal static void NextFrame() {
			before = now;
			now = new HashSet<KeyCode>(Host.keys);
			mouseBefore = mouseNow;
			mouseNow = Host.mouseHeld;
			var down = Host.keys.Where(k => !before.Contains(k)).ToList();
			Event.current = down.Count > 0 ? new Event { type = EventType.KeyDown, keyCode = down[0] } : new Event();
		}
	}

	public enum EventType { Repaint, KeyDown }

	public sealed class Event {
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public static Event current = new Event();

		public static Event KeyboardEvent(string key) {
			return new Event { type = EventType.KeyDown, keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), key, true) };
		}

		public override bool Equals(object o) { return o is Event e && e.type == type && e.keyCode == keyCode; }
		public override int GetHashCode() { return (int)type * 100 + (int)keyCode; }
	}

	public static class Screen {
		public static int width = 1280, height = 720;
		public static bool lockCursor;
	}

	public static class Cursor {
		public static bool visible = true;
	}

	public static class AudioListener {
		public static bool pause;
	}

	public static class Application {
		public static bool isMobilePlatform;
		public static string persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "player-save");
		public static void LoadLevel(string name) { Host.pendingScene = name; }
		/// <summary>
		/// Nothing is opened; the URL is only logged, while Unity hands it to the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Debug {
		public static void Log(object message) { Host.Write(Convert.ToString(message)); }
		public static void LogError(object message) { Host.Write("Error: " + message); }
		/// <summary>
		/// The empty body draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
	}

	public static class Resources {
		/// <summary>
		/// The type argument is ignored, so whatever the host loads is returned; Unity gives null
		/// when the asset is not of that type.
		/// </summary>
		public static Object Load(string path, Type type) { return Host.LoadPrefab(path); }
	}

	public sealed class TouchScreenKeyboard {
		internal static TouchScreenKeyboard current;
		public string text = "";
		public bool done;

		public static TouchScreenKeyboard Open(string text) { return current = new TouchScreenKeyboard { text = text }; }

		/// The host types into the open keyboard and closes it.
		public static bool Type(string text) {
			if(current == null || current.done) return false;
			current.text = text;
			current.done = true;
			return true;
		}
	}

	public sealed class WWW {
		readonly Task<string> request;

		public WWW(string url) {
			request = Get(url);
		}

		static async Task<string> Get(string url) {
			try {
				using(var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) }) {
					var response = await client.GetAsync(url);
					return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch(Exception e) {
				return e.Message;
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return isDone ? request.Result : null; } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}
}
