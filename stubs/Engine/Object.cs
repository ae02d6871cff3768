// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// Plain C#: objects live in Host's lists, messages are found by name with reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && Dead(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) {
			if(obj) Host.pendingDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object obj) {
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if(go) go.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// A Component passed here throws an invalid cast in this stub; Unity also clones a
			// Component's whole GameObject and returns the matching copied Component.
			var copy = Copier.Copy((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static Object[] FindObjectsOfType(Type type) {
			var found = Host.Live().SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c)).ToArray();
			var result = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return result;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, kept;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			isAsset = Host.buildingAsset;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if(!isAsset) Host.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			activeSelf = value;
			if(value && !isAsset && !Host.building) Host.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if(!isAsset && !Host.building && activeInHierarchy) Host.Awake(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		public bool CompareTag(string value) { return tag == value; }

		public void SendMessage(string methodName) { Host.Send(this, methodName, false, null); }
		public void SendMessage(string methodName, object value) { Host.Send(this, methodName, true, value); }

		public static GameObject Find(string name) {
			// Only an exact match on the object's own name is found; Unity also reads a name
			// containing slashes as a path through the hierarchy.
			return Host.Live().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			// A tag that was never defined gives an empty array here, unlike Unity, which throws
			// an exception for an undefined tag.
			return Host.Live().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public bool CompareTag(string value) { return gameObject.CompareTag(value); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal readonly Routine routine;
		internal Coroutine(Routine routine) { this.routine = routine; }
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;

		/// <summary>
		/// The routine is registered and stepped even when the object is inactive; Unity refuses to
		/// start a coroutine on an inactive GameObject and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return new Coroutine(Routine.Start(this, routine)); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(IEnumerator routine) {
			foreach(var r in Host.routines.Where(r => r.iterator == routine)) r.done = true;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	/// A running coroutine: resumed by Host once its wait is over.
	internal sealed class Routine {
		internal MonoBehaviour owner;
		internal IEnumerator iterator;
		internal bool done;
		object wait;
		int frame;
		float resumeAt;

		internal static Routine Start(MonoBehaviour owner, IEnumerator iterator) {
			var r = new Routine { owner = owner, iterator = iterator };
			Host.routines.Add(r);
			r.Advance();
			return r;
		}

		internal bool Ready() {
			if(Host.frame <= frame) return false;
			switch(wait) {
				case WaitForSeconds _: return Time.time >= resumeAt;
				case Routine child: return child.done;
				case WWW www: return www.isDone;
				default: return true;
			}
		}

		internal void Advance() {
			try {
				if(!iterator.MoveNext()) { done = true; return; }
			} catch(Exception e) {
				done = true;
				Host.Error(e);
				return;
			}
			frame = Host.frame;
			wait = iterator.Current;
			if(wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			if(wait is IEnumerator nested) wait = Start(owner, nested);
			if(wait is Coroutine c) wait = c.routine;
		}
	}
}
