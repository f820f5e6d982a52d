using UnityEngine;

/// <summary>
/// A turtle's shell: chopped down, it is dead and the turtle comes out.
/// </summary>
public class ChoppableTurtleBack : InteractableDestructable {
	public bool targeted;
	public bool dead;

	protected override void Update() {
		base.Update();
		if (!dead && !enableInteraction) {
			dead = true;
			GetComponentInParent<EnemyTurtle>().ShellBroken();
		}
	}
}
