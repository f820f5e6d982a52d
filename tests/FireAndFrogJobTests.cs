/*
 * Puts four fire-and-frog enemies through their behaviours, each on a fresh scene from
 * Level.Build. Each test builds the enemy and the child parts its script reads, steps frames with
 * Level.Run or Level.RunUntil, and then checks action state, position, animator flags, player
 * health and save data. Part makes a renderer child at its owner's position. Column combines one
 * with a destroyable body and an attack trigger, and the DLC test calls it twice so the reloaded
 * column is set up like the first.
 */
using UnityEngine;
using Xunit;

public class FireAndFrogJobTests {
	// A sprite part (renderer) child of the owner, at its position.
	static Renderer Part(Component owner) {
		return Level.Add<Renderer>("Part", owner.transform.position, owner);
	}

	/// <summary>
	/// Max health 2 at x 10, ten units from the player at the origin; the tests chop it by zeroing
	/// the InteractableDestructable's hp.
	/// </summary>
	static EnemyFireColumn Column() {
		EnemyFireColumn column = Level.Enemy<EnemyFireColumn>(new Vector3(10f, 0f, 0f), 2f);
		column.gameObject.AddComponent<InteractableDestructable>();
		column.attackTrigger = Level.Trigger<FlamerockAttackTrigger>(column, 1.5f);
		column.flames = Part(column).gameObject;
		return column;
	}

	[Fact]
	public void BossFrogFallsInHopsAndDiesStuckToTheFrozenPole() {
		Player player = Level.Build();
		Vector3 home = new Vector3(-40f, 0f, 0f);
		WeatherPole pole = Level.Add<WeatherPole>("Pole", new Vector3(-30f, 0f, 10f));
		pole.lickTarget = Level.Add<Transform>("LickTarget", new Vector3(-30f, 1f, 10f), pole);
		pole.frozen = true;
		EnemyBossFrog frog = Level.Enemy<EnemyBossFrog>(home);
		frog.weatherPole = pole;
		frog.tongueTip = Part(frog);
		frog.tongueAnchor = Part(frog);
		frog.tongueAnchorPos = frog.transform;
		frog.shadow = Part(frog);
		Level.Trigger<DamagePlayerTrigger>(frog, 1f);
		BossFrogController boss = Level.Add<BossFrogController>("Boss");
		boss.frogs.Add(frog);
		boss.chaseTime = 60f; // no timed leap: only icing brings it
		// After one second the frog is still Appearing and off the ground, between heights 1 and
		// 49, so it is still falling in.
		Level.Run(1f);
		Assert.Equal(CreatureAction.Appearing, frog.currentAction);
		Assert.InRange(frog.transform.position.y, 1f, 49f);
		Assert.True(Level.RunUntil(() => frog.currentAction == CreatureAction.Chasing, 5f));
		Level.Run(1f);
		// One hop of about 17.5 toward the player at the origin.
		Assert.InRange(frog.transform.position.x, -23.5f, -22.4f);
		// From home x -40, a hop of 17.5 lands near -22.5, inside the asserted range; z stays 0
		// because home and the player both have z 0.
		Assert.Equal(0f, frog.transform.position.z, 3);
		player.transform.position = new Vector3(-27f, 0f, 10f);
		frog.OnIced();
		Assert.True(Level.RunUntil(() => frog.currentAction == CreatureAction.Special3, 15f));
		Assert.True(frog.transform.position == home); // leapt home, then licked
		// The controller disabling itself marks the end; by then the frog must be dead within 0.25
		// of the lick target, the pole thawed and the frog list empty.
		Assert.True(Level.RunUntil(() => !boss.enabled, 3f));
		Assert.Equal(CreatureAction.Dead, frog.currentAction);
		Assert.True(Vector3.Distance(frog.transform.position, pole.lickTarget.position) < 0.25f);
		Assert.False(pole.frozen);
		Assert.Empty(boss.frogs);
	}

