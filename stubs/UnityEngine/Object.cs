// A plain stand-in for the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public class TextAreaAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	/// <summary>
	/// A destroyed object compares equal to null and converts to false, as in Unity.
	/// </summary>
	public class Object {
		string m_Name;
		internal bool m_Destroyed;

		public virtual string name {
			get { return m_Name; }
			set { m_Name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool isNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool aNull = isNull(a);
			bool bNull = isNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !isNull(o); }

		public static void Destroy(Object obj, float t = 0) { Engine.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.m_DontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

		/// <summary>Active components of type T, in creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.s_Objects.ToArray()) {
				if (go && go.activeInHierarchy) {
					found.AddRange(go.GetComponents<T>());
				}
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components) {
			this.name = name;
			m_Transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			m_Transform.gameObject = this;
			m_Components.Add(m_Transform);
			Engine.s_Objects.Add(this);
			foreach (Type type in components) {
				if (type != typeof(RectTransform)) {
					AddComponent(type);
				}
			}
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy {
			get { return m_ActiveSelf && !m_Destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Outside scene building, Awake and OnEnable run before this returns.</summary>
		public void SetActive(bool value) {
			m_ActiveSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			attach(component);
			Engine.Refresh(this);
			return component;
		}

		internal void attach(Component component) {
			component.gameObject = this;
			m_Components.Add(component);
			if (component is MonoBehaviour) {
				Engine.s_Behaviours.Add((MonoBehaviour)component);
			}
			if (component is Animation) {
				Engine.s_Animations.Add((Animation)component);
			}
		}

		public T GetComponent<T>() {
			foreach (Component c in m_Components) {
				if (c is T && !c.m_Destroyed) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in m_Components.ToArray()) {
				if (c is T && !c.m_Destroyed) {
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		/// <summary>Depth first over this object and its children; only active objects count.</summary>
		public T GetComponentInChildren<T>() {
			if (!activeInHierarchy) {
				return default(T);
			}
			T own = GetComponent<T>();
			if (own != null) {
				return own;
			}
			for (int i = 0; i < transform.childCount; i++) {
				T found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		/// <summary>The first active object with that name.</summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.s_Objects) {
				// Names are compared whole, so a name containing '/' is not walked as a path here,
				// unlike Unity's GameObject.Find, which treats it as one.
				if (go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
	}

	/// <summary>
	/// World position is the parent's position plus localPosition; rotation and scale don't move children.
	/// </summary>
	public class Transform : Component {
		Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition;
		Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
			set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform parent, bool worldPositionStays = true) {
			Vector3 world = position;
			if (m_Parent != null) {
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if (parent != null) {
				parent.m_Children.Add(this);
			}
			if (worldPositionStays) {
				position = world;
			}
			Engine.Refresh(gameObject);
		}

		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }

		/// <summary>A child by name, or by a path such as "a/b"; an empty path is this transform.</summary>
		public Transform Find(string path) {
			Transform current = this;
			foreach (string part in (path ?? string.Empty).Split('/', System.StringSplitOptions.RemoveEmptyEntries)) {
				current = current.m_Children.Find(x => x.name == part);
				if (current == null) {
					return null;
				}
			}
			return current;
		}

		public void Translate(float x, float y, float z) {
			m_LocalPosition += new Vector3(x, y, z);
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public class Behaviour : Component {
		internal bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_OnEnableCalled;
		internal bool m_Started;

		public bool enabled {
			get { return m_Enabled; }
			set {
				m_Enabled = value;
				Engine.Refresh(gameObject);
			}
		}

		internal bool isActiveAndEnabled { get { return !m_Destroyed && m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			// This stub starts and steps the coroutine whatever the object's active state, while
			// Unity refuses to start a coroutine on an inactive game object.
			Coroutine coroutine = new Coroutine(this, routine);
			Engine.s_Coroutines.Add(coroutine);
			coroutine.step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null) {
				routine.m_Done = true;
			}
		}
	}
}
