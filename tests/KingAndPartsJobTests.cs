/*
 * Tests six unrelated behaviours, each on a fresh scene from Level.Build. Each test builds its
 * objects with the Level helpers, steps frames and asserts positions, states, colours, animator
 * flags or text. Near compares vectors within 0.01 and prints both on failure. Arm and Arms
 * assemble a two-armed controller, which both goblin-king tests use. Slot and Shown build a
 * wardrobe slot of child parts and check that exactly one of them is active.
 */
using UnityEngine;
using Xunit;

// The turtle, the vat rat's elevator, the goblin king and his arms, the wardrobe, the group
// follower and the FPS display.
public class KingAndPartsJobTests {
	static void Near(Vector3 expected, Vector3 actual) {
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	/// <summary>
	/// Each arm needs an AudioSource, a hand holding LockPosition at the arm's position, and
	/// closed-hand, open-hand and claw objects.
	/// </summary>
	static GoblinKingArm Arm(GoblinKingArmController c, float x) {
		GoblinKingArm arm = Level.Add<GoblinKingArm>("Arm", c.transform.position + new Vector3(x, 0f, 0f), c);
		arm.gameObject.AddComponent<AudioSource>();
		arm.hand = Level.Add<LockPosition>("Hand", arm.transform.position, arm).gameObject;
		arm.closedHandSprite = new GameObject("Closed");
		arm.openHandSprite = new GameObject("Open");
		arm.clawParticles = new GameObject("Claw");
		return arm;
	}

	/// <summary>
	/// The arms sit 6 units to either side of the controller, so the hands start at x -6 and 6,
	/// which is where the arms test expects them to return.
	/// </summary>
	static GoblinKingArmController Arms(Vector3 at, Component parent = null) {
		GoblinKingArmController c = Level.Add<GoblinKingArmController>("Arms", at, parent);
		c.anim = c.gameObject.AddComponent<Animator>();
		c.left = Arm(c, -6f);
		c.right = Arm(c, 6f);
		return c;
	}

	[Fact]
	public void TurtleIsUnhurtableInItsShellUntilChoppedThenChasesAndAttacks() {
		Player player = Level.Build();
		EnemyTurtle turtle = Level.Enemy<EnemyTurtle>(new Vector3(10f, 0f, 0f), 10f);
		turtle.gameObject.AddComponent<Interactable>().enableInteraction = false;
		turtle.sightTrigger = Level.Trigger<PlayerTrigger>(turtle, 30f);
		turtle.attackTrigger = turtle.damageTrigger = Level.Trigger<PlayerTrigger>(turtle, 2f);
		DamagePlayerTrigger bite = Level.Trigger<DamagePlayerTrigger>(turtle, 1f);
		ChoppableTurtleBack shell = Level.Add<ChoppableTurtleBack>("Shell", turtle.transform.position, turtle);
		Level.Run(1f);

		Assert.Equal(CreatureAction.Hiding, turtle.currentAction);
		// While Hiding, the turtle refuses damage and death: both calls return false, and health
		// and x stay at 10.
		Assert.False(turtle.Hurt(5f, DamageSource.Sword));
		Assert.False(turtle.Die());
		Assert.Equal(10f, turtle.health);
		Assert.Equal(10f, turtle.transform.position.x);

		// With the shell's hp at 0, within 2 s the turtle must be chasing, be inside x 0 to 3 and
		// have hurt the player, while the bite trigger is still off.
		shell.hp = 0;
		Level.Run(2f);
		Assert.Equal(CreatureAction.Chasing, turtle.currentAction);
		Assert.InRange(turtle.transform.position.x, 0f, 3f);
		Assert.True(player.health < 100f);
		Assert.False(bite.gameObject.activeSelf);
		// The bite turns on with the player inside: one hit, from the player's collider alone.
		Assert.True(Level.RunUntil(() => bite.gameObject.activeSelf, 1.1f));
		player.transform.position = turtle.transform.position;
		float health = player.health;
		Engine.Step(1f / 60f);
		Assert.Equal(health - turtle.damage, player.health);
		// Out of its shell, a 5-point sword hit counts: 10 - 5 = 5.
		Assert.True(turtle.Hurt(5f, DamageSource.Sword));
		Assert.Equal(5f, turtle.health);
	}

	[Fact]
	public void VatRatJumpsOntoThePlatformAndRidesTheElevator() {
		Level.Build();
		Elevator elevator = Level.Add<Elevator>("Elevator", new Vector3(0f, 0f, 10f));
		elevator.platform = new GameObject("Platform");
		elevator.platform.transform.position = new Vector3(0f, 2f, 10f);
		EnemyVatRat rat = Level.Add<EnemyVatRat>("VatRat", new Vector3(4f, 0f, 10f));
		rat.elevator = elevator;
		rat.lungeTrigger = new GameObject("Lunge");
		rat.lungeTrigger.SetActive(false);
		Level.Run(0.5f);
		Near(new Vector3(4f, 0f, 10f), rat.transform.position);

		rat.lungeTrigger.SetActive(true);
		// The jump starts on the frame that sees the trigger; halfway 0.25 s later.
		Level.Run(16f / 60f);
		Near(new Vector3(2f, 1f, 10f), rat.transform.position);
		Level.Run(0.35f);
		Assert.Equal(elevator.platform.transform, rat.transform.parent);
		// The level raises the platform; the rat goes up with it.
		elevator.platform.transform.position += new Vector3(0f, 8f, 0f);
		Level.Run(0.1f);
		// Raising the platform by 8 to y 10 carries the rat to the platform's own position.
		Near(new Vector3(0f, 10f, 10f), rat.transform.position);
	}

	[Fact]
	public void GoblinKingVolleysHurtInActiveZonesAndSixDragonsEndTheFight() {
		Player player = Level.Build();
		GoblinKing king = Level.Add<GoblinKing>("King", new Vector3(0f, 0f, 20f));
		king.gameObject.AddComponent<AudioSource>();
		Renderer body = king.gameObject.AddComponent<Renderer>();
		Renderer crownRenderer = Level.Add<Renderer>("Crown", king.transform.position, king);
		// The crown's colour is kept so the test can check that flashing restores it.
		Color crown = crownRenderer.material.color = new Color(1f, 0.8f, 0f, 1f);
		king.gameObject.AddComponent<FlashColor>();
		GoblinKingArmController arms = Arms(king.transform.position, king);
		king.hitSequences = new GoblinKingSequence[2];
		for (int i = 0; i < 2; i++) {
			// Sequence i starts at x -4 - i, so the first volley uses -4 and the second uses -5;
			// both end at x 4.
			king.hitSequences[i] = new GoblinKingSequence { positions = new[] { new Vector3(-4f - i, 0f, 0f), new Vector3(4f, 0f, 0f) } };
		}
		DragonNestRock nest = Level.Add<DragonNestRock>("Nest", new Vector3(2f, 0f, 8f));
		king.nests = new[] { nest };
		king.horns = new Animator[6];
		for (int i = 0; i < 6; i++) {
			king.horns[i] = new GameObject("Horn").AddComponent<Animator>();
		}
		king.attackZone = Level.Trigger<PlayerTrigger>(king, 30f);
		// Offset from the king at (0, 0, 20), the damage zone is a radius-1 sphere at (10, 0, 10),
		// which is where the player is put below.
		king.damageZones = new[] { Level.Trigger<PlayerTrigger>(king, 1f, new Vector3(10f, 0f, -10f)) };
		king.rewardDrawing = new TextAsset("reward");
		king.enableActions = true;
		DragonPuzzleController puzzle = Level.Add<DragonPuzzleController>("Puzzle");
		puzzle.dragonsCutscene = Level.Add<Cutscene>("Dragons");
		Level7TownsPeopleController town = Level.Add<Level7TownsPeopleController>("Town");
		town.npcs = new[] { new GameObject("Npc").transform };
		town.cutsceneMarks = new[] { Level.Add<Transform>("Mark", new Vector3(3f, 0f, 3f)) };
		Level.Run(0.1f);

		// The first volley strikes the sequence 12 units before the king, right hand open.
		Near(new Vector3(-4f, 0f, 8f), arms.left.hitPosition);
		Near(new Vector3(4f, 0f, 8f), arms.right.hitPosition);
		Assert.True(arms.right.handIsOpen);
		// Five frames in the damage zone.
		player.transform.position = new Vector3(10f, 0f, 10f);
		Level.Run(5f / 60f);
		player.transform.position = Vector3.zero;
		Level.Run(0.1f);
		// Five frames inside the zone cost 20 of 100 health, and moving out stops the loss.
		Assert.Equal(80f, player.health);

		// A sword hit flashes the king; 1.5 s later an arm breaks the next nest.
		king.SwordHit();
		// The body turns DamageRed within the same call.
		Assert.Equal(EpicColors.DamageRed, body.material.color);
		// A second hit during a red blink; the colours still go back to the renderers' own.
		Level.Run(0.25f);
		king.SwordHit();
		Level.Run(0.6f);
		Assert.Equal(crown, crownRenderer.material.color);
		Assert.Equal(new Color(1f, 1f, 1f, 1f), body.material.color);
		// After this run the nest must be broken and counted once, and the right arm's hit
		// position must be the nest's.
		Level.Run(1.6f);
		Assert.True(nest.broken);
		Assert.Equal(1, king.nestsHit);
		Near(nest.transform.position, arms.right.hitPosition);

		king.attackingDragons = 1;
		// One attacking dragon destroys the first horn and moves the left strike to sequence 1's x
		// -5, giving (-5, 0, 8).
		Level.Run(0.1f);
		Assert.True(king.horns[0].GetBool("Destroy"));
		// Arm speed 1.2 plays the strike animation at 1.1.
		Assert.Equal(1.1f, arms.anim.speed, 3);
		Near(new Vector3(-5f, 0f, 8f), arms.left.hitPosition);

		player.health = 100f; // healed before the last dragon
		UIReceiveDrawingScreen.instance.visible = true;
		// With the drawing screen still visible, six dragons end the fight, hand over the reward
		// and move the townsperson to the mark, but no cutscene starts yet.
		king.attackingDragons = 6;
		Level.Run(0.1f);
		Assert.False(king.enableActions);
		Assert.Equal(king.rewardDrawing, GameScreen.instance.secretStickman);
		Near(new Vector3(3f, 0f, 3f), town.npcs[0].position);
		Assert.Null(CutsceneController.instance.currentCutscene);
		// Once the screen is hidden, the dragons cutscene starts and the arms play Die.
		UIReceiveDrawingScreen.instance.visible = false;
		Level.Run(0.1f);
		Assert.Equal(puzzle.dragonsCutscene, CutsceneController.instance.currentCutscene);
		Assert.True(arms.anim.GetBool("Die"));
	}

	[Fact]
	public void GoblinKingArmsStrikeEachSideClawAndReturn() {
		Level.Build();
		GoblinKingArmController arms = Arms(new Vector3(0f, 0f, 20f));
		GoblinKingArm left = arms.left, right = arms.right;
		Level.Run(0.1f);

		arms.SetArmSpeed(2f);
		// The target at negative x goes to the left arm and sets HitLeft; the target at positive x
		// goes to the right arm.
		arms.Hit(0.5f, true, new Vector3(-5f, 0f, 10f), new Vector3(5f, 0f, 10f));
		Assert.True(arms.anim.GetBool("HitLeft"));
		// Arm speed 2 gives animator speed 1.5, and arm speed 1.2 gave 1.1 in the king test; both
		// fit 0.5 plus half the arm speed.
		Assert.Equal(1.5f, arms.anim.speed);
		// At speed 2 the strike is not down yet after 0.25 s (at 1 it lands at 0.2 s).
		Level.Run(0.25f);
		Assert.Equal(GoblinKingArmState.MovingDown, left.currentState);
		// A closed-hand strike ends in IdleLong with the hand on its target.
		Assert.True(Level.RunUntil(() => left.currentState == GoblinKingArmState.IdleLong, 1f));
		Near(new Vector3(-5f, 0f, 10f), left.hand.transform.position);

		// The last strike is open-handed: it claws 10 units outward and sticks for 3 s.
		Assert.True(Level.RunUntil(() => right.currentState == GoblinKingArmState.Stuck, 1f));
		Assert.True(right.openHandSprite.activeSelf);
		// The target at x 5 plus 10 outward is x 15.
		Near(new Vector3(15f, 0f, 10f), right.hand.transform.position);
		Assert.True(arms.anim.GetBool("StuckRight"));
		Level.Run(2.9f);
		Assert.Equal(GoblinKingArmState.Stuck, right.currentState);
		// Then it returns three times faster than a normal return (1/3 s).
		Assert.True(Level.RunUntil(() => right.currentState == GoblinKingArmState.None, 0.25f));
		// The hand is back at the arm's start, 6 right of the controller at z 20.
		Near(new Vector3(6f, 0f, 20f), right.hand.transform.position);
		Level.Run(0.3f);
		Assert.False(right.handIsOpen);

		arms.Hit(1f, false, new Vector3(-5f, 0f, 10f));
		Level.Run(0.1f);
		// Resetting mid-strike sends the left hand home within 0.15 s.
		arms.ResetArms();
		Assert.True(Level.RunUntil(() => left.currentState == GoblinKingArmState.None, 0.15f));
		Near(new Vector3(-6f, 0f, 20f), left.hand.transform.position);

		// The left arm claws outward too and plays the left stuck animation.
		arms.Hit(1f, true, new Vector3(-5f, 0f, 10f));
		Assert.True(Level.RunUntil(() => left.currentState == GoblinKingArmState.Stuck, 1f));
		Near(new Vector3(-15f, 0f, 10f), left.hand.transform.position);
		Assert.True(arms.anim.GetBool("StuckLeft"));
	}

	/// <summary>
	/// Adds count empty parts under a slot that is parented to the wardrobe.
	/// </summary>
	static Transform Slot(GoblinkWardrobe w, int count) {
		Transform slot = Level.Add<Transform>("Slot", Vector3.zero, w);
		for (int i = 0; i < count; i++) {
			Level.Add<Transform>("Part" + i, Vector3.zero, slot);
		}
		return slot;
	}

	/// <summary>
	/// Passes only if the part at index is active and every other part in the slot is inactive.
	/// </summary>
	static void Shown(Transform slot, int index) {
		for (int i = 0; i < slot.childCount; i++) {
			Assert.Equal(i == index, slot.GetChild(i).gameObject.activeSelf);
		}
	}

	[Fact]
	public void WardrobeShowsTheNextPartOfEachSlotAndWrapsRound() {
		Level.Build();
		GoblinkWardrobe w = Level.Add<GoblinkWardrobe>("Goblink");
		w.helmetStud = Slot(w, 3);
		w.hornLeft = Slot(w, 2);
		w.hornRight = Slot(w, 3);
		w.pauldronLeft = Slot(w, 2);
		w.pauldronRight = Slot(w, 2);
		w.tunic = Slot(w, 2);
		w.weapon = Slot(w, 2);
		w.vNeck = new GameObject("VNeck");

		// With 3 parts, one change shows part 1, and three changes wrap round to part 0.
		w.ChangeHelmetStud();
		Shown(w.helmetStud, 1);
		w.ChangeHelmetStud();
		w.ChangeHelmetStud();
		Shown(w.helmetStud, 0);
		w.ChangeHorns();
		w.ChangeHorns();
		// ChangeHorns advances both horns: after two changes the 2-part left slot wraps to 0 and
		// the 3-part right slot shows 2.
		Shown(w.hornLeft, 0);
		Shown(w.hornRight, 2);
		w.ChangePauldrons();
		w.ChangeTunic();
		w.ChangeWeapon();
		Shown(w.pauldronLeft, 1);
		Shown(w.pauldronRight, 1);
		Shown(w.tunic, 1);
		Shown(w.weapon, 1);
		w.ToggleVNeck();
		// vNeck starts active, as any new GameObject does, so the first toggle hides it.
		Assert.False(w.vNeck.activeSelf);
		w.ToggleVNeck();
		Assert.True(w.vNeck.activeSelf);
	}

	[Fact]
	public void GroupFollowerStandsAtTheAverageOfItsLiveObjects() {
		Level.Build();
		GroupFollower group = Level.Add<GroupFollower>("Group");
		Transform a = Level.Add<Transform>("A", new Vector3(2f, 0f, 0f));
		Transform b = Level.Add<Transform>("B", new Vector3(0f, 4f, 0f));
		Transform c = Level.Add<Transform>("C", new Vector3(-2f, 2f, 6f));
		group.follow = new[] { a.gameObject, b.gameObject, c.gameObject };
		Level.Run(0.1f);
		// ((2 + 0 - 2) / 3, (0 + 4 + 2) / 3, (0 + 0 + 6) / 3) = (0, 2, 2).
		Near(new Vector3(0f, 2f, 2f), group.transform.position);

		Object.Destroy(c.gameObject);
		a.position = new Vector3(4f, 0f, 0f);
		Level.Run(0.1f);
		// With C destroyed and A moved to (4, 0, 0), only A and B count: (2, 2, 0).
		Near(new Vector3(2f, 2f, 0f), group.transform.position);
	}

	[Fact]
	public void HudFpsWritesTheRateAndAverageEachIntervalHiddenWhenOff() {
		Level.Build();
		GUIText text = Level.Add<GUIText>("FPS");
		HUDFPS hud = text.gameObject.AddComponent<HUDFPS>();
		hud.showAverage = true;
		for (int i = 0; i < 4; i++) {
			Engine.Step(0.125f);
		}
		Assert.Equal("8.00 FPS - 8.00 Average", text.text);
		Engine.Step(0.25f);
		Engine.Step(0.25f);
		// Two 0.25 s frames give 4 FPS; the average of the written rates 8 and 4 is 6.
		Assert.Equal("4.00 FPS - 6.00 Average", text.text);
		// A paused frame (time scale 0) counts as 0 FPS, not NaN.
		Time.timeScale = 0f;
		Engine.Step(0.25f);
		Time.timeScale = 1f;
		Engine.Step(0.25f);
		Engine.Step(0.25f);
		// The three frames fit 0, 4 and 4 FPS, whose mean is 8 / 3 ≈ 2.67; the average is then (8
		// + 4 + 2.67) / 3 ≈ 4.89.
		Assert.Equal("2.67 FPS - 4.89 Average", text.text);
		// The FPS setting is off, so the text is hidden.
		Assert.False(text.enabled);

		// Build turns the FPS setting off; turning it on before a new display is added makes that
		// display's text shown.
		SaveGameManager.fpsEnabled = true;
		GUIText shown = Level.Add<GUIText>("FPS2");
		shown.gameObject.AddComponent<HUDFPS>();
		Level.Run(0.1f);
		Assert.True(shown.enabled);
	}
}
