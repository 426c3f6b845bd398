// Stand-in for the Unity engine: 2D physics with boxes only (gravity, landing on static boxes,
// trigger and collision messages), written from what this game's scripts call. It is not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;
		public bool isKinematic;

		/// <summary>Mass 1: a force adds force x dt to the velocity, an impulse adds the force.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
		}

		/// <summary>Moved by gravity and forces: not kinematic and not held by a hinge.</summary>
		internal bool IsBody { get { return !isKinematic && !GetComponent<HingeJoint2D>(); } }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);

		internal void Bounds(out Vector2 min, out Vector2 max) {
			Vector3 centre = transform.position, scale = transform.lossyScale;
			var half = new Vector2(size.x * Math.Abs(scale.x) / 2, size.y * Math.Abs(scale.y) / 2);
			min = new Vector2(centre.x - half.x, centre.y - half.y);
			max = new Vector2(centre.x + half.x, centre.y + half.y);
		}
	}

	public class Collision2D {
		public Collider2D collider;
		public Transform transform { get { return collider.transform; } }
	}

	/// <summary>Holds its body in place until destroyed.</summary>
	public class HingeJoint2D : Behaviour {
		/// <summary>The load on the hinge: what bodies landing on its object pushed this step.</summary>
		public Vector2 reactionForce;
		public Vector2 GetReactionForce(float timeStep) { return reactionForce; }
	}

	public static class Physics2D {
		static Dictionary<(BoxCollider2D, BoxCollider2D), bool> contacts = new Dictionary<(BoxCollider2D, BoxCollider2D), bool>();

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) {
			foreach (BoxCollider2D box in Boxes()) {
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				box.Bounds(out Vector2 min, out Vector2 max);
				float dx = Math.Max(Math.Max(min.x - point.x, 0), point.x - max.x);
				float dy = Math.Max(Math.Max(min.y - point.y, 0), point.y - max.y);
				if (dx * dx + dy * dy < radius * radius) return box;
			}
			return null;
		}

		static List<BoxCollider2D> Boxes() {
			return new List<BoxCollider2D>(Object.FindObjectsOfType<BoxCollider2D>()).FindAll(box => box.enabled);
		}

		static bool Overlap(BoxCollider2D a, BoxCollider2D b) {
			a.Bounds(out Vector2 aMin, out Vector2 aMax);
			b.Bounds(out Vector2 bMin, out Vector2 bMax);
			return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y;
		}

		internal static void Forget() { contacts.Clear(); }

		/// <summary>One step: move the bodies, land them, then send the contact messages.</summary>
		internal static void Step(float dt) {
			List<BoxCollider2D> boxes = Boxes();
			foreach (HingeJoint2D hinge in Object.FindObjectsOfType<HingeJoint2D>()) hinge.reactionForce = Vector2.zero;
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) {
				if (!body.IsBody) continue;
				body.velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * body.gravityScale * dt);
				body.transform.position += (Vector3)(body.velocity * dt);
				if (body.velocity.y < 0) Land(body, boxes, dt);
			}

			var now = new Dictionary<(BoxCollider2D, BoxCollider2D), bool>();
			bool[] hasBody = boxes.ConvertAll(box => (bool)box.rigidbody2D).ToArray();
			for (int i = 0; i < boxes.Count; i++) {
				for (int j = i + 1; j < boxes.Count; j++) {
					BoxCollider2D a = boxes[i], b = boxes[j];
					if ((!hasBody[i] && !hasBody[j]) || a.gameObject == b.gameObject) continue;
					if (a.transform.IsAncestorOf(b.transform) || b.transform.IsAncestorOf(a.transform) || !Overlap(a, b)) continue;
					now[(a, b)] = a.isTrigger || b.isTrigger;
				}
			}
			foreach (var pair in now) {
				BoxCollider2D a = pair.Key.Item1, b = pair.Key.Item2;
				bool isNew = !contacts.ContainsKey(pair.Key);
				if (pair.Value) {
					if (isNew) { a.gameObject.SendMessage("OnTriggerEnter2D", b); b.gameObject.SendMessage("OnTriggerEnter2D", a); }
					a.gameObject.SendMessage("OnTriggerStay2D", b);
					b.gameObject.SendMessage("OnTriggerStay2D", a);
				} else if (isNew) {
					a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
					b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
				}
			}
			foreach (var pair in contacts) {
				if (!pair.Value || now.ContainsKey(pair.Key)) continue;
				BoxCollider2D a = pair.Key.Item1, b = pair.Key.Item2;
				a.gameObject.SendMessage("OnTriggerExit2D", b);
				b.gameObject.SendMessage("OnTriggerExit2D", a);
			}
			contacts = now;
		}

		/// <summary>
		/// A body moving down onto a solid box of something that is not a falling body (no
		/// Rigidbody2D, or one that is held, kinematic or weightless) is set on top of it, after
		/// it has moved this step.
		/// </summary>
		static void Land(Rigidbody2D body, List<BoxCollider2D> boxes, float dt) {
			foreach (BoxCollider2D own in body.GetComponents<BoxCollider2D>()) {
				if (own.isTrigger || !own.enabled) continue;
				own.Bounds(out Vector2 min, out Vector2 max);
				float before = min.y - body.velocity.y * dt, top = float.NegativeInfinity;
				BoxCollider2D under = null;
				foreach (BoxCollider2D box in boxes) {
					if (box.isTrigger || box.gameObject == body.gameObject || body.transform.IsAncestorOf(box.transform)) continue;
					Rigidbody2D other = box.rigidbody2D;
					if (other && other.IsBody && other.gravityScale != 0) continue;
					box.Bounds(out Vector2 bMin, out Vector2 bMax);
					if (min.x >= bMax.x || bMin.x >= max.x || bMax.y <= top) continue;
					if ((min.y < bMax.y && bMin.y < max.y) || (before >= bMax.y && min.y < bMax.y)) { top = bMax.y; under = box; }
				}
				if (under == null) continue;
				HingeJoint2D hinge = under.GetComponent<HingeJoint2D>();
				if (hinge) hinge.reactionForce += new Vector2(0, -body.velocity.y / dt);
				body.transform.position += new Vector3(0, top - min.y, 0);
				// Friction (0.4, as by default in Unity) slows what stands on a box and nothing drives.
				float speed = Math.Max(0, Math.Abs(body.velocity.x) - 0.4f * 9.81f * Math.Abs(body.gravityScale) * dt);
				body.velocity = new Vector2(Math.Sign(body.velocity.x) * speed, 0);
				return;
			}
		}
	}
}
