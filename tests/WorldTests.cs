/*
 * Covers level objects around the wizard. These are doors and exits, moving platforms, the follow
 * camera and quitting, the old man's lines and speech bubble, auto-tiles, occluding sprites,
 * ground sprite swapping, grid fitting, rotation and the credits. Tests build objects with
 * SceneTest helpers and a few local builders and run frames at 60 per second. They then check
 * scene loads through the build table, PlayerPrefs, positions, sprites and colours.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : SceneTest
{
	/// <summary>
	/// Builds a 1×2 trigger door at (x, 1) with a DoorLock child, whose active state shows the
	/// lock.
	/// </summary>
	static Door Door (float x, int levelID)
	{
		Door door = Solid (Make ("Door", x, 1), 1, 2, true).AddComponent<Door> ();
		door.levelID = levelID;
		Make ("DoorLock", x, 1, door.transform);
		return door;
	}

	[Fact]
	public void J35_AnUnlockedExitDoorSavesUnlocksTheNextLevelAndLoadsItsOwn ()
	{
		Floor (-5, 5);
		WizardController wizard = Wizard (0, 1);
		MainUIController ui = UI ();
		MusicManager music = Add<MusicManager> ("Music");
		music.audioSource = music.gameObject.AddComponent<AudioSource> ();
		music.tracks.Add (new AudioClip ());
		// Unlocking level 46 makes this exit open. Coins are set to 9 to check what gets saved.
		PixelData.UnlockLevel (46);
		Door door = Door (2, 46);
		door.levelExit = true;
		PixelData.coins = 9;
		Run (0.1f);
		Assert.False (door.locked || door.transform.FindChild ("DoorLock").gameObject.activeSelf);
		// The door button stays hidden until the wizard stands at the door.
		Assert.False (ui.doorButton.activeSelf);
		WizardController.moveRight = true;
		Run (0.4f);
		WizardController.moveRight = false;
		Run (0.05f);
		Assert.True (ui.doorButton.activeSelf);
		wizard.OpenDoor ();
		Run (0.05f);
		Assert.Equal (46, Application.loadedLevel);
		// Leaving Level1 (index 1) is expected to unlock index 2 and save the 9 coins. It also
		// logs a completion line and a coin delta line.
		Assert.Equal (new [] { 1, 9 }, new [] { PlayerPrefs.GetInt ("UnlockedLevel_2"), PlayerPrefs.GetInt ("Coins") });
		Assert.Contains ("levelComplete: Level1", log.ToString ());
		Assert.Contains ("coins delta 9 balance 9", log.ToString ());
		// Loading destroys the scene's objects, but the music manager is expected to survive.
		Assert.True (wizard == null && door == null && music != null);
	}

	[Fact]
	public void J35_DoorStaysLockedUntilItsLevelIsUnlockedAndAHubRemembersTheWizard ()
	{
		Load ("Town");
		Floor (-5, 5);
		Wizard (3, 1);
		PixelData.UnlockLevel (1);
		// Only level 1 is unlocked, so the door to 2 is locked and the door to 1 is open.
		Door locked = Door (-3, 2), open = Door (0, 1);
		Run (0.1f);
		Assert.True (locked.locked && locked.transform.FindChild ("DoorLock").gameObject.activeSelf);
		locked.Open ();
		Run (0.05f);
		Assert.Equal ("Town", Application.loadedLevelName);
		open.Open ();
		Run (0.05f);
		Assert.Equal (1, Application.loadedLevel);
		// Leaving the Town hub stores the wizard's spot. y is rounded because the wizard settles
		// on the floor.
		Assert.Equal (new [] { 3f, 1f }, new [] { PlayerPrefs.GetFloat ("TownX"), Mathf.Round (PlayerPrefs.GetFloat ("TownY")) });
	}

	[Fact]
	public void J36_MovingPlatformLoopsItsWaypointsAndCarriesTheWizard ()
	{
		GameObject platform = Solid (Make ("Platform", 0, 0), 3, 1);
		platform.layer = 8;
		BoxCollider2D top = platform.AddComponent<BoxCollider2D> ();
		top.size = new Vector2 (3, 0.5f);
		top.offset = new Vector2 (0, 0.6f);
		top.isTrigger = true;
		MovingPlatform mover = platform.AddComponent<MovingPlatform> ();
		mover.waypoints.AddRange (new [] { Vector3.zero, new Vector3 (4, 0) });
		// Each leg takes two seconds. At 1 s the platform is halfway at (2, 0), carrying the
		// parented wizard. At 2 s the index reads 1, and at 4 s it reads 0 with the platform back
		// at the origin.
		mover.timeBetweenTargets = 2;
		WizardController wizard = Wizard (0, 1);
		Run (1);
		Near (new Vector3 (2, 0), platform.transform.position);
		Assert.Equal (platform.transform, wizard.transform.parent);
		Assert.Equal (2f, wizard.transform.position.x, 1);
		Run (1);
		Assert.Equal (1, mover.currentWaypointIndex);
		Run (2);
		Assert.Equal (0, mover.currentWaypointIndex);
		Near (Vector3.zero, platform.transform.position);
		Assert.Equal (0f, wizard.transform.position.x, 1);
	}

	[Fact]
	public void J37_CameraFollowsItsTargetStaysStillWhileTheWizardIsDeadAndSavesOnQuit ()
	{
		Floor (-5, 10);
		WizardController wizard = Wizard (5, 1);
		CameraController cam = Add<CameraController> ("Camera", 0, 0);
		cam.gameObject.AddComponent<Camera> ();
		Run (3);
		// The camera settles 1.25 above its target: the wizard at y 1 gives 2.25, and the other
		// object at y 0 gives 1.25.
		Near (new Vector3 (5, 2.25f), cam.transform.position, 0.1f);
		cam.SetTarget (Make ("Other", -5, 0).transform);
		Run (3);
		Near (new Vector3 (-5, 1.25f), cam.transform.position, 0.1f);
		cam.ResetTarget ();
		// After ResetTarget, a dead wizard leaves the camera where it was.
		wizard.dead = true;
		Run (1);
		Near (new Vector3 (-5, 1.25f), cam.transform.position, 0.1f);
		PixelData.coins = 7;
		// Quitting saves coins to PlayerPrefs and sets hasQuit.
		Application.Quit ();
		Assert.Equal (7, PlayerPrefs.GetInt ("Coins"));
		Assert.True (EngineLoop.hasQuit);
	}

	[Fact]
	public void J38_OldManPicksHisLineByProgressAndTheBubbleFadesWithTheWizard ()
	{
		// Fixes the UI culture so the lines are English. Errors also go to the log so the
		// Exception check sees them.
		CultureInfo.CurrentUICulture = new CultureInfo ("en-US");
		Console.SetError (log);
		WizardController wizard = Wizard (-10, 1);
		wizard.GetComponent<Rigidbody2D> ().gravityScale = 0;
		List<Transform> spots = Enumerable.Range (0, 6).Select (i => Make ("Spot", i * 3, 1).transform).ToList ();
		string[] flags = { "UnlockedLevel_11", "UnlockedLevel_21", "UnlockedLevel_31", "UnlockedLevel_40", "BeatFinalBoss" };
		DialougeController dialogue = null;
		// Each pass sets one more progress flag and adds a new old man. He must move to spots[i]
		// and pick key _1 on passes 0 and 1, then _2 up to _5, the last after BeatFinalBoss.
		for (int i = 0; i < 6; i++) {
			if (i > 0)
				PlayerPrefs.SetInt (flags [i - 1], 1);
			GameObject talk = Solid (Make ("OldMan", 0, 1), 2, 2, true);
			dialogue = talk.AddComponent<DialougeController> ();
			dialogue.speechBubbleSprite = Add<SpriteRenderer> ("Bubble");
			dialogue.speechBubbleSprite.color = new Color (1, 1, 1, 0);
			dialogue.speechBubbleText = Add<Text> ("BubbleText");
			dialogue.speechBubbleText.color = new Color (0, 0, 0, 0);
			dialogue.fadeSpeed = 0.05f;
			OldManController oldMan = talk.AddComponent<OldManController> ();
			oldMan.dialouge = dialogue;
			oldMan.Checkpoints = spots;
			Run (0.05f);
			Near (spots [i].position, talk.transform.position);
			Assert.Equal ("pw.OldManBegins_" + Math.Max (i, 1), dialogue.key);
		}
		Assert.StartsWith ("You beat Death!", dialogue.speechBubbleText.text);
		Assert.DoesNotContain ("Exception", log.ToString ());
		// At x 15 the wizard is beside the last old man at spots[5]. With fadeSpeed 0.05, 0.5 s
		// there fades the bubble fully in, and 0.5 s away fades it fully out.
		wizard.transform.position = new Vector3 (15, 1);
		Run (0.5f);
		Assert.True (dialogue.speechBubbleSprite.color.a >= 1 && dialogue.speechBubbleText.color.a >= 1);
		wizard.transform.position = new Vector3 (-10, 1);
		Run (0.5f);
		Assert.True (dialogue.speechBubbleSprite.color.a <= 0 && dialogue.speechBubbleText.color.a <= 0);
		// A quarter-second visit followed by leaving must still end fully faded out.
		wizard.transform.position = new Vector3 (15, 1);
		Run (0.25f);
		wizard.transform.position = new Vector3 (-10, 1);
		Run (1);
		Assert.True (dialogue.speechBubbleSprite.color.a <= 0 && dialogue.speechBubbleText.color.a <= 0);

		// Under fr-FR the sign is still expected to show the English line for key _1.
		CultureInfo.CurrentUICulture = new CultureInfo ("fr-FR");
		TextFromDialougSystem sign = Add<TextFromDialougSystem> ("Sign");
		sign.text = Add<Text> ("SignText");
		sign.key = "pw.OldManBegins_1";
		Run (0.05f);
		Assert.StartsWith ("Welcome, young wizard!", sign.text.text);
	}

	static AutoTileSetSprite Tile (float x, Sprite[] set)
	{
		GameObject go = Solid (Make ("Tile", x, 0));
		go.layer = 8;
		AutoTileSetSprite tile = go.AddComponent<AutoTileSetSprite> ();
		tile.tileSet = set;
		tile.layer = GroundMask;
		return tile;
	}

	[Fact]
	public void J39_TilesPickTheirSpriteFromTheirNeighboursAndUpdateWhenMoved ()
	{
		// Each tile's sprite index depends on its neighbours. Three in a row give 28, 24 and 26,
		// and a fourth makes both inner tiles 24.
		Sprite[] set = Enumerable.Range (0, 48).Select (i => new Sprite ()).ToArray ();
		AutoTileSetSprite[] tiles = { Tile (0, set), Tile (1, set), Tile (2, set) };
		Run (0.05f);
		Assert.Equal (new [] { set [28], set [24], set [26] }, tiles.Select (t => t.GetComponent<SpriteRenderer> ().sprite));
		tiles = tiles.Append (Tile (3, set)).ToArray ();
		Run (0.1f);
		Assert.Equal (new [] { set [28], set [24], set [24], set [26] }, tiles.Select (t => t.GetComponent<SpriteRenderer> ().sprite));
		// A moved tile snaps to the nearest half unit, so (5.26, 0.1) becomes (5.5, 0). Standing
		// alone there it takes sprite 30, and tile 2 becomes an end again with 26.
		tiles [3].transform.position = new Vector3 (5.26f, 0.1f);
		Run (0.1f);
		Assert.Equal (new Vector3 (5.5f, 0), tiles [3].transform.position);
		Assert.Equal (new [] { set [28], set [24], set [26], set [30] }, tiles.Select (t => t.GetComponent<SpriteRenderer> ().sprite));
	}

	[Fact]
	public void J40_OcclusionSpriteFadesOutWhileTheWizardIsInside ()
	{
		// Gravity is off so the wizard stays wherever the test puts it.
		WizardController wizard = Wizard (-10, 1);
		wizard.GetComponent<Rigidbody2D> ().gravityScale = 0;
		SpriteRenderer roof = Solid (Make ("Roof", 0, 1), 2, 2).AddComponent<OcclussionSprite> ().GetComponent<SpriteRenderer> ();
		OcclussionSprite tree = Solid (Make ("Tree", 6, 1), 2, 2).AddComponent<OcclussionSprite> ();
		tree.smoothTransition = false;
		Run (0.1f);
		wizard.transform.position = new Vector3 (0, 1);
		Run (0.5f);
		// The roof fades smoothly: about half gone 0.5 s after the wizard enters, nearly gone
		// after 1.2 s, and back above 0.95 after 1.2 s away.
		Assert.InRange (roof.color.a, 0.3f, 0.7f);
		Run (0.7f);
		Assert.True (roof.color.a < 0.05f);
		wizard.transform.position = new Vector3 (6, 1);
		Run (1.2f);
		Assert.True (roof.color.a > 0.95f);
		// With smoothTransition off, the tree's renderer is simply switched off and on.
		Assert.False (tree.spriteRenderer.enabled);
		wizard.transform.position = new Vector3 (-10, 1);
		Run (0.05f);
		Assert.True (tree.spriteRenderer.enabled);
	}

	[Fact]
	public void J41_GroundSwapperAndFitToGridWorkOnlyWhenEnabled ()
	{
		GameObject ground = Make ("Ground");
		GroundSpriteSwapper swapper = Add<GroundSpriteSwapper> ("Tile", 3, 0);
		SpriteRenderer tile = swapper.gameObject.AddComponent<SpriteRenderer> ();
		swapper.groundSprites = new [] { new Sprite (), new Sprite () };
		swapper.switchSprite = swapper.group = true;
		FitToGrid fit = Add<FitToGrid> ("Box", 1.3f, 2.74f);
		// Both scripts start disabled, so the first run changes nothing.
		Run (0.05f);
		Assert.True (swapper.switchSprite && tile.sprite == null);
		Assert.Equal (new Vector3 (1.3f, 2.74f), fit.transform.position);
		swapper.enabled = fit.enabled = true;
		Run (0.05f);
		// Once enabled, the swapper picks sprite 1 and moves under the Ground object. FitToGrid
		// snaps (1.3, 2.74) to the nearest half units, (1.5, 2.5).
		Assert.Equal (swapper.groundSprites [1], tile.sprite);
		Assert.Equal (ground.transform, swapper.transform.parent);
		Assert.Equal (new Vector3 (1.5f, 2.5f), fit.transform.position);
		// Setting switchSprite again swaps to the other sprite.
		swapper.switchSprite = true;
		Run (0.05f);
		Assert.Equal (swapper.groundSprites [0], tile.sprite);
	}

	[Fact]
	public void J41_DecorationsTurnAndScrollAndTheCreditsReturnToTown ()
	{
		Rotate sun = Add<Rotate> ("Sun");
		sun.angle = new Vector3 (0, 0, 90);
		sun.speed = 2;
		CreditsScroll credits = Add<CreditsScroll> ("Credits");
		Run (1);
		// 90 degrees at speed 2 over 1 s gives 180, and the credits rise 1 unit per second.
		Assert.Equal (180f, sun.transform.eulerAngles.z, 1);
		Assert.Equal (1f, credits.transform.position.y, 2);
		credits.gameObject.AddComponent<CreditsController> ().QuitCredits ();
		Run (0.05f);
		// QuitCredits returns to the Town scene.
		Assert.Equal ("Town", Application.loadedLevelName);
	}
}
