using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One stroke of a drawing, as its points.
/// </summary>
public class Line {
	public List<Vector3> abstractPoints = new List<Vector3>();
}
