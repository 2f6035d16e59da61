/*
 * Exercises the wizard in built scenes. Covered are walking by axis, buttons and pause; single,
 * double and platform jumps; shots and where they end; damage, death and respawn; hazards and
 * enemy shots; and checkpoints, coins and hats. Tests drive input through EngineLoop keys and
 * axes, MainUIController buttons or the static moveLeft/moveRight flags. They then run frames and
 * check velocity, position, health, PixelData, playing sounds and the captured log.
 */
using UnityEngine;
using Xunit;

public class WizardTests : SceneTest
{
	[Fact]
	public void J5_WalkFollowsTheAxisAndTheButtonsStopsAtWallsAndWhilePaused ()
	{
		Floor (-5, 10);
		Wall (6, 1, 2);
		WizardController wizard = Wizard (0, 1);
		MainUIController ui = UI ();
		Run (0.3f);
		EngineLoop.SetAxis ("Horizontal", 1);
		Run (0.2f);
		// Full axis gives exactly the maxSpeed of 4 set by the Wizard helper.
		Assert.Equal (4f, wizard.rigidbody2D.velocity.x);
		EngineLoop.SetAxis ("Horizontal", -1);
		Run (0.1f);
		Assert.Equal (-4f, wizard.rigidbody2D.velocity.x);
		Assert.True (wizard.transform.localScale.x < 0 && !wizard.m_facingRight);
		EngineLoop.SetAxis ("Horizontal", 0);
		ui.SetRightBoolTrue ();
		Run (2.5f);
		// The wall block at x 6 has its left face at 5.5. Subtracting the wizard's 0.2 half width,
		// the wizard stops near 5.3.
		Assert.InRange (wizard.transform.position.x, 5.25f, 5.31f);
		Assert.Equal (1f, wizard.transform.position.y, 2);
		ui.SetRightBoolFalse ();
		ui.SetLeftBoolTrue ();
		// The left button stays held through the pause. Velocity must drop to zero, then return to
		// -4 after LoadPausePanel, which the test expects to resume play.
		EngineLoop.PressKey (KeyCode.Escape);
		Run (0.1f);
		Assert.True (PixelData.paused);
		Assert.Equal (0f, wizard.rigidbody2D.velocity.x);
		ui.LoadPausePanel ();
		Run (0.1f);
		Assert.Equal (-4f, wizard.rigidbody2D.velocity.x);
	}

	[Fact]
	public void J6_JumpWhenGroundedWithItsSound ()
	{
		Floor (-5, 5);
		WizardController wizard = Wizard (0, 1);
		Run (0.3f);
		EngineLoop.PressKey (KeyCode.W);
		Run (0.05f);
		Assert.InRange (wizard.rigidbody2D.velocity.y, 7f, 8f);
		Assert.True (Sound ("Jump").isPlaying);
		// Half a second after the jump the wizard is still airborne above y 3, so this press must
		// add no upward speed.
		Run (0.5f);
		EngineLoop.PressKey (KeyCode.W);
		Run (0.05f);
		Assert.True (wizard.rigidbody2D.velocity.y < 3 && wizard.transform.position.y > 3, "no second jump without doubleJump");
	}

	[Fact]
	public void J6_DoubleJumpOnceInTheAirNeverAThirdAndSilentWhenMuted ()
	{
		Floor (-5, 5);
		WizardController wizard = Wizard (0, 1);
		MainUIController ui = UI ();
		wizard.doubleJump = true;
		PixelData.muteAudio = true;
		Run (0.3f);
		// The first jump is from the ground. The second, in mid-air, must give a full 7–8 upward
		// speed again, and a third must not. Muted audio keeps the Jump source silent.
		ui.Jump ();
		Run (0.3f);
		ui.Jump ();
		Run (0.05f);
		Assert.InRange (wizard.rigidbody2D.velocity.y, 7f, 8f);
		Run (0.3f);
		ui.Jump ();
		Run (0.05f);
		Assert.True (wizard.rigidbody2D.velocity.y < 5);
		Assert.False (Sound ("Jump").isPlaying);
	}

	[Fact]
	public void J6_BouncingPlatformJumpsTheWizardOnTouch ()
	{
		Solid (Make ("Bouncer", 0, 0)).AddComponent<BouncingPlatform> ().gameObject.layer = 8;
		WizardController wizard = Wizard (0, 2);
		Run (0.5f);
		Assert.True (wizard.rigidbody2D.velocity.y > 5);
	}

	[Fact]
	public void J7_ShootFliesTheWayTheWizardFacesAndHurtsTheEnemyItHits ()
	{
		Floor (-5, 10);
		WizardController wizard = Wizard (0, 1);
		SlimeController slime = Enemy<SlimeController> (5, 0.9f);
		// Held still so the shot meets it at x 5.
		slime.maxSpeed = 0;
		Run (0.3f);
		EngineLoop.PressKey (KeyCode.Space);
		Run (0.02f);
		Projectile shot = GameObject.Find ("Projectile(Clone)").GetComponent<Projectile> ();
		Assert.False (!shot || !slime);
		// The shot spawns 0.4 ahead of the wizard's centre and moves at 10 units per second.
		Assert.Equal (0.4f, shot.transform.position.x, 1);
		Assert.Equal (10f, shot.rigidbody2D.velocity.x);
		Assert.True (Sound ("Shoot").isPlaying);
		Run (0.5f);
		// One hit takes the slime from the helper's 3 health to 2. The shot object is expected to
		// be switched off, not destroyed.
		Assert.Equal (2, slime.health);
		Assert.False (shot.gameObject.activeSelf);
	}

