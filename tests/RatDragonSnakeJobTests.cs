/*
 * Puts the pit rat, the pit rat boss, the rat, the red dragon and the snake through their
 * behaviours, each on a fresh scene from Level.Build. Each test steps frames and checks animator
 * state, position, health, spawned effects, messages, cutscenes and achievements. Point makes a
 * named transform, optionally under a parent.
 */
using UnityEngine;
using Xunit;

public class RatDragonSnakeJobTests {
	static Transform Point(string name, Vector3 at, Component parent = null) {
		return Level.Add<Transform>(name, at, parent);
	}

	[Fact]
	public void PitRatAppearsWithCinematicRoarsShowsSlashAndRemovesObjectOnDeath() {
		Player p = Level.Build();
		// Max health 3: the 1-point and 2-point hits below add up to a kill.
		EnemyPitRat rat = Level.Enemy<EnemyPitRat>(new Vector3(28f, 0f, 0f), 3f);
		Interactable sword = rat.gameObject.AddComponent<Interactable>();
		sword.enableInteraction = false;
		rat.aegisTime = 0f;
		rat.appearStateName = "Appear";
		rat.head = Point("Head", new Vector3(28f, 4f, 0f), rat);
		rat.destroyObjectOnDeath = Point("Pit", Vector3.zero).gameObject;
		rat.sightTrigger = Level.Trigger<PlayerTrigger>(rat, 30f);
		rat.attackTrigger = rat.damageTrigger = Level.Trigger<PlayerTrigger>(rat, 2f);
		Level.Run(0.1f);
		// Right after spawning, the appear state plays, the camera is in a cutscene, the sword
		// interaction is on and appeared is still false.
		Assert.True(rat.animator.GetCurrentAnimatorStateInfo(0).IsName("Appear"));
		Assert.True(MainCamera.instance.inCutscene && sword.enableInteraction && !rat.appeared);
		rat.animator.Play("Idle"); // the appear clip ends
		Level.Run(0.1f);
		// Once another state plays, appeared is set and the cutscene ends.
		Assert.True(rat.appeared && !MainCamera.instance.inCutscene);
		Assert.False(rat.animator.GetBool("Warning"));
		p.transform.position = new Vector3(10f, 0f, 0f);
		Level.Run(0.1f);
		// At x 10 the player is 18 from the rat, inside the 30-radius sight trigger.
		Assert.True(rat.animator.GetBool("Warning"));
		rat.Hurt(1f, DamageSource.Sword);
		Transform fx = FXManager.instance.transform.GetChild(0);
		Assert.Equal("Slash", fx.name);
		// The hit spawns Slash as the FXManager's first child, placed at the head.
		Assert.True(fx.position == rat.head.position);
		rat.Hurt(2f, DamageSource.Sword);
		Level.Run(0.1f);
		Assert.True(rat.destroyObjectOnDeath == null);
	}

