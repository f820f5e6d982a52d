// Stand-in for the UnityEngine API: Time, and Engine, the host's frame loop (not part of the real engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	/// <summary>
	/// Only deltaTime and timeScale exist in this stub, while Unity's Time also offers time,
	/// unscaledDeltaTime, fixedDeltaTime and more.
	/// </summary>
	public static class Time {
		/// <summary>Scaled length of the current Engine.Step.</summary>
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	/// <summary>Stand-in only: runs frames of the scene for tests and hosts.</summary>
	public static class Engine {
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Object> _pending = new List<Object>();
		static readonly List<Coroutine> _routines = new List<Coroutine>();
		static readonly Dictionary<(Collider, Collider), bool> _pairs = new Dictionary<(Collider, Collider), bool>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static int _frame;

		/// <summary>
		/// One frame: Time, then (1) Awake for behaviours not yet awoken on active objects, (2) Start, (3) trigger and
		/// collision messages, (4) Update, (5) coroutines, (6) pending Destroy calls with OnDestroy.
		/// </summary>
		public static void Step(float deltaTime) {
			_frame++;
			Time.deltaTime = deltaTime * Time.timeScale;
			// Awake waits for the next Step here, whereas in Unity AddComponent on an active
			// object calls Awake before it returns.
			foreach (MonoBehaviour b in Behaviours())
				if (!b.awoken && Object.Alive(b) && b.gameObject.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken && !b.started && Runs(b)) { b.started = true; Send(b, "Start"); }
			Contacts();
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && Runs(b)) Send(b, "Update");
			foreach (Coroutine c in _routines.ToArray()) {
				if (c.done) continue;
				if (!Object.Alive(c.owner) || !c.owner.gameObject.activeInHierarchy) { Stop(c); continue; }
				if (c.frame == _frame) continue;
				if (c.wait > 0f && (c.wait -= Time.deltaTime) > 1e-5f) continue;
				Resume(c);
			}
			DestroyPending();
		}

		/// <summary>Destroys everything at once without messages, and resets pending work, coroutines, contacts and Time.</summary>
		public static void Clear() {
			foreach (GameObject g in scene) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			foreach (Object o in _pending) o.destroyed = true;
			scene.Clear(); _pending.Clear(); _routines.Clear(); _pairs.Clear();
			Time.timeScale = 1f; Time.deltaTime = 0f;
		}

		static List<MonoBehaviour> Behaviours() => scene.SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();
		static bool Runs(MonoBehaviour b) => Object.Alive(b) && b.enabled && b.gameObject.activeInHierarchy && !Pending(b);
		static bool Pending(Component c) {
			if (_pending.Contains(c)) return true;
			for (Transform t = c.gameObject.transform; t != null; t = t.parent) if (_pending.Contains(t.gameObject)) return true;
			return false;
		}

		internal static void RequestDestroy(Object o) {
			// A Transform is silently ignored here, while Unity refuses to destroy a Transform and
			// logs an error.
			if (Object.Alive(o) && !(o is Transform) && !_pending.Contains(o)) _pending.Add(o);
		}

		static void DestroyPending() {
			while (_pending.Count > 0) {
				Object o = _pending[0];
				_pending.RemoveAt(0);
				if (!Object.Alive(o)) continue;
				if (o is GameObject g) {
					List<GameObject> all = new List<GameObject>();
					Gather(g, all);
					foreach (GameObject x in all) foreach (Component c in x.comps.ToArray()) if (c is MonoBehaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
					foreach (GameObject x in all) { x.destroyed = true; foreach (Component c in x.comps) c.destroyed = true; scene.Remove(x); }
					g.transform.parent = null;
				} else if (o is Component c) {
					if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
					c.destroyed = true;
					c.gameObject.comps.Remove(c);
				} else o.destroyed = true;
			}
		}
		static void Gather(GameObject g, List<GameObject> all) {
			all.Add(g);
			foreach (Transform t in g.transform.children) Gather(t.gameObject, all);
		}

		internal static void Resume(Coroutine c) {
			c.wait = 0f;
			bool more;
			try { more = c.routine.MoveNext(); } catch { Stop(c); throw; }
			if (!more) { Stop(c); return; }
			c.frame = _frame;
			if (c.routine.Current is WaitForSeconds w) c.wait = w.seconds;
			if (!_routines.Contains(c)) _routines.Add(c);
		}
		internal static void Stop(Coroutine c) { c.done = true; _routines.Remove(c); }

		/// <summary>
		/// Overlaps of enabled colliders on active objects: spheres as spheres, everything else as its bounds. Objects waiting
		/// to be destroyed start no new contacts but keep their old ones until they are gone.
		/// </summary>
		static void Contacts() {
			List<Collider> cols = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<Collider>()
				.Where(c => !c.destroyed && c.enabled).ToList();
			HashSet<Collider> pending = cols.Where(Pending).ToHashSet();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			// Pairs are found here without any Rigidbody and send no Stay messages. In Unity,
			// trigger and collision messages need a Rigidbody on at least one side, and
			// OnTriggerStay and OnCollisionStay are sent on every physics step.
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					Collider a = cols[i], b = cols[j];
					if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
					if (a.id > b.id) (a, b) = (b, a);
					if (_pairs.ContainsKey((a, b))) { now.Add((a, b)); continue; }
					if (pending.Contains(a) || pending.Contains(b)) continue;
					now.Add((a, b));
					bool trigger = _pairs[(a, b)] = a.isTrigger || b.isTrigger;
					if (trigger) { SendAll(a, "OnTriggerEnter", b); SendAll(b, "OnTriggerEnter", a); }
					else { SendAll(a, "OnCollisionEnter", new Collision { collider = b }); SendAll(b, "OnCollisionEnter", new Collision { collider = a }); }
				}
			foreach (var p in _pairs.Keys.Where(k => !now.Contains(k)).ToList()) {
				bool trigger = _pairs[p];
				_pairs.Remove(p);
				// Ended collision pairs send nothing here, while Unity sends OnCollisionExit when
				// contact ends.
				if (!trigger) continue;
				if (Object.Alive(p.Item1.gameObject)) SendAll(p.Item1, "OnTriggerExit", p.Item2);
				if (Object.Alive(p.Item2.gameObject)) SendAll(p.Item2, "OnTriggerExit", p.Item1);
			}
		}
		static bool Overlap(Collider a, Collider b) {
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null) { float r = sa.worldRadius + sb.worldRadius; return (sa.worldCenter - sb.worldCenter).sqrMagnitude <= r * r; }
			if (sa != null) return b.bounds.SqrDistance(sa.worldCenter) <= sa.worldRadius * sa.worldRadius;
			if (sb != null) return a.bounds.SqrDistance(sb.worldCenter) <= sb.worldRadius * sb.worldRadius;
			return a.bounds.Intersects(b.bounds);
		}
		/// <summary>Sends to every live MonoBehaviour on the collider's GameObject.</summary>
		static void SendAll(Collider self, string message, object arg) {
			foreach (Component c in self.gameObject.comps.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) Send(b, message, arg);
		}

		/// <summary>Calls the most-derived method of that name (any access), taking the argument or no parameters.</summary>
		static void Send(MonoBehaviour b, string message, object arg = null) {
			Type type = b.GetType();
			if (!_methods.TryGetValue((type, message), out MethodInfo m)) _methods[(type, message)] = m = Find(type, message, arg is Collision ? typeof(Collision) : arg is Collider ? typeof(Collider) : null);
			if (m == null) return;
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
		static MethodInfo Find(Type type, string name, Type arg) {
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = (arg == null ? null : t.GetMethod(name, f, null, new[] { arg }, null)) ?? t.GetMethod(name, f, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}
	}
}
