using UnityEngine;
using Xunit;

public class MovingEnemyJobTests {
	static Vector3 V(float x, float z) => new Vector3(x, 0f, z);

	// An enemy with sight, attack and damage triggers, as its prefab holds them.
	static T Foe<T>(Vector3 at, float sight) where T : Enemy {
		T e = Level.Enemy<T>(at);
		e.sightTrigger = Level.Trigger<PlayerTrigger>(e, sight);
		e.attackTrigger = Level.Trigger<PlayerTrigger>(e, 1.5f);
		e.damageTrigger = Level.Trigger<PlayerTrigger>(e, 1.5f);
		return e;
	}

	// Input keeps the player on the target for that many frames.
	static void Follow(Player p, Component target, int frames) {
		for (int i = 0; i < frames; i++) {
			p.transform.position = target.transform.position;
			Engine.Step(1f / 60f);
		}
	}

	[Fact]
	public void GhostAppearsChasesLungesAndHidesAgain() {
		Player p = Level.Build();
		EnemyGhost g = Foe<EnemyGhost>(V(14f, 0f), 8f);
		g.appearWait = 1f;
		g.idleTimeBeforeHide = 1f;
		Level.Run(0.5f);
		Assert.Equal(CreatureAction.Hiding, g.currentAction);
		p.transform.position = V(6f, 0f);
		Level.Run(0.9f);
		Assert.Equal(CreatureAction.Appearing, g.currentAction);
		Assert.Equal(14f, g.transform.position.x);
		// Appears, chases to the player and lunges past it.
		Assert.True(Level.RunUntil(() => g.animator.GetBool("Attacking"), 1f));
		Assert.True(g.transform.position.x < 9f);
		float x = g.transform.position.x;
		Level.Run(0.45f);
		Assert.Equal(x, g.transform.position.x); // no lunge before damage turns on at 0.5 s
		Level.Run(0.5f);
		Assert.InRange(x - g.transform.position.x, 14.5f, 17.5f); // 80 u/s for the 0.2 s after
		// The player leaves and stands still: it hides once anger and idle time run out.
		p.transform.position = V(-100f, 0f);
		Assert.True(Level.RunUntil(() => g.currentAction == CreatureAction.Hiding, 3f));
	}

	[Fact]
	public void GoblinkWakesNeighboursChargesThenFleesWithoutShield() {
		Player p = Level.Build();
		EnemyGoblink a = Foe<EnemyGoblink>(V(10f, 0f), 6f), b = Foe<EnemyGoblink>(V(20f, 0f), 6f), c = Foe<EnemyGoblink>(V(40f, 0f), 6f);
		foreach (EnemyGoblink g in new[] { a, b, c }) {
			g.maxHealth = 15f;
			g.sleeping = true;
			g.alertTime = 0.2f;
		}
		Renderer shield = Level.Add<Renderer>("Shield", V(10f, 0f), a);
		a.shield = shield.gameObject;
		Level.Run(0.5f);
		a.Hurt(1f, DamageSource.Sword);
		Level.Run(1f);
		Assert.False(a.sleeping);
		Assert.False(b.sleeping);
		Assert.True(c.sleeping);
		a.Hurt(4f, DamageSource.InkDestroy);
		Assert.Equal(13f, a.health);
		// Sighted: charges with its shield.
		Level.Run(1f);
		p.transform.position = V(4f, 0f);
		Level.Run(0.3f);
		Assert.True(a.animator.GetBool("Charge"));
		Assert.True(a.transform.position.x < 7f);
		// Below 65% health the shield breaks and it runs away once the player steps back.
		a.Hurt(4f, DamageSource.Sword);
		p.transform.position = V(1f, 0f);
		Level.Run(1.5f);
		Assert.False(shield.enabled);
		Assert.Equal(CreatureAttitude.Frightened, a.attidude);
		Assert.True(a.transform.position.x > 7.5f);
	}

