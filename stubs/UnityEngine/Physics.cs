// Stand-in for the UnityEngine API: colliders, Rigidbody and Collision (overlaps are found by Engine.Step).
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>World-space axis-aligned bounds.</summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		internal static Vector3 AbsScale(Transform t) { Vector3 s = t.lossyScale; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
	}

	public class SphereCollider : Collider {
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
		internal Vector3 worldCenter => transform.ToWorld(center);
		/// <summary>Radius times the largest absolute world scale.</summary>
		internal float worldRadius { get { Vector3 s = AbsScale(transform); return radius * System.Math.Max(s.x, System.Math.Max(s.y, s.z)); } }
		public override Bounds bounds { get { float r = worldRadius * 2f; return new Bounds(worldCenter, new Vector3(r, r, r)); } }
	}

	/// <summary>Bounds follow position and absolute scale; rotation is ignored.</summary>
	public class BoxCollider : Collider {
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
		public override Bounds bounds => new Bounds(transform.ToWorld(center), Vector3.Scale(size, AbsScale(transform)));
	}

	public class Rigidbody : Component {
		public bool isKinematic { get; set; }
	}

	/// <summary>Sent with OnCollisionEnter; collider is the other side.</summary>
	public class Collision {
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider?.gameObject;
	}
}