	[Fact]
	public void J7_ShotsStopWhilePausedEndOnShieldsAndGoOffScreen ()
	{
		WizardController wizard = Wizard (0, 1);
		wizard.GetComponent<Rigidbody2D> ().gravityScale = 0;
		MainUIController ui = UI ();
		// A camera is needed for the off-screen check. The shield sits 3 units to the left of the
		// wizard.
		Add<Camera> ("Camera", 0, 1);
		Solid (Make ("Shield", -3, 1)).tag = "Shield";
		Run (0.1f);
		ui.Shoot ();
		Run (0.1f);
		PixelData.paused = true;
		Run (0.1f);
		Projectile shot = GameObject.Find ("Projectile(Clone)").GetComponent<Projectile> ();
		float x = shot.transform.position.x;
		Run (0.2f);
		// The shot's position stays frozen while PixelData.paused is set.
		Assert.Equal (x, shot.transform.position.x);
		PixelData.paused = false;
		Run (1.5f);
		Assert.False (shot.gameObject.activeSelf);
		Assert.True (shot.transform.position.x > 9);

		EngineLoop.SetAxis ("Horizontal", -1);
		Run (0.05f);
		ui.Shoot ();
		Run (0.02f);
		// The first shot is inactive by now, so the only active projectile is the new left-going
		// one.
		shot = All<Projectile> () [0];
		Assert.Equal (-10f, shot.rigidbody2D.velocity.x);
		Run (0.3f);
		Assert.False (shot.gameObject.activeSelf);
		// Ending right of x -3 means the shot stopped at the shield, not off-screen.
		Assert.True (shot.transform.position.x > -3);
	}