	[Fact]
	public void InkBlobCirclesCrossesWiresAndReportsItsDeath() {
		Level.Build();
		PuzzleControllerLevel3Middle puzzle = Level.Add<PuzzleControllerLevel3Middle>("Puzzle");
		EnemyInkBlob blob = Level.Enemy<EnemyInkBlob>(V(20f, 0f));
		Level.Add<ParticleSystem>("Ink", V(20f, 0f), blob);
		blob.colorBuddyIntimidator = true;
		blob.easterEgg = new TextAsset("stickman");
		WireDrawing wire = Level.Add<WireDrawing>("Wire");
		Line line = new Line();
		line.abstractPoints.Add(V(20f, -9f));
		line.abstractPoints.Add(V(20f, 9f));
		wire.lines.Add(line);
		wire.bounds = new Bounds(V(20f, 0f), new Vector3(0f, 0f, 18f));
		Level.Run(0.1f);
		Messenger.instance.Publish("wire", new Message(wire, "complete"));
		// Each frame it stands on the 4 by 5 ellipse round its spawn point.
		float minX = 99f, maxX = 0f;
		for (int i = 0; i < 360; i++) {
			Engine.Step(1f / 60f);
			Vector3 d = blob.transform.position - V(20f, 0f);
			Assert.Equal(1f, d.x * d.x / 16f + d.z * d.z / 25f, 3);
			minX = System.Math.Min(minX, d.x);
			maxX = System.Math.Max(maxX, d.x);
		}
		Assert.True(maxX - minX > 7.9f);
		Assert.Equal(WireState.Crossed, wire.wireState);
		blob.Hurt(30f, DamageSource.Sword);
		Assert.Equal(1, puzzle.intimidatorsKilled);
		Assert.Null(GameScreen.instance.secretStickman);
		Level.Run(1.1f);
		Assert.Same(blob.easterEgg, GameScreen.instance.secretStickman);
	}

	[Fact]
	public void EnemyMovingPatrolsLoopFromNearestPointThenChases() {
		Player p = Level.Build();
		p.transform.position = V(-50f, 0f);
		PatrolPointGroup route = Level.Add<PatrolPointGroup>("Route");
		Vector3[] pts = { V(10f, 10f), V(20f, 10f), V(20f, 20f), V(10f, 20f) };
		foreach (Vector3 pt in pts) {
			Level.Add<Transform>("Point", pt, route);
		}
		EnemyMoving e = Foe<EnemyMoving>(V(19f, 9f), 4f);
		e.patrolPointGroup = route;
		e.currentAction = CreatureAction.Patroling;
		e.spriteGroup = Level.Add<Transform>("Sprite", V(19f, 9f), e).gameObject;
		// Visits 1, 2, 3, 0, 1: the nearest point first, then in order, looping.
		string seen = "";
		for (int i = 0; i < 240; i++) {
			Engine.Step(1f / 60f);
			for (int k = 0; k < 4; k++) {
				if (Vector3.Distance(e.transform.position, pts[k]) < 0.5f && !seen.EndsWith(k.ToString())) {
					seen += k;
				}
			}
			// The sprite faces left after the -x leg from 2 to 3, right after the leg from 0 to 1.
			if (seen == "123" || seen == "12301") {
				Assert.Equal(seen == "123" ? -1f : 1f, Mathf.Sign(e.spriteGroup.transform.localScale.x));
			}
		}
		Assert.StartsWith("12301", seen);
		// The player walks into sight: it stops patrolling and chases.
		p.transform.position = e.transform.position + V(0f, 4f);
		Assert.True(Level.RunUntil(() => Vector3.Distance(e.transform.position, p.transform.position) < 2.1f, 1f));
		Assert.Equal(CreatureAction.Chasing, e.currentAction);
	}

	[Fact]
	public void PiranhaCirclesJumpsBitesAndSinksOnIce() {
		Player p = Level.Build();
		p.transform.position = V(-50f, 0f);
		Transform school = Level.Add<Transform>("School");
		Transform[] t = { Level.Add<Transform>("T0", V(20f, 0f)), Level.Add<Transform>("T1", V(40f, 0f)) };
		EnemyPiranha f = Foe<EnemyPiranha>(V(20f, 3f), 6f);
		f.transform.parent = school;
		f.targets = t;
		Level.Run(1f);
		Assert.Equal(3f, Vector3.Distance(f.transform.position, t[0].position), 3);
		// The player comes into sight: it jumps to the other target.
		p.transform.position = f.transform.position + V(4f, 0f);
		Engine.Step(1f / 60f);
		Assert.True(f.jumping);
		Assert.True(Level.RunUntil(() => !f.jumping, 1.1f));
		Level.Run(0.2f);
		Assert.Equal(3f, Vector3.Distance(f.transform.position, t[1].position), 3);
		// The player keeps on it: bitten, then again only after 1.5 s.
		Follow(p, f, 84);
		Assert.Equal(99f, p.health);
		Follow(p, f, 12);
		Assert.Equal(98f, p.health);
		// Ice forms under it: it freezes, sinks and its parent is removed.
		p.transform.position = V(-50f, 0f);
		BoxCollider ice = Level.Add<BoxCollider>("Ice", V(30f, 0f), Object.FindObjectOfType<Liquids>());
		ice.tag = "Ice";
		ice.size = new Vector3(40f, 1f, 40f);
		Liquids.instance.RequestBoundsUpdate();
		Assert.True(Level.RunUntil(() => f.transform.position.y < -0.5f, 3f));
		Assert.True(school);
		Assert.True(Level.RunUntil(() => !school, 4f));
	}
}
