using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A drawn wire: its lines, their bounds, and whether an enemy has crossed it.
/// </summary>
public class WireDrawing : MonoBehaviour {
	public WireState wireState;
	public List<Line> lines = new List<Line>();
	public Bounds bounds;
}
