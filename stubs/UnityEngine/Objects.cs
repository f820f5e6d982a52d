// Stand-in for the UnityEngine API: Object, GameObject, Component and Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Base of every engine object. A destroyed object compares equal to null and converts to false.</summary>
	public class Object {
		static int _nextId;
		internal readonly int id = ++_nextId;
		internal bool destroyed;
		internal string _name = "";

		public string name {
			get => this is Component c && c.gameObject is GameObject g ? g._name : _name;
			set { if (this is Component c && c.gameObject is GameObject g) g._name = value; else _name = value; }
		}

		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null)) return !Alive(b);
			if (ReferenceEquals(b, null)) return !Alive(a);
			return false;
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o == null ? !Alive(this) : o is Object x && this == x;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().Name + ")";

		/// <summary>Takes effect at the end of the current Engine.Step (or of the next one when called between steps).</summary>
		public static void Destroy(Object obj) => Engine.RequestDestroy(obj);

		/// <summary>First live component of the type (or GameObject) on an active GameObject, or null.</summary>
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject g in Engine.scene) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) return g;
				foreach (Component c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		bool _active = true;
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			_name = name;
			transform = new Transform { gameObject = this };
			comps.Add(transform);
			Engine.scene.Add(this);
		}

		/// <summary>Awake runs at the next Engine.Step, so fields can be set first.</summary>
		public T AddComponent<T>() where T : Component {
			if (typeof(T) == typeof(Transform)) return (T)(Component)transform;
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			comps.Add(c);
			return c;
		}
		public T GetComponent<T>() {
			foreach (Component c in comps) if (!c.destroyed && c is T t) return t;
			return default;
		}
		public T GetComponentInChildren<T>() {
			T[] a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : default;
		}
		/// <summary>This object first, then children depth-first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> list) {
			if (g.destroyed || (!inactive && !g.activeInHierarchy)) return;
			foreach (Component c in g.comps) if (!c.destroyed && c is T t) list.Add(t);
			foreach (Transform ch in g.transform.children.ToArray()) Collect(ch.gameObject, inactive, list);
		}

		public void SetActive(bool value) { _active = value; }
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject?.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		/// <summary>The Collider attached to this GameObject, or null.</summary>
		public Collider collider => GetComponent<Collider>();
		/// <summary>The Rigidbody attached to this GameObject, or null.</summary>
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		/// <summary>This object first, then each parent; only active GameObjects are searched.</summary>
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
	}

	/// <summary>
	/// Position, rotation and scale, relative to the parent. World values compose the parents' (world position =
	/// parent.TransformPoint(localPosition), so a parent with x scale -1 mirrors its children). Setting parent keeps the
	/// world position and rotation, as the engine does.
	/// </summary>
	public sealed class Transform : Component {
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent {
			get => _parent;
			set {
				for (Transform t = value; t != null; t = t._parent) if (t == this) return;
				Vector3 p = position;
				Quaternion r = rotation;
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position {
			get => _parent == null ? localPosition : _parent.ToWorld(localPosition);
			set => localPosition = _parent == null ? value : _parent.ToLocal(value);
		}
		public Quaternion rotation {
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		internal Vector3 ToWorld(Vector3 local) {
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, local);
			return _parent == null ? p : _parent.ToWorld(p);
		}
		internal Vector3 ToLocal(Vector3 world) {
			Vector3 p = Quaternion.Inverse(localRotation) * ((_parent == null ? world : _parent.ToLocal(world)) - localPosition), s = localScale;
			return new Vector3(s.x == 0f ? 0f : p.x / s.x, s.y == 0f ? 0f : p.y / s.y, s.z == 0f ? 0f : p.z / s.z);
		}
	}
}
