// A plain stand-in for the Unity engine: 2D box colliders, overlap queries and trigger contacts.
using System.Collections.Generic;

namespace UnityEngine {

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;

		internal virtual Vector2 halfSize { get { return Vector2.zero; } }
		internal Vector2 center { get { return (Vector2)transform.position + offset; } }
		internal bool live { get { return m_Enabled && !m_Destroyed && gameObject.activeInHierarchy; } }

		public bool OverlapPoint(Vector2 point) {
			Vector2 d = point - center;
			return Mathf.Abs(d.x) <= halfSize.x && Mathf.Abs(d.y) <= halfSize.y;
		}

		internal bool overlapsBox(Vector2 boxCenter, Vector2 boxHalfSize) {
			Vector2 d = boxCenter - center;
			return Mathf.Abs(d.x) < halfSize.x + boxHalfSize.x && Mathf.Abs(d.y) < halfSize.y + boxHalfSize.y;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);

		internal override Vector2 halfSize { get { return size / 2; } }
	}

	public static class Physics2D {
		public static bool queriesHitTriggers = true;

		static List<Collider2D> colliders(bool forQuery) {
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) {
				if (c.live && (!forQuery || queriesHitTriggers || !c.isTrigger)) {
					found.Add(c);
				}
			}
			return found;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) {
			return colliders(true).FindAll(c => {
				Vector2 nearest = new Vector2(
					Mathf.Clamp(point.x, c.center.x - c.halfSize.x, c.center.x + c.halfSize.x),
					Mathf.Clamp(point.y, c.center.y - c.halfSize.y, c.center.y + c.halfSize.y));
				return Vector2.Distance(nearest, point) <= radius;
			}).ToArray();
		}

		public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle) {
			// The angle is ignored here, so the box is always axis aligned, whereas Unity's
			// OverlapBox rotates it by that angle.
			return colliders(true).Find(c => c.overlapsBox(point, size / 2));
		}

		/// <summary>OnTriggerEnter2D goes to both objects once, when two colliders begin to overlap and one
		/// of them is a trigger.</summary>
		internal static void updateContacts(HashSet<(Collider2D, Collider2D)> contacts) {
			List<Collider2D> all = colliders(false);
			List<(Collider2D, Collider2D)> now = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider2D a = all[i];
					Collider2D b = all[j];
					// No Rigidbody2D is needed for a contact here, whereas Unity sends trigger
					// messages only when one of the pair has one.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.overlapsBox(b.center, b.halfSize)) {
						now.Add((a, b));
					}
				}
			}
			foreach ((Collider2D a, Collider2D b) in now) {
				if (!contacts.Contains((a, b))) {
					foreach (MonoBehaviour m in a.gameObject.GetComponents<MonoBehaviour>()) {
						Engine.SendMessage(m, "OnTriggerEnter2D", b);
					}
					foreach (MonoBehaviour m in b.gameObject.GetComponents<MonoBehaviour>()) {
						Engine.SendMessage(m, "OnTriggerEnter2D", a);
					}
				}
			}
			contacts.Clear();
			contacts.UnionWith(now);
		}
	}
}
