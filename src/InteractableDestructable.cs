using UnityEngine;

/// <summary>
/// Choppable object: the chop lowers hp, and at 0 hp it stops taking interaction.
/// </summary>
public class InteractableDestructable : Interactable {
	public int maxHealth = 1;
	public int hp;

	protected virtual void Start() {
		hp = maxHealth;
	}

	protected virtual void Update() {
		if (enableInteraction && hp <= 0) {
			enableInteraction = false;
		}
	}
}
