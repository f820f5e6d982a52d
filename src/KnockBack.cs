using UnityEngine;

/// <summary>
/// A push given with a hit.
/// </summary>
public class KnockBack {
	public Vector3 force;
}
