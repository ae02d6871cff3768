// Stand-in for the engine's player loop: scenes, prefabs, messages, the frame and its input.
// Host is the one entry the Player and the tests use to drive the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Host {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
		static HashSet<string> labelsBefore = new HashSet<string>();
		internal static bool building, buildingAsset;
		internal static string pendingScene;
		internal static int frame;

		public const float Step = 1f / 60;
		public static string scene { get; private set; }
		public static readonly List<string> log = new List<string>();
		public static event Action<string> Logged, SceneLoaded, LabelShown;

		// Input for the next frame: keys and the left button stay held until released.
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool mouseHeld;
		public static Vector3 mousePosition;
		public static Vector2 mouseDelta;
		public static Touch[] touches = new Touch[0];
		public static string inputString = "";

		public static void Scene(string name, Action build) { scenes[name] = build; sceneOrder.Add(name); }
		public static void Prefab(string name, Func<GameObject> build) { prefabBuilders[name] = build; }

		/// Clears the world, the clock, the input and the registrations, for a fresh run.
		public static void Reset() {
			foreach(var go in objects) {
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear(); routines.Clear(); pendingDestroy.Clear(); toAwake.Clear();
			scenes.Clear(); sceneOrder.Clear(); prefabBuilders.Clear(); prefabs.Clear();
			overlaps.Clear(); labelsBefore.Clear(); log.Clear(); keys.Clear();
			Logged = SceneLoaded = LabelShown = null;
			pendingScene = scene = null;
			frame = 0;
			mouseHeld = false; mouseDelta = new Vector2(); touches = new Touch[0]; inputString = "";
			Time.Reset();
			Input.Reset();
			Application.isMobilePlatform = false;
			AudioListener.pause = false;
			Cursor.visible = true;
			Screen.lockCursor = false;
			TouchScreenKeyboard.current = null;
			UM_InAppPurchaseManager.Reset();
			Facebook.Unity.FB.Reset();
			RecordingService.Reset();
			GoogleMobileAd.interstitialsShown = 0;
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(go => !go.destroyed); }

		public static GameObject LoadPrefab(string name) {
			if(!prefabs.TryGetValue(name, out var prefab) && prefabBuilders.TryGetValue(name, out var build)) {
				buildingAsset = true;
				try { prefabs[name] = prefab = build(); } finally { buildingAsset = false; }
			}
			return prefab;
		}

		/// Loads a scene now: unloads every root not kept, builds the scene, then wakes it.
		public static void Load(string name) {
			if(!scenes.TryGetValue(name, out var build)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded");
				return;
			}
			foreach(var go in Live().Where(go => go.transform.parent == null && !go.kept).ToList()) DestroyNow(go);
			scene = name;
			building = true;
			try { build(); } finally { building = false; }
			SceneLoaded?.Invoke(name);
			foreach(var go in Live().ToList()) AwakeTree(go);
			foreach(var b in Behaviours(false)) Call(b, "OnLevelWasLoaded", sceneOrder.IndexOf(name));
		}

		internal static void AwakeTree(GameObject go) {
			if(!go.activeInHierarchy) return;
			foreach(var c in go.components.ToList()) Awake(c);
			foreach(var child in go.transform.children.ToList()) AwakeTree(child.gameObject);
		}

		internal static void Awake(Component c) {
			if(c is MonoBehaviour b && !b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
		}

		/// Runs one frame of 1/60 s with the input set above.
		public static void Update() {
			// One frame here has no physics step and calls OnGUI once; Unity may run FixedUpdate
			// several times or not at all in a frame and calls OnGUI once per GUI event.
			frame++;
			Time.Advance();
			Input.NextFrame();
			foreach(var b in Behaviours(true).Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			foreach(var b in Behaviours(true).Where(b => b.started)) Call(b, "Update");
			foreach(var agent in Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<NavMeshAgent>().ToList())
				agent.Move();
			foreach(var r in routines.ToList()) {
				if(!r.done && (!r.owner || !r.owner.gameObject.activeInHierarchy)) r.done = true;
				if(!r.done && r.Ready()) r.Advance();
			}
			routines.RemoveAll(r => r.done);
			foreach(var b in Behaviours(true)) Call(b, "LateUpdate");
			// Trigger messages come after LateUpdate here; Unity sends OnTriggerEnter and
			// OnTriggerExit from its physics step, before Update.
			Triggers();
			GUI.labels.Clear();
			GUI.drawn.Clear();
			foreach(var b in Behaviours(true)) Call(b, "OnGUI");
			foreach(var text in GUI.labels.Where(t => !labelsBefore.Contains(t))) LabelShown?.Invoke(text);
			labelsBefore = new HashSet<string>(GUI.labels);
			foreach(var o in pendingDestroy.ToList()) DestroyNow(o);
			pendingDestroy.Clear();
			if(pendingScene != null) {
				var name = pendingScene;
				pendingScene = null;
				Load(name);
			}
			mouseDelta = new Vector2();
			inputString = "";
		}

		static List<MonoBehaviour> Behaviours(bool enabledOnly) {
			return Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>()
				.Where(b => b.awoken && (b.enabled || !enabledOnly)).ToList();
		}

		static void DestroyNow(Object o) {
			if(o.destroyed) return;
			if(o is GameObject go) {
				foreach(var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach(var c in go.components) c.destroyed = true;
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
			} else if(o is Component c) c.gameObject.components.Remove(c);
			o.destroyed = true;
		}

		static void Triggers() {
			var colliders = Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<Collider>().Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			// Only CharacterController colliders set off triggers here; in Unity a collider with a
			// Rigidbody does too.
			foreach(var user in colliders.OfType<CharacterController>())
				foreach(var trigger in colliders.Where(c => c.isTrigger && c != user && c.Overlaps(user)))
					now.Add((trigger, user));
			foreach(var pair in now.Where(p => !overlaps.Contains(p))) Notify(pair, "OnTriggerEnter");
			foreach(var pair in overlaps.Where(p => !now.Contains(p) && p.Item1 && p.Item2)) Notify(pair, "OnTriggerExit");
			overlaps = now;
		}

		static void Notify((Collider trigger, Collider user) pair, string message) {
			foreach(var b in pair.trigger.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(b, message, pair.user);
			foreach(var b in pair.user.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(b, message, pair.trigger);
		}

		static MethodInfo Find(Type type, string name, int arguments) {
			if(methods.TryGetValue((type, name, arguments), out var found)) return found;
			for(var t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
			return methods[(type, name, arguments)] = found;
		}

		/// Calls a message on one behaviour; an IEnumerator result runs as a coroutine. Returns whether it had one.
		internal static bool Call(MonoBehaviour b, string name, params object[] arguments) {
			var m = Find(b.GetType(), name, arguments.Length);
			if(m == null || b.destroyed) return m != null;
			try {
				if(m.Invoke(b, arguments) is IEnumerator routine) b.StartCoroutine(routine);
			} catch(TargetInvocationException e) {
				Error(e.InnerException);
			}
			return true;
		}

		internal static void Send(GameObject go, string name, bool hasValue, object value) {
			var received = false;
			foreach(var b in go.components.OfType<MonoBehaviour>().ToList())
				received |= hasValue && Call(b, name, value) || Call(b, name);
			if(!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Error(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n').FirstOrDefault()); }

		internal static void Write(string line) {
			log.Add(line);
			Logged?.Invoke(line);
		}
	}

	/// Instantiate's copy: the tree with its components, references inside it pointed at the copies.
	internal static class Copier {
		internal static GameObject Copy(GameObject original) {
			var map = new Dictionary<object, object>();
			var copy = CopyTree(original, null, map);
			foreach(var pair in map.ToList())
				if(pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			Host.AwakeTree(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map) {
			var wasAsset = Host.buildingAsset;
			Host.buildingAsset = false;
			var go = new GameObject(original.name + (parent == null ? "(Clone)" : ""));
			Host.buildingAsset = wasAsset;
			go.tag = original.tag;
			go.layer = original.layer;
			go.SetActive(original.activeSelf);
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			foreach(var c in original.components.Where(c => !(c is Transform))) {
				var clone = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.gameObject = go;
				go.components.Add(clone);
				map[c] = clone;
			}
			foreach(var child in original.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		/// <summary>
		/// Copies every instance field, private and readonly ones included, unless it is marked
		/// NonSerialized or holds a delegate; Unity's Instantiate carries over only serialized
		/// fields (public or SerializeField) and leaves other fields as the new instance's
		/// constructor set them.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			for(var t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach(var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if((f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(to, Value(f.GetValue(from), map));
		}

		static object Value(object value, Dictionary<object, object> map) {
			switch(value) {
				case null: return null;
				case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for(var i = 0; i < a.Length; i++) array.SetValue(Value(a.GetValue(i), map), i);
					return array;
				case IList list when value.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach(var item in list) copy.Add(Value(item, map));
					return copy;
			}
			var type = value.GetType();
			// A value whose class is not marked Serializable is shared with the original; Unity
			// does not serialize such fields, so its copy would not hold that object.
			if(type.IsValueType || (type.Attributes & TypeAttributes.Serializable) == 0) return value;
			var clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
