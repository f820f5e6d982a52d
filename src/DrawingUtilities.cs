/*
 * Squared distance between two points, which needs no square root.
 */
using UnityEngine;

public static class DrawingUtilities {
	public static float DistanceSquared(Vector3 a, Vector3 b) {
		return (a - b).sqrMagnitude;
	}
}
