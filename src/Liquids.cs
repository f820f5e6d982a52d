/*
 * Caches the world bounds of its child colliders and sorts them into ice (tag "Ice") and water.
 * Queries then test whether a sphere around a point touches any cached box.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's water and ice: the colliders of its children, those tagged "Ice" being ice.
/// </summary>
public class Liquids : MonoBehaviour {
	public static Liquids instance;

	private List<Bounds> _water = new List<Bounds>();
	private List<Bounds> _ice = new List<Bounds>();

	void Awake() {
		instance = this;
	}

	void Start() {
		RequestBoundsUpdate();
	}

	public void RequestBoundsUpdate() {
		_water.Clear();
		_ice.Clear();
		// Bounds are value copies, so colliders that move or are added later count only after this
		// runs again.
		foreach (Collider area in GetComponentsInChildren<Collider>()) {
			if (area.tag == "Ice") {
				_ice.Add(area.bounds);
			} else {
				_water.Add(area.bounds);
			}
		}
	}

	public bool IsWater(Vector3 position, float radius) {
		return Touches(_water, position, radius);
	}

	public bool IsIce(Vector3 position, float radius) {
		return Touches(_ice, position, radius);
	}

	public void CheckCollision(Creature creature) {
		// A creature counts as in water within 0.3 units of a water box; ice is not checked here.
		if (IsWater(creature.transform.position, 0.3f)) {
			creature.OnWater();
		}
	}

	private static bool Touches(List<Bounds> areas, Vector3 position, float radius) {
		foreach (Bounds area in areas) {
			// SqrDistance is 0 inside a box; comparing squares skips a root, so radius 0.3 is
			// tested against 0.09.
			if (area.SqrDistance(position) <= radius * radius) {
				return true;
			}
		}
		return false;
	}
}
