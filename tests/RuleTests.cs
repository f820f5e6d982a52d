/*
 * Xunit tests of creature rules, each building a fresh level with Level.Build, spawning creatures,
 * advancing simulated time with Level.Run and checking health, actions, animator flags, trigger
 * radii and published messages. Most tests run one short step first, so spawned objects are set up
 * before the test acts on them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: hurt and death, freezing, sight, attacks and messages.
public class RuleTests {
	/// <summary>
	/// Spawns a basic enemy with attack and damage triggers of radius 2; the first test counts its
	/// health down from the 10 passed here.
	/// </summary>
	static Enemy Enemy(Vector3 position) {
		Enemy enemy = Level.Enemy<Enemy>(position, 10f);
		enemy.attackTrigger = Level.Trigger<PlayerTrigger>(enemy, 2f);
		enemy.damageTrigger = Level.Trigger<PlayerTrigger>(enemy, 2f);
		return enemy;
	}

	[Fact]
	public void HurtIsRefusedInsideTheAegisTimeAndTheHitEndsWithIt() {
		Level.Build();
		Enemy enemy = Enemy(new Vector3(20f, 0f, 0f));
		Renderer body = enemy.gameObject.AddComponent<Renderer>();
		enemy.hitAnimThreshold = 2f;
		Level.Run(0.1f);

		// The knock-back force of 2 on x is what moves the enemy from 20 to the 22 checked below;
		// the second hurt falls inside the aegis time, so health drops only once, from 10 to 9.
		Assert.True(enemy.Hurt(1f, DamageSource.Sword, new KnockBack { force = new Vector3(2f, 0f, 0f) }));
		Assert.False(enemy.Hurt(1f, DamageSource.Sword));
		Assert.Equal(9f, enemy.health);
		Assert.Equal(22f, enemy.transform.position.x, 3);
		// Below the threshold no hit reaction plays.
		Assert.Equal(CreatureAction.None, enemy.currentAction);

		// By 1.1 s later the aegis time has passed, and damage 3 exceeds the threshold of 2, so
		// the Hit reaction plays.
		Level.Run(1.1f);
		Assert.True(enemy.Hurt(3f, DamageSource.Sword));
		Assert.Equal(CreatureAction.Hit, enemy.currentAction);
		// The damage tint lasts under 0.2 s, after which green returns to 1.
		Assert.Equal(EpicColors.DamageRed.g, body.material.color.g);
		Level.Run(0.2f);
		Assert.Equal(1f, body.material.color.g);
		Level.Run(1f);
		Assert.Equal(CreatureAction.None, enemy.currentAction);
	}

	[Fact]
	public void DeathCompletesOnceAfterTheDeathTime() {
		Level.Build();
		int killed = 0;
		// No health is passed here, so the 30 damage relies on the dragon's own starting health to
		// kill it.
		EnemyRedDragon dragon = Level.Enemy<EnemyRedDragon>(new Vector3(30f, 1.25f, 0f));
		Level.Run(0.1f);
		Messenger.instance.Subscribe("dragon", message => killed++);

		Assert.True(dragon.Hurt(30f, DamageSource.Sword));
		// Die reports false because the fatal hurt already started dying.
		Assert.False(dragon.Die());
		Level.Run(0.5f);
		Assert.Equal(CreatureAction.Dying, dragon.currentAction);
		Level.Run(2f);
		Assert.Equal(CreatureAction.Dead, dragon.currentAction);
		// The "dragon" subscription, made after the first step, hears exactly one message even
		// across later steps.
		Assert.Equal(1, killed);
		Assert.False(dragon.Hurt(1f, DamageSource.Sword));
	}

	[Fact]
	public void ThawRestoresTheActionFromBeforeTheFreeze() {
		Level.Build();
		Enemy enemy = Enemy(new Vector3(20f, 0f, 0f));
		enemy.thawTime = 1f;
		enemy.iceCubeOffset = new Vector3(0f, 2f, 0f);
		Level.Run(0.1f);
		enemy.currentAction = CreatureAction.Guarding;

		enemy.OnIced();
		Assert.Equal(CreatureAction.Frozen, enemy.currentAction);
		Assert.False(enemy.animator.enabled);
		// The ice cube is the last child added; its place is the enemy's position plus the offset,
		// (20,0,0)+(0,2,0).
		Transform cube = enemy.transform.GetChild(enemy.transform.childCount - 1);
		Assert.Equal(new Vector3(20f, 2f, 0f), cube.position);
		Level.Run(0.5f);
		Assert.Equal(CreatureAction.Frozen, enemy.currentAction);
		Level.Run(0.6f);
		Assert.Equal(CreatureAction.Guarding, enemy.currentAction);
		Assert.True(enemy.animator.enabled);
		// A destroyed Unity object converts to false, so this checks the cube was removed on thaw.
		Assert.False(cube);

		// A dying creature can't be frozen.
		enemy.Die();
		enemy.OnIced();
		Assert.Equal(CreatureAction.Dying, enemy.currentAction);
	}

	[Fact]
	public void SightWidensWhenThePlayerIsSightedAndIsRestoredWhenLost() {
		Player player = Level.Build();
		Enemy enemy = Enemy(new Vector3(8f, 0f, 0f));
		enemy.sightTrigger = Level.Trigger<PlayerTrigger>(enemy, 5f);
		enemy.sightedMod = 2f;
		SphereCollider sight = enemy.sightTrigger.GetComponent<SphereCollider>();
		Level.Run(0.1f);
		Assert.False(enemy.animator.GetBool("PlayerSighted"));

		// At x = 4 the player is 4 from the enemy, inside the sight radius of 5, which then
		// doubles by sightedMod to 10.
		player.transform.position = new Vector3(4f, 0f, 0f);
		Level.Run(0.1f);
		Assert.Equal(10f, sight.radius);
		Assert.True(enemy.animator.GetBool("PlayerSighted"));
		Assert.Equal(MusicQueue.Combat, MusicController.instance.currentMusic);

		// Blocked sight counts as lost.
		enemy.sightBlocked = true;
		Level.Run(0.1f);
		Assert.Equal(5f, sight.radius);
		Assert.False(enemy.animator.GetBool("PlayerSighted"));
		enemy.sightBlocked = false;
		Level.Run(0.1f);
		Assert.Equal(10f, sight.radius);
	}

	[Fact]
	public void AnAttackHitsOnceAtItsDamageTimeThenWaitsForTheCooldown() {
		Player player = Level.Build();
		// At 1.5 from the origin, the enemy starts inside its attack trigger of radius 2.
		Enemy enemy = Enemy(new Vector3(1.5f, 0f, 0f));
		enemy.sightTrigger = Level.Trigger<PlayerTrigger>(enemy, 5f);
		enemy.damage = 5f;
		enemy.attackCooldown = 2f;
		Level.Run(0.4f);
		Assert.True(enemy.animator.GetBool("Attacking"));
		Assert.Equal(100f, player.health);
		Level.Run(0.2f);
		Assert.Equal(95f, player.health);
		// The attack ends at 1 s, then the 2 s cooldown from the hit runs out at 2.5 s.
		Level.Run(1.7f);
		Assert.Equal(95f, player.health);
		Assert.False(enemy.animator.GetBool("Attacking"));
		Level.Run(0.8f);
		Assert.Equal(90f, player.health);
	}

	[Fact]
	public void MessengerDeliversToEveryHandlerWhileOneUnsubscribesOrPublishes() {
		Level.Build();
		Level.Run(0.1f);
		List<string> heard = new List<string>();
		System.Action<Message> first = null;
		// first is declared before assignment so the lambda can unsubscribe itself.
		first = message => {
			heard.Add("first " + message.message);
			Messenger.instance.Unsubscribe("goblink", first);
			Messenger.instance.Publish("goblink", new Message(this, "again"));
		};
		Messenger.instance.Subscribe("goblink", first);
		Messenger.instance.Subscribe("goblink", message => heard.Add("second " + message.message));

		Messenger.instance.Publish("goblink", new Message(this, "wake"));
		// The nested publish reaches only the second handler at once, and the outer delivery still
		// goes on to the second handler after first unsubscribed.
		Assert.Equal(new[] { "first wake", "second again", "second wake" }, heard);
	}

	[Fact]
	public void LiquidsReadTheirChildrenAndCallOnWaterInWater() {
		Level.Build();
		Liquids liquids = Object.FindObjectOfType<Liquids>();
		// The 4-wide pond at x = 10 spans 8 to 12, so the goblink at 11 is in water and the one at
		// 20 is not.
		Level.Add<BoxCollider>("Pond", new Vector3(10f, 0f, 0f), liquids).size = new Vector3(4f, 1f, 4f);
		Level.Add<BoxCollider>("Ice", new Vector3(-10f, 0f, 0f), liquids).tag = "Ice";
		EnemyGoblink[] goblinks = { Level.Enemy<EnemyGoblink>(new Vector3(11f, 0f, 0f)), Level.Enemy<EnemyGoblink>(new Vector3(20f, 0f, 0f)) };
		foreach (EnemyGoblink goblink in goblinks) {
			goblink.checkLiquids = true;
			goblink.attidude = CreatureAttitude.Frightened;
			goblink.GetComponent<Animator>().SetBool("Retreat", true);
		}
		Level.Run(0.1f);

		Assert.True(liquids.IsIce(new Vector3(-10.6f, 0f, 0f), 0.3f));
		// Ice is kept apart from water, so the ice box does not count as water.
		Assert.False(liquids.IsWater(new Vector3(-10f, 0f, 0f), 0.3f));
		// Only the frightened goblink in the water stops retreating.
		Assert.False(goblinks[0].animator.GetBool("Retreat"));
		Assert.True(goblinks[1].animator.GetBool("Retreat"));
	}
}
