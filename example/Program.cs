/*
 * Builds a small test level in code and runs it for ten simulated seconds. It creates the service
 * objects first, then a player, a rat enemy with sight, attack and damage trigger spheres, and a
 * fire column with a flame attack trigger. The loop moves the player by hand for 480 frames and
 * calls Engine.Step with 1/60 s on each of 600 frames. Once per simulated second it prints the
 * player's position and health and both enemies' actions.
 */
using UnityEngine;

// Plays the host: builds a small level in code, walks the player across it and steps frames.
public static class Program {
	public static void Main() {
		// A fixed seed makes any Random draws, such as camera shake offsets, repeat from run to
		// run.
		Random.InitState(1);
		new GameObject("Messenger").AddComponent<Messenger>();
		new GameObject("Music").AddComponent<MusicController>();
		new GameObject("Camera").AddComponent<MainCamera>();
		new GameObject("FX").AddComponent<FXManager>();

		GameObject hero = new GameObject("Player");
		hero.tag = "Player";
		hero.transform.position = new Vector3(-20f, 0f, 0f);
		// PlayerTrigger compares the entering collider with Player.instance.collider, so the
		// player needs one.
		hero.AddComponent<SphereCollider>();
		Player player = hero.AddComponent<Player>();
		player.maxHealth = 100f;
		// With aegisTime 0, Creature.Hurt leaves no grace period after a hit.
		player.aegisTime = 0f;

		GameObject ratObject = new GameObject("Rat");
		ratObject.transform.position = new Vector3(-5f, 0f, 0f);
		ratObject.AddComponent<Animator>();
		ratObject.AddComponent<SphereCollider>();
		EnemyRat rat = ratObject.AddComponent<EnemyRat>();
		rat.maxHealth = 3f;
		rat.sightTrigger = AddTrigger<PlayerTrigger>(ratObject, 8f);
		rat.attackTrigger = AddTrigger<PlayerTrigger>(ratObject, 2f);
		rat.damageTrigger = AddTrigger<PlayerTrigger>(ratObject, 2f);
		rat.lungeTrigger = new GameObject("Lunge");
		rat.lungeTrigger.SetActive(false);

		GameObject columnObject = new GameObject("FireColumn");
		columnObject.transform.position = new Vector3(10f, 0f, 0f);
		new GameObject("Sprite").AddComponent<Animator>().transform.parent = columnObject.transform;
		columnObject.AddComponent<InteractableDestructable>();
		EnemyFireColumn column = columnObject.AddComponent<EnemyFireColumn>();
		column.maxHealth = 2f;
		column.attackTrigger = AddTrigger<FlamerockAttackTrigger>(columnObject, 1.5f);
		column.flames = new GameObject("Flames");

		// Input walks the player from x = -20 to x = 20 in eight seconds, then it stands still.
		for (int frame = 1; frame <= 600; frame++) {
			if (frame <= 480) {
				hero.transform.position += new Vector3(40f / 480f, 0f, 0f);
			}
			Engine.Step(1f / 60f);
			// Every 60th frame is one simulated second, so lines print for t=1 to t=10.
			if (frame % 60 == 0) {
				System.Console.WriteLine("t=" + frame / 60 + "s player " + hero.transform.position + " health " + player.health.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + " | rat " + rat.currentAction + " at " + ratObject.transform.position + " | fire column " + column.currentAction);
			}
		}
	}

	static T AddTrigger<T>(GameObject owner, float radius) where T : Component {
		GameObject trigger = new GameObject(typeof(T).Name);
		trigger.transform.parent = owner.transform;
		trigger.transform.localPosition = Vector3.zero;
		SphereCollider sphere = trigger.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = radius;
		return trigger.AddComponent<T>();
	}
}
