// Stand-in for the Unity engine's physics: every enabled Collider is an axis-aligned box (the
// transform's position ± lossyScale / 2). Triggers, CharacterController.Move and Raycast test those
// boxes; Rigidbody keeps its values and nothing is integrated.
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		internal Vector3 min { get { return transform.position - transform.lossyScale / 2; } }
		internal Vector3 max { get { return transform.position + transform.lossyScale / 2; } }

		internal bool Overlaps(Collider other) {
			for (int i = 0; i < 3; i++)
				if (min[i] >= other.max[i] || max[i] <= other.min[i])
					return false;
			return true;
		}
	}

	public class BoxCollider : Collider {
	}

	public class SphereCollider : Collider {
	}

	public class TerrainCollider : Collider {
	}

	public class CharacterController : Collider {
		public bool isGrounded { get; private set; }

		// Moves axis by axis and stops at non-trigger boxes. First, as Unity's controller pushes
		// itself out, it steps onto the top of a box it already overlaps when that top is within
		// stepOffset (0.3) of its feet, keeping a hair's gap so that the box no longer holds it.
		public void Move(Vector3 motion) {
			isGrounded = false;
			foreach (Collider c in Physics.Live())
				if (c.gameObject != gameObject && !c.isTrigger && Overlaps(c) && c.max.y - min.y <= 0.3f)
					transform.position += Vector3.up * (c.max.y - min.y + 1e-4f);
			for (int axis = 0; axis < 3; axis++) {
				Vector3 step = Vector3.zero;
				step[axis] = motion[axis];
				if (step[axis] == 0)
					continue;
				transform.position += step;
				foreach (Collider c in Physics.Live()) {
					if (c.gameObject != gameObject && !c.isTrigger && Overlaps(c)) {
						transform.position -= step;
						isGrounded |= axis == 1 && motion.y < 0;
						break;
					}
				}
			}
		}
	}

	public enum ForceMode {
		Force,
		Acceleration
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 velocity;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			velocity += force * Time.fixedDeltaTime;
		}

		public void WakeUp() {
		}
	}

	public class Joint : Component {
		public Rigidbody connectedBody;
	}

	public class FixedJoint : Joint {
	}

	public class HingeJoint : Joint {
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics {
		internal static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static List<Collider> Live() {
			List<Collider> live = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled)
							live.Add(c);
			return live;
		}

		static bool HasBody(GameObject go) {
			return go.rigidbody != null || go.GetComponent<CharacterController>() != null;
		}

		// OnTriggerEnter / OnTriggerExit to both GameObjects where a trigger box and another box start
		// or stop overlapping.
		internal static void Simulate() {
			List<Collider> live = Live();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++) {
					Collider a = live[i], b = live[j];
					if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && (HasBody(a.gameObject) || HasBody(b.gameObject)) && a.Overlaps(b))
						now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			foreach (KeyValuePair<Collider, Collider> pair in now)
				if (!touching.Contains(pair))
					Send(pair, "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> pair in touching)
				if (!now.Contains(pair))
					Send(pair, "OnTriggerExit");
			touching = now;
		}

		static void Send(KeyValuePair<Collider, Collider> pair, string message) {
			Engine.Send(pair.Key.gameObject, message, pair.Value);
			Engine.Send(pair.Value.gameObject, message, pair.Key);
		}

		// Tests the boxes of colliders on the mask's layers, skipping boxes that hold the origin.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			direction = direction.normalized;
			foreach (Collider c in Live()) {
				if ((layerMask & 1 << c.gameObject.layer) == 0)
					continue;
				Vector3 min = c.min, max = c.max;
				if (InBox(origin, min, max))
					continue;
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++) {
					if (direction[i] == 0) {
						if (origin[i] < min[i] || origin[i] > max[i])
							near = far + 1;
						continue;
					}
					float t0 = (min[i] - origin[i]) / direction[i], t1 = (max[i] - origin[i]) / direction[i];
					near = Mathf.Max(near, Mathf.Min(t0, t1));
					far = Mathf.Min(far, Mathf.Max(t0, t1));
				}
				if (near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = near, point = origin + direction * near };
			}
			return hitInfo.collider != null;
		}

		static bool InBox(Vector3 p, Vector3 min, Vector3 max) {
			return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
		}
	}
}