	[Fact]
	public void PitRat2AppearsChasesFiresInkSlamsSpeedsUpAndEndsInCutscene() {
		Player p = Level.Build();
		EnemyPitRat2 boss = Level.Enemy<EnemyPitRat2>(new Vector3(40f, 0f, 0f), 128f);
		Renderer body = boss.gameObject.AddComponent<Renderer>();
		boss.currentAction = CreatureAction.Hiding;
		boss.aegisTime = 0f;
		boss.fistSlamDamage = 5f;
		boss.fistSlamPoint = Point("Fist", new Vector3(45f, 0f, 0f), boss);
		boss.inkRing = Level.Add<InkSpikeRing>("Ring");
		boss.inkBolt = Level.Add<InkSpikeBolt>("Bolt");
		boss.inkRing.damage = boss.inkBolt.damage = 2f;
		boss.inkRingSpawn = boss.inkBoltSpawn = boss.transform;
		boss.defeatCutscene = Level.Add<Cutscene>("Defeat");
		Level.Run(0.1f);
		boss.Appear();
		// For 8.1 s after Appear the boss stays at x 40.
		Level.Run(8.1f);
		Assert.Equal(40f, boss.transform.position.x);
		Assert.True(Level.RunUntil(() => boss.currentAction == CreatureAction.Chasing, 0.3f));
		// 2 s of chasing, then the bolt or ring hits; then the slam lands close by
		Assert.True(Level.RunUntil(() => p.health < 100f, 4f));
		// The first hit is the ink's 2 damage.
		Assert.Equal(98f, p.health);
		Assert.True(Level.RunUntil(() => p.health < 98f, 3f));
		// 98 minus the 5-point slam is 93.
		Assert.Equal(93f, p.health);
		boss.Hurt(40f, DamageSource.Sword);
		Level.Run(0.2f);
		// 40 damage leaves 88 of 128, after which the boss must have speed 13.2 and a body green
		// of 0.9.
		Assert.Equal(13.2f, boss.speed, 3);
		Assert.Equal(0.9f, body.material.color.g);
		// 100 more exceeds what is left; the defeat cutscene and the achievement follow within the
		// same call.
		boss.Hurt(100f, DamageSource.Sword);
		Assert.Same(boss.defeatCutscene, CutsceneController.instance.currentCutscene);
		Assert.Contains(GameAchievement.BeatFirstBoss, AchievementService.instance.earned);
	}

	[Fact]
	public void RatLungesOnceWandersHomeTakesFourfoldInkDamageAndPublishesKill() {
		Player p = Level.Build();
		EnemyRat rat = Level.Enemy<EnemyRat>(new Vector3(20f, 0f, 0f));
		rat.aegisTime = 0f;
		rat.lungeTime = 0.25f;
		rat.lungeTrigger = Point("Lunge", Vector3.zero).gameObject;
		rat.lungeTrigger.SetActive(false);
		rat.sightTrigger = Level.Trigger<PlayerTrigger>(rat, 3f);
		rat.attackTrigger = rat.damageTrigger = Level.Trigger<PlayerTrigger>(rat, 1f);
		Level.Run(0.1f);
		rat.lungeTrigger.SetActive(true);
		Level.Run(1f);
		Assert.InRange(rat.transform.position.x, 9f, 10f); // 2x the 20 to the player per second, 0.25 s
		// The trigger goes off and on again before a second lunge is expected.
		rat.lungeTrigger.SetActive(false);
		Level.Run(0.1f);
		rat.lungeTrigger.SetActive(true);
		Level.Run(1f);
		// The second lunge starts near 9.5, and 2 × 9.5 × 0.25 ≈ 4.75 more brings the rat near
		// 4.75.
		Assert.InRange(rat.transform.position.x, 4f, 5f);
		rat.animator.Play("Idle"); // wanders home
		Level.Run(1.5f);
		Assert.Equal(20f, rat.transform.position.x, 0);
		rat.Hurt(2f, DamageSource.InkDestroy);
		// 2 ink damage taken fourfold is 8, and 10 - 8 = 2.
		Assert.Equal(2f, rat.health);
		p.transform.position = rat.transform.position + new Vector3(-3f, 0f, 0f);
		Level.Run(0.05f);
		// Children 0 and 1 are the sight and attack triggers, so child 2 is one added during play.
		Assert.Equal("Exclamation", rat.transform.GetChild(2).name);
		string said = null;
		Messenger.instance.Subscribe("rat", m => said = m.message);
		rat.Hurt(20f, DamageSource.Sword);
		// The kill message arrives within the Hurt call.
		Assert.Equal("killed", said);
	}

