/*
 * Tests each enemy's behaviour by placing it on floors and walls near a wizard, tuning its public
 * fields, running frames and checking positions, velocities, sprite alpha, spawned clones and
 * stored flags. Range and MaxY step the scene at 60 frames per second and keep the extreme x or y
 * seen, so patrol limits and jump heights are checked as bands rather than exact values. Shared
 * static data such as GameData.coinAmounts and PlayerPrefs is set and read back directly.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : SceneTest
{
	// The lowest and highest x the object reaches while the frames run.
	static float[] Range (Component c, float seconds)
	{
		// Seeded with the opposite extremes, so the first frame's x sets both ends; 8 seconds
		// gives 480 steps of 1/60 s.
		float[] range = { float.MaxValue, float.MinValue };
		for (int i = 0; i < seconds * 60; i++) {
			Run (1f / 60f);
			range [0] = Math.Min (range [0], c.transform.position.x);
			range [1] = Math.Max (range [1], c.transform.position.x);
		}
		return range;
	}

	static float MaxY (Component c, float seconds)
	{
		float max = float.MinValue;
		for (int i = 0; i < seconds * 60; i++) {
			Run (1f / 60f);
			max = Math.Max (max, c.transform.position.y);
		}
		return max;
	}

	static Transform Point (float x, float y)
	{
		return Make ("Point", x, y).transform;
	}

	[Fact]
	public void J12_DamageHurtsAndAtZeroABossOpensItsDoorAndDropsItsCoins ()
	{
		// Coin drops are set directly, so the boss's death is expected to leave exactly 3 coins.
		GameData.coinAmounts ["Slime"] = 3;
		Floor (-5, 5);
		Door door = Solid (Make ("Door", 3, 1), 1, 2, true).AddComponent<Door> ();
		door.levelID = 2;
		Make ("DoorLock", 3, 1, door.transform);
		SlimeController slime = Enemy<SlimeController> (0, 0.9f);
		slime.health = 2;
		slime.boss = true;
		slime.door = door;
		slime.particlesOnHit = true;
		slime.particlesOnHitPrefab = Particles ();
		Run (0.1f);
		// The first hit leaves 1 of 2 health, plays the hurt sound and spawns one particle copy,
		// while the door stays locked.
		slime.ApplyDamage (1);
		Assert.Equal (1, slime.health);
		Assert.True (Sound ("EnemyHurt").isPlaying && door.locked);
		Assert.Equal (1, Count ("Particles(Clone)"));
		slime.ApplyDamage (1);
		Run (0.05f);
		// A destroyed Unity object compares as false, so !slime checks that the second hit removed
		// the boss.
		Assert.True (!slime);
		Assert.False (door.locked || door.transform.FindChild ("DoorLock").gameObject.activeSelf);
		Assert.Equal (3, Count ("Coin(Clone)"));
	}

	[Fact]
	public void J13_GameDataReadsTheConfiguredCoinDropsOneSecondAfterStart ()
	{
		Add<GameData> ("GameData");
		// At 0.9 s nothing has been read yet; by 1.1 s the configured values for Slime and Death
		// are in place.
		Run (0.9f);
		Assert.Empty (GameData.coinAmounts);
		Run (0.2f);
		Assert.Equal (new [] { 3, 50 }, new [] { GameData.CoinsToDrop ("Slime"), GameData.CoinsToDrop ("Death") });
		// A name with no configured value gets a random count; 200 draws are expected to reach
		// both ends of 1 to 5.
		int[] drops = new int[200];
		for (int i = 0; i < drops.Length; i++)
			drops [i] = GameData.CoinsToDrop ("Nobody");
		Assert.Equal (new [] { 1, 5 }, new [] { drops.Min (), drops.Max () });
		Load ("Town");
		Assert.NotNull (GameObject.Find ("GameData"));
	}

	[Fact]
	public void J14_SlimeTurnsWhereItsProbeFindsNoGround ()
	{
		Floor (0, 5);
		SlimeController slime = Enemy<SlimeController> (2.5f, 0.9f);
		slime.maxSpeed = 2;
		float[] range = Range (slime, 8);
		// On the floor from 0 to 5 the slime is expected to overhang each edge by about 0.3 before
		// turning.
		Assert.InRange (range [0], -0.4f, -0.2f);
		Assert.InRange (range [1], 5.2f, 5.4f);
	}

	[Fact]
	public void J15_BigZombieTurnsWhereItsProbesFindNoGround ()
	{
		Floor (0, 5);
		BigZombieController zombie = Enemy<BigZombieController> (2.5f, 0.9f);
		zombie.maxSpeed = 2;
		float[] range = Range (zombie, 8);
		// Unlike the slime, the big zombie turns about 0.5 inside each edge of the same floor.
		Assert.InRange (range [0], 0.4f, 0.6f);
		Assert.InRange (range [1], 4.4f, 4.6f);
	}

	[Fact]
	public void J16_NpcTurnsAtLedgesAndAtWalls ()
	{
		Floor (0, 10);
		Wall (7, 1, 1);
		NPCController npc = Enemy<NPCController> (2.5f, 0.9f);
		npc.maxSpeed = 2;
		float[] range = Range (npc, 8);
		// The floor's left edge and the wall each turn the NPC about half a unit before it reaches
		// them.
		Assert.InRange (range [0], 0.4f, 0.6f);
		Assert.InRange (range [1], 5.4f, 5.6f);
	}

	[Fact]
	public void J17_FrankTurnsAtWallsAndGetsFasterWithEachHit ()
	{
		Floor (0, 10);
		Wall (2, 1, 1);
		Wall (8, 1, 1);
		FrankController frank = Enemy<FrankController> (5, 0.9f);
		frank.speedIncrement = 0.5f;
		frank.health = 10;
		float[] range = Range (frank, 8);
		Assert.InRange (range [0], 3.4f, 3.6f);
		Assert.InRange (range [1], 6.4f, 6.6f);
		frank.ApplyDamage (1);
		Run (0.05f);
		frank.ApplyDamage (1);
		Run (0.05f);
		// Two hits at an increment of 0.5 are expected to leave maxSpeed at 2, and the speed along
		// x must match it in either direction.
		Assert.Equal (2f, frank.maxSpeed);
		Assert.Equal (2f, Math.Abs (frank.rigidbody2D.velocity.x));
	}

	[Fact]
	public void J18_GhostFadesInAndOutAndTurnsAtWalls ()
	{
		Wall (0, 1, 1);
		Wall (6, 1, 1);
		GhostController ghost = Enemy<GhostController> (3, 1);
		ghost.GetComponent<Rigidbody2D> ().gravityScale = 0;
		ghost.fadeRate = 0.05f;
		ghost.maxSpeed = 2;
		SpriteRenderer sprite = ghost.GetComponent<SpriteRenderer> ();
		Run (0.1f);
		float rising = sprite.color.a;
		Run (0.4f);
		// With fadeRate 0.05 the alpha is still below 0.5 at 0.1 s and between 0.5 and 1 at 0.5 s,
		// then falls back below 0.5 by 0.8 s.
		Assert.True (rising > 0 && rising < 0.5f && sprite.color.a > 0.5f && sprite.color.a < 1);
		Run (0.3f);
		Assert.True (sprite.color.a < 0.5f);
		float[] range = Range (ghost, 6);
		Assert.InRange (range [0], 0.9f, 1.1f);
		Assert.InRange (range [1], 4.9f, 5.1f);
	}

	[Fact]
	public void J19_BatFliesAtTheWizardWithinItsAttackDistance ()
	{
		Floor (-1, 1);
		Wizard (0, 1);
		BatController near = Enemy<BatController> (3, 3), far = Enemy<BatController> (20, 3);
		// Both bats float, but only the one 3 units from the wizard moves, down and to the left
		// toward it; the one at 20 stays still.
		near.GetComponent<Rigidbody2D> ().gravityScale = far.GetComponent<Rigidbody2D> ().gravityScale = 0;
		Run (0.2f);
		Vector2 v = near.rigidbody2D.velocity;
		Assert.True (v.x < 0 && v.y < 0);
		Assert.Equal (Vector2.zero, far.rigidbody2D.velocity);
	}

	[Fact]
	public void J20_SkeletonPatrolsUntilHitThenChasesOverTheLedge ()
	{
		Floor (0, 5);
		Floor (-12, -8);
		Wizard (-10, 1);
		SkeletonController skeleton = Enemy<SkeletonController> (2.5f, 0.9f);
		skeleton.maxSpeed = 2;
		float[] range = Range (skeleton, 4);
		Assert.True (range [0] > 0.4f && range [1] < 4.6f);
		skeleton.ApplyDamage (1);
		// Once hit, the skeleton chases the wizard at -10 and must leave its floor past the left
		// edge within 3 s.
		Run (3);
		Assert.True (skeleton.transform.position.x < -1);
	}

	[Fact]
	public void J21_WolfHuntsAtAttackSpeedAndJumpsWalls ()
	{
		Floor (-10, 10);
		Wall (2, 1, 1);
		WizardController wizard = Wizard (-9, 1);
		WolfController wolf = Enemy<WolfController> (0, 0.9f);
		wolf.huntingRange = 5;
		wolf.attackSpeed = 3;
		wolf.jumpForce = 300;
		Run (0.5f);
		// The wizard, 9 units away, is outside the hunting range of 5, so the wolf walks at 1.
		Assert.Equal (1f, wolf.maxSpeed);
		wizard.transform.position = new Vector3 (4, 1);
		// Moved to x 4, the wizard is within range beyond the wall at 2, so the wolf must jump
		// above 1.5 and hunt at attackSpeed 3.
		Assert.True (MaxY (wolf, 1.5f) > 1.5f);
		Assert.Equal (3f, wolf.maxSpeed);
	}

	[Fact]
	public void J22_RedWolfPatrolsAndFiresEveryFireRate ()
	{
		Floor (-5, 5);
		RedWolfController wolf = Enemy<RedWolfController> (0, 0.9f);
		wolf.fireRate = 1;
		wolf.projectile = Shot<EnemyProjectile> ();
		Run (2.1f);
		Assert.Equal (3, Count ("Shot(Clone)"));
		Assert.NotEqual (0f, wolf.rigidbody2D.velocity.x);
	}

	[Fact]
	public void J23_EyeballWakesWithinRangeFacesTheWizardAndFires ()
	{
		Floor (-10, 2);
		WizardController wizard = Wizard (-9, 1);
		EyeballController eye = Enemy<EyeballController> (0, 0.9f);
		eye.huntingRange = 5;
		eye.fireRate = 1;
		eye.projectile = Shot<EnemyProjectile> ();
		Run (1);
		Assert.Equal (0, Count ("Shot(Clone)"));
		wizard.transform.position = new Vector3 (-3, 3);
		Run (1.1f);
		// At (-3, 3), about 3.7 from the eyeball, the wizard is in range; a negative x scale means
		// it faces left, and its last shot flies at -10.
		Assert.True (eye.transform.localScale.x < 0);
		Assert.Equal (-10f, All<EnemyProjectile> ().Last ().speed);
	}

	[Fact]
	public void J24_DemonWakesRunsFiresAndJumpsTheLedge ()
	{
		Floor (-3, 3);
		Floor (6, 12);
		WizardLife life = Wizard (8, 1).GetComponent<WizardLife> ();
		DemonController demon = Enemy<DemonController> (0, 0.9f);
		demon.huntingRange = 5;
		demon.fireRate = 1;
		demon.jumpForce = 300;
		demon.maxSpeed = 2;
		demon.projectile = Shot<EnemyProjectile> ();
		Run (0.5f);
		Assert.Equal (0f, demon.rigidbody2D.velocity.x);
		demon.huntingRange = 9;
		// Range 9 wakes the demon: it must jump the gap between the floors ending at 3 and
		// starting at 6, wound the wizard and end past x 3.
		Assert.True (MaxY (demon, 2) > 1.3f);
		Assert.True (life.health < 3, "its shots hit the wizard");
		Assert.True (demon.transform.position.x > 3);
	}

	[Fact]
	public void J25_MonkeyPatrolsAndThrowsSpinningCoconutsWithinRange ()
	{
		Floor (-5, 5);
		Floor (20, 20);
		WizardController wizard = Wizard (20, 1);
		MonkeyController monkey = Enemy<MonkeyController> (0, 0.9f);
		monkey.attackRange = 3;
		monkey.fireRate = 1;
		monkey.projectile = Shot<EnemyProjectile> ();
		Run (0.5f);
		Assert.Equal (1f, Math.Abs (monkey.rigidbody2D.velocity.x));
		Assert.Equal (0, Count ("Shot(Clone)"));
		wizard.transform.position = monkey.transform.position + new Vector3 (2, 0.1f);
		Run (0.1f);
		// Two units away is inside attackRange 3, so exactly one coconut is thrown, spinning at
		// angular velocity 1, and the Attack flag is set.
		Assert.Equal (1f, All<EnemyProjectile> ().Single ().rigidbody2D.angularVelocity);
		Assert.True (monkey.anim.GetBool ("Attack"));
	}

	[Fact]
	public void J26_VampireFadesInWithinRangeAndChases ()
	{
		Floor (-5, 30);
		WizardController wizard = Wizard (20, 1);
		VampireController vampire = Enemy<VampireController> (0, 0.9f);
		vampire.huntingRange = 4;
		vampire.fadeRate = 0.05f;
		SpriteRenderer sprite = vampire.GetComponent<SpriteRenderer> ();
		Run (0.3f);
		Assert.Equal (0f, sprite.color.a);
		Assert.Equal (0f, vampire.rigidbody2D.velocity.x);
		wizard.transform.position = new Vector3 (2, 1);
		Run (0.3f);
		// Within 2 units the vampire fades past half alpha and moves; once the wizard is far away
		// it fades below half, with takenDamage expected true.
		Assert.True (sprite.color.a > 0.5f);
		Assert.NotEqual (0f, vampire.rigidbody2D.velocity.x);
		wizard.transform.position = new Vector3 (25, 1);
		Run (0.3f);
		Assert.True (sprite.color.a < 0.5f && vampire.takenDamage);
	}

	[Fact]
	public void J27_TigerLungesWhenTheWizardIsNearAndNoWallIsInTheWay ()
	{
		Floor (-5, 5);
		Wizard (2.5f, 1);
		TigerController tiger = Enemy<TigerController> (0, 0.9f);
		tiger.attackRange = 3;
		Run (0.5f);
		Assert.True (tiger.attacking);
		Assert.True (MaxY (tiger, 1) > 1.2f);

		// A fresh scene repeats the setup with a wall at 1 between them; after one 0.02 s frame
		// the tiger must not attack but walk right.
		Load ("Level2");
		Floor (-5, 5);
		Wall (1, 1, 1);
		Wizard (2.5f, 1);
		tiger = Enemy<TigerController> (0, 0.9f);
		tiger.attackRange = 3;
		EngineLoop.Frame (0.02f);
		Assert.False (tiger.attacking);
		Assert.True (tiger.rigidbody2D.velocity.x > 0);
	}

	[Fact]
	public void J28_StrongManApproachesWindsUpAndJumpsAtTheWizard ()
	{
		Floor (-10, 5);
		Wizard (-4, 1);
		StrongManController strongMan = Enemy<StrongManController> (0, 0.9f);
		strongMan.attackRange = 6;
		strongMan.jumpRange = 3;
		strongMan.jumpHight = 6;
		strongMan.jumpWidth = 2;
		strongMan.guideAmmount = 5;
		Run (0.3f);
		Assert.True (strongMan.attacking && strongMan.rigidbody2D.velocity.x < 0);
		// Within 3 s it must jump above 2 with the Jump flag set and land past x -2.
		Assert.True (MaxY (strongMan, 3) > 2);
		Assert.True (strongMan.GetComponent<Animator> ().GetBool ("Jump"));
		Assert.True (strongMan.transform.position.x < -2);
		// Error output is captured, so removing the wizard mid-attack can be checked for logged
		// exceptions.
		Console.SetError (log);
		UnityEngine.Object.Destroy (GameObject.Find ("Wizard"));
		Run (0.5f);
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void J29_BeardWomanThrowsThreeHairballsOnceHitOrWithinRange ()
	{
		Floor (-5, 5);
		Floor (30, 30);
		WizardController wizard = Wizard (30, 1);
		BeardWomanController woman = Enemy<BeardWomanController> (0, 0.9f);
		woman.attackRange = 3;
		woman.hairBallPrefab = Shot<SpitBallController> ();
		woman.spitPoint = Make ("SpitPoint", -0.7f, 1, woman.transform).transform;
		Run (0.5f);
		Assert.Equal (0, Count ("Shot(Clone)"));
		Assert.True (woman.transform.position.x > 0.2f);
		woman.ApplyDamage (1);
		// A hit alone starts the attack, giving exactly three hairballs within 1.1 s.
		Run (1.1f);
		Assert.Equal (3, Count ("Shot(Clone)"));
		Assert.True (woman.attacking);

		Load ("Level2");
		Floor (-5, 5);
		Wizard (2, 1);
		woman = Enemy<BeardWomanController> (0, 0.9f);
		woman.attackRange = 3;
		woman.hairBallPrefab = Shot<SpitBallController> ();
		woman.spitPoint = Make ("SpitPoint", 0, 3, woman.transform).transform;
		// With the wizard at 2, inside range 3, takenDamage and attacking are expected true
		// without any hit.
		Run (0.1f);
		Assert.True (woman.takenDamage && woman.attacking);
	}

	[Fact]
	public void J30_KnightAttacksNearTheWizardCallsAMinionAndDiesAtZero ()
	{
		Floor (-5, 5);
		Wizard (0, 1);
		KnightController knight = Enemy<KnightController> (1, 0.9f);
		knight.attackRange = 3;
		knight.minions = new [] { Prefab ("Minion") };
		knight.minionSpawnPoints = new [] { Make ("MinionSpawn", 4, 5) };
		Run (2.9f);
		Assert.Equal (0, Count ("Minion(Clone)"));
		Run (0.2f);
		Assert.Equal (1, Count ("Minion(Clone)"));
		Assert.True (knight.GetComponent<Animator> ().GetBool ("Attack"));
		knight.health = 0;
		Run (0.05f);
		Assert.True (knight.dead && knight.GetComponent<Animator> ().GetBool ("Dead"));
	}

	[Fact]
	public void J31_TreeMovesItsRootsUnderTheWizardEveryThreeSecondsAndAttacksNearIt ()
	{
		Floor (-5, 5);
		Floor (20, 20);
		WizardController wizard = Wizard (4, 1);
		TreeController tree = Enemy<TreeController> (0, 0.9f);
		tree.roots = Make ("Roots", 0, 0);
		tree.bat = Prefab ("TreeBat");
		tree.projectile = Shot<EnemyProjectile> ();
		tree.projectileInstancePoint = Point (0, 5);
		tree.batSpwan = tree.batSpwan2 = tree.batSpwan3 = Point (0, 8);
		// By 3.1 s the roots are out at the wizard's x of 4, at the tree's height, and two bats
		// exist; a second later there are three shots, the first at speed 10.
		Run (3.1f);
		Assert.True (tree.roots.activeSelf);
		Near (new Vector3 (4, tree.transform.position.y), tree.roots.transform.position);
		Assert.Equal (2, Count ("TreeBat(Clone)"));
		Run (1);
		Assert.Equal (3, Count ("Shot(Clone)"));
		Assert.Equal (10f, All<EnemyProjectile> () [0].speed);
		Run (0.5f);
		// By 4.6 s the roots are withdrawn; with the wizard at 20 they come up near x 20, to one
		// decimal place, while the bat count stays 2.
		Assert.False (tree.roots.activeSelf);
		wizard.transform.position = new Vector3 (20, 1);
		Run (1.5f);
		Assert.Equal (20f, tree.roots.transform.position.x, 1);
		Assert.Equal (2, Count ("TreeBat(Clone)"));
	}

	[Fact]
	public void J32_ReaperJumpsSpawnsBatsAndFiresInItsCycle ()
	{
		Floor (-5, 5);
		Floor (-30, -30);
		Wizard (-30, 1);
		ReaperController reaper = Enemy<ReaperController> (2, 0.9f);
		reaper.jumpWidth = 1;
		reaper.jumpHight = 5;
		reaper.batsPrefab = Prefab ("ReaperBat");
		reaper.projectile = Shot<EnemyProjectile> ();
		reaper.batSpawnPoint = Point (0, 8);
		reaper.projectileInstancePoint = Point (0, 6);
		Run (4.9f);
		Assert.True (reaper.transform.position.y < 1);
		Assert.True (MaxY (reaper, 1) > 1.5f);
		// By about 12.9 s five bats exist and no shot is fired; by about 19.1 s four shots fly
		// left at -10 toward the wizard at -30.
		Run (7);
		Assert.Equal (5, Count ("ReaperBat(Clone)"));
		Assert.Equal (0, Count ("Shot(Clone)"));
		Run (6.2f);
		Assert.Equal (4, Count ("Shot(Clone)"));
		Assert.Equal (-10f, All<EnemyProjectile> () [0].speed);
	}

	[Fact]
	public void J33_DeathClosesInFiresInTurnAndStoresItsDefeat ()
	{
		Func<DeathController> fight = () => {
			Floor (-5, 5);
			Wizard (0, 1);
			DeathController boss = Enemy<DeathController> (16, 3);
			boss.projectile = Shot<EnemyProjectile> ();
			boss.projectileInstancePoints.AddRange (new [] { Point (0, 6), Point (0, 7) });
			return boss;
		};
		fight ();
		// Leaving the scene without a win must leave BeatFinalBoss at 0.
		Run (0.5f);
		Load ("Level1");
		Assert.Equal (0, PlayerPrefs.GetInt ("BeatFinalBoss"));
		DeathController death = fight ();
		Run (1);
		Assert.True (death.transform.position.x <= 10);
		Run (2);
		Assert.True (Count ("Shot(Clone)") >= 3);
		death.transform.position = new Vector3 (4, 1);
		// The chained assignment sets both gravityScale and maxSpeed to 0, so with its velocity
		// zeroed Death stays at (4, 1) beside the wizard.
		death.GetComponent<Rigidbody2D> ().gravityScale = death.maxSpeed = 0;
		death.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
		// Three Space presses half a second apart are expected to destroy Death and store
		// BeatFinalBoss as 1.
		for (int i = 0; i < 3; i++) {
			EngineLoop.PressKey (KeyCode.Space);
			Run (0.5f);
		}
		Assert.True (death == null);
		Assert.Equal (1, PlayerPrefs.GetInt ("BeatFinalBoss"));
	}

	[Fact]
	public void J34_SpikeWallCreepsNearTheWizardRushesWhenFarAndStopsWhilePaused ()
	{
		WizardController wizard = Wizard (3, 1);
		wizard.GetComponent<Rigidbody2D> ().gravityScale = 0;
		SpikeWall wall = Enemy<SpikeWall> (0, 1);
		wall.GetComponent<Rigidbody2D> ().gravityScale = 0;
		wall.spikeMoveSpeed = 1;
		wall.distanceToPlayer = 5;
		Run (1);
		Assert.Equal (1f, wall.transform.position.x, 1);
		wizard.transform.position = new Vector3 (30, 1);
		Run (1);
		// With the wizard at 30 the wall is expected at x 5 a second later, four units in one
		// second against one unit while near.
		Assert.Equal (5f, wall.transform.position.x, 1);
		PixelData.paused = true;
		Run (1);
		Assert.Equal (5f, wall.transform.position.x, 1);
	}
}
