// Stand-in for the engine's built-in components and assets: box colliders and rays, the nav agent,
// renderers and cameras, lights, animation, audio and the GUI textures. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Texture : Object {
	}

	public sealed class Texture2D : Texture {
	}

	public sealed class Font : Object {
	}

	public sealed class Material : Object {
		public Color color = Color.white;
		public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	/// An axis-aligned box of size around the transform's position plus center.
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// Min and Max ignore rotation and scale, so every box stays axis-aligned; Unity's
		/// BoxCollider turns and scales with its transform.
		/// </summary>
		internal Vector3 Min { get { return transform.position + center - size / 2; } }
		internal Vector3 Max { get { return transform.position + center + size / 2; } }

		internal bool Overlaps(Collider other) {
			Vector3 a = Min, b = Max, c = other.Min, d = other.Max;
			return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
		}
	}

	public sealed class CharacterController : Collider {
		/// <summary>
		/// Moves straight by speed times deltaTime and always returns true; Unity's SimpleMove also
		/// applies gravity, stops at colliders and returns whether the controller is grounded.
		/// </summary>
		public bool SimpleMove(Vector3 speed) {
			transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
			return true;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public static class LayerMask {
		/// <summary>
		/// Only "Ground" has a layer here and any other name gives 0, where Unity gives -1 for a
		/// name with no layer.
		/// </summary>
		public static int NameToLayer(string name) { return name == "Ground" ? 8 : 0; }
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = -1) {
			hit = new RaycastHit();
			direction = direction.normalized;
			var best = maxDistance;
			// Trigger colliders are always skipped; Unity's raycasts hit triggers by default
			// unless the global query setting says otherwise.
			foreach(var c in Host.Live().Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
				.SelectMany(go => go.components).OfType<Collider>().Where(c => c.enabled && !c.isTrigger)) {
				if(Slab(origin, direction, c.Min, c.Max, out var distance, out var normal) && distance <= best) {
					best = distance;
					hit = new RaycastHit { point = origin + direction * distance, normal = normal, distance = distance, collider = c };
				}
			}
			return hit.collider != null;
		}

		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance, out Vector3 normal) {
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			normal = Vector3.zero;
			float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for(var i = 0; i < 3; i++) {
				if(Math.Abs(dir[i]) < 1e-9f) {
					if(origin[i] < lo[i] || origin[i] > hi[i]) { distance = 0; return false; }
					continue;
				}
				float t1 = (lo[i] - origin[i]) / dir[i], t2 = (hi[i] - origin[i]) / dir[i];
				if(Math.Min(t1, t2) > near) {
					near = Math.Min(t1, t2);
					var n = new float[3];
					n[i] = dir[i] > 0 ? -1 : 1;
					normal = new Vector3(n[0], n[1], n[2]);
				}
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0;
		}
	}

	public sealed class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool pathPending { get { return false; } }
		public bool hasPath { get; private set; }
		public Vector3 velocity { get; private set; }
		Vector3 target;

		public Vector3 destination {
			get { return target; }
			set { target = value; hasPath = remainingDistance > stoppingDistance; }
		}

		public float remainingDistance { get { return Flat(target - transform.position).magnitude; } }

		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

		internal void Move() {
			velocity = Vector3.zero;
			if(!enabled || !hasPath) return;
			var left = Flat(target - transform.position);
			var step = speed * Time.deltaTime;
			// Walks straight across the ground plane at full speed; Unity's agent follows a
			// NavMesh path and accelerates.
			var move = left.magnitude <= step ? left : left.normalized * step;
			transform.position += move;
			velocity = Time.deltaTime > 0 ? move / Time.deltaTime : Vector3.zero;
			hasPath = remainingDistance > Math.Max(stoppingDistance, 1e-3f);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material shared;
		public Material material { get { return shared ?? (shared = new Material()); } }

		public bool isVisible {
			get {
				var cam = Camera.main;
				if(!enabled || !gameObject.activeInHierarchy || cam == null) return false;
				var to = transform.position - cam.transform.position;
				return to.magnitude <= cam.far && Vector3.Angle(cam.transform.forward, to) < cam.fieldOfView / 2;
			}
		}
	}

	public sealed class SkinnedMeshRenderer : Renderer {
	}

	public sealed class Camera : Behaviour {
		public float fieldOfView = 60;
		public float far = 1000;

		public static Camera main {
			get {
				return Host.Live().Where(go => go.activeInHierarchy && go.tag == "MainCamera")
					.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}
	}

	public sealed class Light : Behaviour {
		public float intensity = 1;
	}

	public sealed class AnimationState {
		public float speed = 1;
	}

	public sealed class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationState this[string name] {
			get { return states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState(); }
		}

		public bool Play(string name) { playing = name; return true; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public sealed class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		public int playCount;
		public void Play() { isPlaying = true; playCount++; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class GUITexture : Behaviour {
		public Color color = Color.gray;
		public Rect pixelInset;
	}

	public sealed class GUILayer : Behaviour {
		/// The first enabled GUI texture whose inset (screen pixels, origin bottom-left) holds the point.
		public GUITexture HitTest(Vector3 point) {
			return Host.Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<GUITexture>()
				.FirstOrDefault(g => g.enabled && g.pixelInset.Contains(point));
		}
	}
}