	[Fact]
	public void RedDragonDescendsChargesBitesStraightAndSinksWhenKilledInWater() {
		Player p = Level.Build();
		// The water box spans x -40 to -10 under the Liquids object.
		Level.Add<BoxCollider>("Water", new Vector3(-25f, 0f, 0f), Object.FindObjectOfType<Liquids>()).size = new Vector3(30f, 10f, 30f);
		EnemyRedDragon d = Level.Enemy<EnemyRedDragon>(new Vector3(20f, 11.25f, 0f));
		d.descendTrigger = true;
		d.sightTrigger = Level.Trigger<PlayerTrigger>(d, 30f);
		d.sightTrigger.gameObject.SetActive(false);
		d.attackTrigger = d.damageTrigger = Level.Trigger<PlayerTrigger>(d, 3f);
		Level.Run(0.5f);
		Assert.Equal(20f, d.transform.position.x);
		// By the time its speed is 24, the dragon has come down 10 to y 1.25.
		Assert.True(Level.RunUntil(() => d.speed == 24f, 2f));
		Assert.Equal(1.25f, d.transform.position.y);
		float x = d.transform.position.x;
		Level.Run(0.25f);
		// At 24 units a second, 0.25 s covers 6.
		Assert.Equal(x - 6f, d.transform.position.x, 1);
		Assert.True(Level.RunUntil(() => d.animator.GetBool("Attacking"), 2f));
		d.animator.Play("Red_Dragon_CorruptedBite");
		p.transform.position = new Vector3(d.transform.position.x, 0f, 20f);
		Level.Run(0.3f);
		// The bite keeps z at 0 although the player is 20 off, and carries the dragon past x -10
		// into the water.
		Assert.Equal(0f, d.transform.position.z);
		Assert.True(d.transform.position.x < -10f);
		string said = null;
		Messenger.instance.Subscribe("dragon", m => said = m.message);
		d.Hurt(30f, DamageSource.Sword);
		Level.Run(1.1f);
		Assert.Equal("killed", said);
		// Killed in the water, the dragon sinks below its ground height and is gone 3 s later.
		Assert.True(d.transform.position.y < 1.25f);
		Level.Run(3f);
		Assert.True(d == null);
	}

	[Fact]
	public void SnakeSwaysForwardTauntsDashesBitesThenEatsEggAndSleeps() {
		Player p = Level.Build();
		p.transform.position = new Vector3(0f, 0f, 40f);
		EnemySnake s = Level.Enemy<EnemySnake>(new Vector3(-20f, 0f, 0f));
		s.isBiteDamage = true;
		s.mouthPoint = Point("Mouth", new Vector3(-18f, 0f, 0f), s);
		s.snakeFlipperLeft = Point("Left", new Vector3(-40f, 0f, 0f));
		s.snakeFlipperRight = Point("Right", new Vector3(40f, 0f, 0f));
		s.sightTrigger = Level.Trigger<PlayerTrigger>(s, 8f);
		// The wall is 1 thick, so its face is at x -12.5.
		Level.Add<BoxCollider>("Wall", new Vector3(-12f, 0f, 0f)).size = new Vector3(1f, 9f, 40f);
		Level.Run(4f);
		// crept and swayed up to the wall, turned round and went back
		Assert.True(s.transform.localScale.x < 0f && s.transform.position.x < -14f && s.transform.position.z > 1f);
		p.transform.position = s.transform.position + new Vector3(-6f, 0f, 0f);
		Assert.True(Level.RunUntil(() => p.health < 100f, 3f));
		// The bite costs 0.5.
		Assert.Equal(99.5f, p.health);
		Assert.True(s.animator.GetBool("Taunt") && s.animator.GetBool("Bite"));
		p.transform.position = new Vector3(0f, 0f, 40f);
		EggDrawing egg = Level.Add<EggDrawing>("Egg", s.transform.position + new Vector3(0f, 0f, -10f));
		Messenger.instance.Publish("egg", new Message(egg, "complete"));
		// The completed egg, 10 along -z, is eaten within 3 s, after which the snake sleeps with
		// its collider off.
		Assert.True(Level.RunUntil(() => egg.state == EggState.Eatting, 3f));
		Assert.True(s.animator.GetBool("Sleeping") && !s.collider.enabled);
		Vector3 at = s.transform.position;
		Level.Run(4f);
		// After 4 s the egg is destroyed and the snake has not moved.
		Assert.True(egg == null && s.transform.position == at);
	}
}
