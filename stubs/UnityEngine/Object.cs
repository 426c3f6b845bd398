// Stand-in for the Unity engine: objects, components and the transform hierarchy, written from
// what this game's scripts call. It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}

	public class Object {
		[NonSerialized] string objectName;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>False for null and for what has been destroyed, as in Unity.</summary>
		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>
		/// Clones the object with its children; references into the cloned hierarchy point at the
		/// clones. The clone joins the scene at the position and its behaviours get Awake at once.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			foreach (var pair in map) {
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			}
			clone.name = source.name + "(Clone)";
			// The rotation argument is ignored, unlike Unity, which gives the clone that rotation;
			// the position is in world space and is set after the fields are copied.
			clone.transform.position = position;
			foreach (var pair in map) {
				if (pair.Value is MonoBehaviour b) Engine.Awake(b);
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		/// <summary>Copies what Unity serializes: public and [SerializeField] fields, all of the engine's own.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
#pragma warning disable SYSLIB0050 // [NonSerialized] is how the scripts keep a field out of a clone
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
#pragma warning restore SYSLIB0050
					if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return map.TryGetValue(o, out Object clone) ? clone : o;
			if (value is Array a) {
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			// A List or any other serializable class comes back as the same instance, so the
			// original and the clone share it; Unity serializes these into separate copies and
			// remaps the references inside them.
			return value;
		}

		/// <summary>Every component of the type on the scene's objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component {
			var found = new List<T>();
			foreach (GameObject g in Engine.scene) if (g) found.AddRange(g.GetComponents<T>());
			return found.ToArray();
		}

		/// <summary>The object or component goes at the end of the frame.</summary>
		public static void Destroy(Object obj) {
			if (obj) Engine.destroyQueue.Add(obj);
		}
	}

	public class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>
		/// Unlike Unity, which runs Awake at once when a script is added to an active object, this
		/// only attaches the component; its Awake waits for the next Engine.Frame.
		/// </summary>
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return null;
		}

		public T[] GetComponents<T>() where T : Component {
			var found = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) found.Add(t);
			return found.ToArray();
		}

		/// <summary>Calls the named method on every enabled behaviour of the object.</summary>
		public void SendMessage(string methodName, object value) {
			// Unity also delivers the message to disabled behaviours and, by default, logs an
			// error when nothing handles it; here a disabled behaviour is skipped and an unhandled
			// message passes silently.
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour b) Engine.Call(b, methodName, value);
			}
		}

		public static GameObject Find(string name) {
			foreach (GameObject g in Engine.scene) if (g && g.name == name) return g;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject g in Engine.scene) if (g && g.tag == tag) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.scene.FindAll(g => g && g.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		[NonSerialized] public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field: setting it runs no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal List<Timer> timers = new List<Timer>();

		internal class Timer { public string method; public float due; public float rate; }

		public void Invoke(string methodName, float time) {
			timers.Add(new Timer { method = methodName, due = time, rate = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			timers.Add(new Timer { method = methodName, due = time, rate = repeatRate });
		}
	}

	/// <summary>Position and scale only: the game never rotates anything.</summary>
	public class Transform : Component, IEnumerable {
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set {
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 scale = parentTransform.lossyScale, offset = value - parentTransform.position;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
			}
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public Transform FindChild(string name) {
			return children.Find(c => c.name == name);
		}

		internal bool IsAncestorOf(Transform t) {
			for (Transform p = t.parentTransform; p != null; p = p.parentTransform) if (p == this) return true;
			return false;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