	[Fact]
	public void FireColumnBurnsUnlessFrozenAndStaysChoppedInTheDLC() {
		Player player = Level.Build();
		DLCManager dlc = Object.FindObjectOfType<DLCManager>();
		// DLC mode and the Cave room are set before the column is built.
		dlc.isDLC = true;
		dlc.currentRoom = "Cave";
		EnemyFireColumn column = Column();
		// The player at the origin is ten units from the 1.5-radius attack trigger, so health
		// stays full.
		Level.Run(0.5f);
		Assert.Equal(100f, player.health);
		player.transform.position = column.transform.position;
		Level.Run(0.5f);
		// Run(0.5f) steps 30 frames, which takes 30 off 100.
		Assert.Equal(70f, player.health, 3); // 1 each frame
		// After icing, another half second standing in the flames costs nothing.
		column.OnIced();
		Level.Run(0.5f);
		Assert.Equal(70f, player.health, 3);
		// With hp 0 the column must, within 1.5 s, be Dead, have its flames off, have its puzzleID
		// among the completed puzzles and have the DLC save flagged.
		column.GetComponent<InteractableDestructable>().hp = 0;
		Level.Run(1.5f);
		Assert.Equal(CreatureAction.Dead, column.currentAction);
		Assert.False(column.flames.activeSelf);
		Assert.Contains(column.puzzleID, SaveGameManager.instance.drawnBelowData.completedPuzzles);
		Assert.True(SaveGameManager.instance.DLCneedsToSave);
		// The room loads the same column again: it removes itself.
		EnemyFireColumn again = Column();
		// One frame is enough for the reloaded column to remove itself; == null is true for a
		// destroyed Unity object.
		Engine.Step(1f / 60f);
		Assert.True(again == null);
	}

	[Fact]
	public void FlameRockChargesAttacksCoolsDownAndIsChopped() {
		Player player = Level.Build();
		player.aegisTime = 1.5f;
		EnemyFlameRock rock = Level.Enemy<EnemyFlameRock>(new Vector3(20f, 0f, 0f), 3f);
		InteractableDestructable chop = rock.gameObject.AddComponent<InteractableDestructable>();
		rock.attackTime = 1f;
		rock.sightTrigger = Level.Trigger<PlayerTrigger>(rock, 8f);
		rock.attackTrigger = Level.Trigger<FlamerockAttackTrigger>(rock, 1.5f);
		rock.attackTrigger.Off();
		Level.Run(1f);
		// In sight; the trigger only reaches the player once aimed at it.
		player.transform.position = new Vector3(17f, 0f, 0f);
		// Health is full after 1.9 s in sight and lower 0.5 s later, so the first hit falls in
		// that window.
		Level.Run(1.9f);
		Assert.Equal(100f, player.health);
		Level.Run(0.5f);
		Assert.True(player.health < 100f);
		Level.Run(1f);
		float health = player.health;
		Level.Run(2.5f);
		Assert.Equal(health, player.health); // cooling down
		// Setting hp to 2 sets Hit within 0.1 s, and Attacking comes back within 3 s.
		chop.hp = 2;
		Level.Run(0.1f);
		Assert.True(rock.animator.GetBool("Hit"));
		Assert.True(Level.RunUntil(() => rock.animator.GetBool("Attacking"), 3f));
		// OnIced clears Attacking within the same call, before any frame runs.
		rock.OnIced();
		Assert.False(rock.animator.GetBool("Attacking"));
		chop.hp = 0;
		Level.Run(1.5f);
		Assert.Equal(CreatureAction.Dead, rock.currentAction);
	}

	[Fact]
	public void FrogWarnsLashesAtTheHeroRetractsAndIdlesOutOfArc() {
		Player player = Level.Build();
		Vector3 at = new Vector3(0f, 0f, 10f);
		EnemyFrog frog = Level.Enemy<EnemyFrog>(at);
		frog.tongue = Part(frog).gameObject.AddComponent<AnchoredLineRenderer>();
		// The tongue tip is the 0.5-radius damage trigger; the test reads its renderer being
		// enabled as the tongue being out.
		GameObject tip = frog.tongueTarget = Level.Trigger<DamagePlayerTrigger>(frog, 0.5f).gameObject;
		Renderer tipRenderer = tip.AddComponent<Renderer>();
		frog.tongueBackMesh = Part(frog).gameObject;
		frog.tongueTargetPivot = frog.tongueBackPivot = frog.tongueBackMesh.transform;
		frog.sprites = Part(frog).gameObject;
		Level.Run(1f);
		Assert.True(frog.animator.GetBool("Warning"));
		Assert.Equal(100f, player.health);
		Assert.True(Level.RunUntil(() => player.health < 100f, 1f)); // slapped
		// The tip has reached to within 2 of the player along z and within 0.1 along x.
		Assert.True(tip.transform.position.z < 2f && Mathf.Abs(tip.transform.position.x) < 0.1f);
		Level.Run(1f);
		Assert.True(tip.transform.position == at && !tipRenderer.enabled); // retracted
		// Ice mid-lash resets the tongue.
		Assert.True(Level.RunUntil(() => tipRenderer.enabled, 3f));
		Level.Run(0.2f);
		frog.OnIced();
		Assert.True(tip.transform.position == at && !tipRenderer.enabled);
		// Behind the frog is out of its arc: idle animations, no warning.
		player.transform.position = new Vector3(0f, 0f, 20f);
		Level.Run(18f);
		Assert.True(frog.animator.GetBool("IdleA"));
		Assert.False(frog.animator.GetBool("Warning"));
	}
}
