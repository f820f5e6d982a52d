using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A patrol route: the positions of its children, in order.
/// </summary>
public class PatrolPointGroup : MonoBehaviour {
	public List<Vector3> GetPatrolPoints() {
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < transform.childCount; i++) {
			points.Add(transform.GetChild(i).position);
		}
		return points;
	}
}