	[Fact]
	public void J8_HitsCostHealthThenDeathAndRespawnAtTheCheckpoint ()
	{
		Floor (-5, 5);
		WizardController wizard = Wizard (0, 1);
		WizardLife life = wizard.GetComponent<WizardLife> ();
		life.health = 2;
		Run (0.3f);
		// Two hits in the same frame cost only one health, as the second falls within the hit
		// cooldown.
		life.ApplyDamage ();
		life.ApplyDamage ();
		Run (0.1f);
		Assert.Equal (1, life.health);
		Assert.True (Sound ("Hurt").isPlaying);
		// A hit also pushes the wizard back to the left of its start.
		Assert.True (wizard.transform.position.x < -0.05f);
		// Waiting 1.1 s lets the next hit count, and with health at 1 it kills.
		Run (1.1f);
		life.ApplyDamage ();
		Run (0.05f);
		Assert.True (life.dead && wizard.dead);
		Assert.Equal (0.5f, Time.timeScale);
		Assert.True (Sound ("Laugh1").isPlaying || Sound ("Laugh2").isPlaying || Sound ("Laugh3").isPlaying);
		Assert.Equal (1, Count ("Particles(Clone)"));
		Assert.Contains ("playerDies: Level1", log.ToString ());
		// Moving the Checkpoint object before the respawn sets where the wizard reappears. After
		// 2.1 s, health is back to the 2 set above, and one death is stored in both PixelData and
		// PlayerPrefs.
		GameObject.Find ("Checkpoint").transform.position = new Vector3 (3, 1);
		Run (2.1f);
		Assert.False (life.dead);
		Near (new Vector3 (3, 1), wizard.transform.position);
		Assert.Equal (new [] { 2, 1, 1 }, new [] { life.health, PixelData.deaths, PlayerPrefs.GetInt ("Deaths") });
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void J9_LavaAndSpikesKillTheWizardAndBurnEnemies ()
	{
		WizardController wizard = Wizard (0, 1);
		Solid (Make ("Lava", 0, 0, null), 2, 2, true).AddComponent<Lava> ();
		Solid (Make ("Spikes", 10, 0), 2, 2, true).AddComponent<Spikes> ();
		SlimeController slime = Enemy<SlimeController> (10, 0);
		Run (0.1f);
		Assert.True (wizard.GetComponent<WizardLife> ().dead);
		// The slime standing in the spikes is destroyed within 0.1 s.
		Assert.True (slime == null);
	}

	[Fact]
	public void J9_BladesRootsAndEnemiesHurtOnTouch ()
	{
		Floor (-5, 5);
		WizardLife life = Wizard (0, 1).GetComponent<WizardLife> ();
		life.health = 10;
		// With the cooldown off only the roots' own timing applies: the first tick lands within
		// 0.5 s, no more by 0.95 s, and the next by 1.15 s.
		life.hitCooldown = 0;
		Solid (Make ("Roots", 0, 1), 1, 1, true).AddComponent<TreeRoots> ();
		Run (0.5f);
		Assert.Equal (9, life.health);
		Run (0.45f);
		Assert.Equal (9, life.health);
		Run (0.2f);
		Assert.Equal (8, life.health);
		Solid (Make ("Blade", 0, 1), 1, 1, true).AddComponent<KnightsBlade> ().damage = 3;
		Run (0.05f);
		// A blade with damage 3 takes health from 8 to 5 in one touch.
		Assert.Equal (5, life.health);
		SlimeController slime = Enemy<SlimeController> (0, 0.9f);
		// An extra trigger collider on the slime, which overlaps the wizard.
		slime.gameObject.AddComponent<BoxCollider2D> ().isTrigger = true;
		Run (0.1f);
		Assert.True (life.health < 5);
	}

	[Fact]
	public void J9_EnemyShotsHurtTheWizardAndEndOnContactOrPastTheirBounceLimit ()
	{
		Floor (-1, 1);
		WizardLife life = Wizard (0, 1).GetComponent<WizardLife> ();
		Wall (8, 1, 1);
		EnemyProjectile bullet = Instantiate<EnemyProjectile> (Shot<EnemyProjectile> (), 3);
		// Negative speed sends this bullet left, toward the wizard at x 0.
		bullet.speed = -10;
		SpitBallController hairball = Instantiate<SpitBallController> (Shot<SpitBallController> (), -14);
		EnemyProjectile bouncer = Instantiate<EnemyProjectile> (Shot<EnemyProjectile> (), 6);
		// This bouncer may bounce once off the wall at x 8 and is expected to survive. The next
		// one keeps its default limit and is expected to be gone.
		bouncer.bouncer = true;
		bouncer.bounceLimit = 1;
		EnemyProjectile spent = Instantiate<EnemyProjectile> (Shot<EnemyProjectile> (), 7);
		spent.bouncer = true;
		Run (1.6f);
		// The wizard's starting health of 3 ends at 1.
		Assert.Equal (1, life.health);
		Assert.True (bullet == null && hairball == null && spent == null);
		Assert.True (bouncer != null && bouncer.bounces == 1);
	}

	static T Instantiate<T> (GameObject prefab, float x) where T : Component
	{
		// Clones the template at (x, 1), the wizard's height, and returns the component.
		return ((GameObject)Object.Instantiate (prefab, new Vector3 (x, 1), Quaternion.identity)).GetComponent<T> ();
	}

	[Fact]
	public void J10_CheckpointMovesTheRespawnSpotAndReportsTheWalletOnce ()
	{
		Floor (-5, 10);
		WizardController wizard = Wizard (0, 1);
		GameObject lantern = Solid (Make ("Lantern", 3, 1), 1, 2, true);
		lantern.AddComponent<Checkpoint> ();
		ParticleSystem glow = Add<ParticleSystem> ("Glow");
		glow.transform.parent = lantern.transform;
		Run (0.1f);
		WizardController.moveRight = true;
		Run (1f);
		// Walking right through the lantern at x 3 moves the Checkpoint object to the lantern's
		// spot and starts its child glow.
		Assert.Equal (new Vector3 (3, 1), GameObject.Find ("Checkpoint").transform.position);
		Assert.True (lantern.GetComponent<Animator> ().GetBool ("Activated") && glow.isPlaying);
		WizardController.moveRight = false;
		WizardController.moveLeft = true;
		Run (1f);
		WizardController.moveLeft = false;
		WizardController.moveRight = true;
		Run (1f);
		// Walking through, back and through again must log walletInventory only once.
		Assert.Single (System.Text.RegularExpressions.Regex.Matches (log.ToString (), "walletInventory"));
	}

	[Fact]
	public void J11_CoinIsCollectedAfterItsDelayAndAHatSpillsItsCoins ()
	{
		Floor (-5, 5);
		Wizard (0, 1);
		Coin coin = ((GameObject)Object.Instantiate (CoinPrefab (), new Vector3 (0, 1), Quaternion.identity)).GetComponent<Coin> ();
		// The coin sits on the wizard. It is not collected at 0.25 s but is by 0.45 s, past its
		// 0.3 s delay.
		coin.activationDelay = 0.3f;
		Run (0.25f);
		Assert.Equal (0, PixelData.coins);
		Run (0.2f);
		Assert.Equal (1, PixelData.coins);
		Assert.True (coin == null && Sound ("CoinSound").isPlaying);
		Assert.Equal (1, Count ("Particles(Clone)"));

		Hat hat = Solid (Make ("Hat", 3, 1), 1, 1, true).AddComponent<Hat> ();
		hat.amountOfCoins = 4;
		hat.coinPrefab = CoinPrefab ();
		WizardController.moveRight = true;
		Run (0.6f);
		Assert.True (hat == null);
		// Touching the hat destroys it and leaves four active coins with bodies, matching
		// amountOfCoins.
		Assert.Equal (4, All<Coin> ().FindAll (c => c.GetComponent<Rigidbody2D> () != null).Count);
	}
}
