// The host's part, which Unity plays in the game: it gives the engine stand-in the build list,
// builds the first level the way its scene would hold it (blank art) and runs frames as a player
// would play: walk right, shoot the slime, pick up the coins and open the exit door.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the game's first level without Unity, as a player would. Main names the build scenes and
/// hooks scene loading so that BuildLevel1 builds Level1's objects in code. It then queues scene 1,
/// runs one empty frame to load it, and steers the wizard frame by frame by setting the Horizontal
/// axis and pressing keys. Make, Solid and Panel are the small builders the level is laid out with.
/// Prefabs sit under an inactive object, and the run ends by quitting and printing the saved coins.
/// </summary>
static class Program
{
	const int groundLayer = 8;
	static Sprite s_blank = new Sprite ();

	static void Main ()
	{
		EngineLoop.buildScenes = new Dictionary<int, string> { { 0, "Title" }, { 1, "Level1" }, { 2, "Level2" }, { 46, "LevelSelect" } };
		SceneManager.sceneLoaded += (scene, mode) => {
			Console.WriteLine ("== scene loaded: " + scene.name + " (level 2 unlocked: " + (PlayerPrefs.GetInt ("UnlockedLevel_2") == 1) + ")");
			if (scene.name == "Level1")
				BuildLevel1 ();
		};
		Application.LoadLevel (1);
		// A zero-length frame runs no fixed step, since 0 + 0.02 is past the target of 0, and ends
		// by loading the queued scene 1, which builds the level, so the UI object can be found
		// next.
		EngineLoop.Frame (0);

		MainUIController ui = GameObject.Find ("UI").GetComponent<MainUIController> ();
		float frame = 1f / 60f, time = 0f, nextShot = 0f;
		bool slimeDead = false;
		GameObject coin = null;
		// At most 60 × 40 = 2400 frames, about 40 s of game time, and the loop stops as soon as a
		// scene other than Level1 is loaded.
		for (int i = 0; i < 60 * 40 && Application.loadedLevelName == "Level1"; i++) {
			// With fixed steps of 0.02 s, a 1/60 s frame gets one fixed step on five frames of
			// every six: none at 0.0167 s, then one each at 0.0333, 0.05, 0.0667, 0.0833 and 0.1
			// s.
			EngineLoop.Frame (frame);
			time += frame;
			if (PixelData.paused) {
				Console.WriteLine ("-- first time in game: the player closes the control-size panel");
				ui.CloseButtonSizePanel ();
			}
			WizardController wizard = WizardController.instance;
			GameObject slime = GameObject.Find ("Slime");
			if (slime != null) {
				// Walk up to the slime and shoot it.
				float distance = slime.transform.position.x - wizard.transform.position.x;
				// Full speed right while more than 4 units short of the slime, else stand still:
				// at distance 5 the axis is 1, at 3 it is 0, and once past the slime, with a
				// negative distance, it is 0 too.
				EngineLoop.SetAxis ("Horizontal", distance > 4 ? 1 : 0);
				// Fires within 6 units at most once per 0.3 s of host time, and the Space press
				// reaches Input.GetKeyDown only in the next frame.
				if (distance < 6 && time > nextShot) {
					EngineLoop.PressKey (KeyCode.Space);
					nextShot = time + 0.3f;
				}
			} else {
				// Go after the coins it dropped, then on to the door.
				if (!slimeDead)
					Console.WriteLine ("-- the slime is dead and drops its coins");
				slimeDead = true;
				// Only copies made by Instantiate carry the (Clone) suffix, so this looks for a
				// dropped coin and not for the placed one named Coin at x 12.
				coin = GameObject.Find ("Coin(Clone)");
				EngineLoop.SetAxis ("Horizontal", coin == null || coin.transform.position.x > wizard.transform.position.x ? 1 : -1);
			}
			if (i == 40)
				EngineLoop.PressKey (KeyCode.W);
			if (i % 30 == 0)
				Console.WriteLine (string.Format ("t={0,5:F2}  wizard at {1}  life {2}  coins {3}  deaths {4}  door button {5}", time, wizard.transform.position,
					ui.lifeText.text, ui.coinText.text, ui.deathText.text, ui.doorButton.activeSelf ? "shown" : "hidden"));
			// Waits for the door button and for the last coin search to find nothing; that search
			// runs only once the slime is gone, so before then coin stays null.
			if (ui.doorButton.activeSelf && coin == null) {
				Console.WriteLine ("-- the door button shows: the player opens the door");
				ui.OpenDoor ();
				// An extra frame right after OpenDoor advances game time but not the host's time
				// variable, which then lags by 1/60 s.
				EngineLoop.Frame (frame);
			}
		}
		Application.Quit ();
		Console.WriteLine ("coins saved: " + PlayerPrefs.GetInt ("Coins"));
	}

	static GameObject Make (string name, float x, float y, Transform parent = null)
	{
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		go.transform.position = new Vector3 (x, y);
		return go;
	}

	/// <summary>
	/// Adds a box collider and a blank sprite; with the sprite set, the renderer's bounds are one
	/// unit times the scale, so camera visibility checks can reach the object.
	/// </summary>
	static GameObject Solid (GameObject go, float w, float h, bool trigger = false)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (w, h);
		box.isTrigger = trigger;
		go.AddComponent<SpriteRenderer> ().sprite = s_blank;
		return go;
	}

	static void BuildLevel1 ()
	{
		Make ("PlayerPrefsCheck", 0, 0).AddComponent<PlayerPrefsCheck> ();
		foreach (string sound in new [] { "Jump", "Shoot", "Hurt", "Laugh1", "Laugh2", "Laugh3", "EnemyHurt", "CoinSound" })
			Make (sound, 0, 0).AddComponent<AudioSource> ().clip = new AudioClip ();
		// 33 ground tiles from x -6 to 26 at y 0, on layer 8; the walls below close both ends from
		// y 1 to 3.
		for (int x = -6; x <= 26; x++)
			Solid (Make ("Ground", x, 0), 1, 1).layer = groundLayer;
		for (int y = 1; y <= 3; y++) {
			Solid (Make ("Wall", -6, y), 1, 1).layer = groundLayer;
			Solid (Make ("Wall", 26, y), 1, 1).layer = groundLayer;
		}

		// Prefabs sit under an inactive object, as prefab assets don't run in a scene.
		GameObject prefabs = Make ("Prefabs", 0, -50);
		// The engine loop skips objects under this inactive parent, but Instantiate copies a
		// child's own active flag and gives the copy no parent, so clones run.
		prefabs.SetActive (false);
		GameObject particles = Make ("Particles", 0, -50, prefabs.transform);
		particles.AddComponent<ParticleSystem> ().duration = 0.5f;
		GameObject projectile = Make ("Projectile", 0, -50, prefabs.transform);
		projectile.AddComponent<Projectile> ().onHitParticles = particles;
		projectile.GetComponent<Rigidbody2D> ().gravityScale = 0;
		projectile.transform.localScale = new Vector3 (0.3f, 0.3f, 1);
		projectile.AddComponent<SpriteRenderer> ().sprite = s_blank;
		GameObject coin = Make ("Coin", 0, -50, prefabs.transform);
		Coin coinScript = Solid (coin, 0.5f, 0.5f).AddComponent<Coin> ();
		coinScript.activationDelay = 0.5f;
		coinScript.particlesPrefab = particles;
		coin.AddComponent<BoxCollider2D> ().size = new Vector2 (0.5f, 0.5f);
		coin.AddComponent<Rigidbody2D> ();
		GameObject wizard = Make ("Wizard", 0, -50, prefabs.transform);
		wizard.tag = "Player";
		WizardController controller = Solid (wizard, 0.4f, 1).AddComponent<WizardController> ();
		wizard.AddComponent<Rigidbody2D> ();
		wizard.AddComponent<Animator> ();
		controller.maxSpeed = 4;
		controller.jumpForce = 400;
		controller.doubleJump = true;
		// 1 << 8 = 256, a mask holding only layer 8, which every ground and wall tile is on.
		controller.groundLayers = 1 << groundLayer;
		controller.projectile = projectile;
		WizardLife life = wizard.AddComponent<WizardLife> ();
		life.health = 3;
		life.particlesPrefab = particles;

		Make ("WizardSpawner", 0, 1.5f).AddComponent<WizardSpawner> ().wizardPrefabs.Add (wizard);
		Solid (Make ("Coin", 12, 1), 0.5f, 0.5f).AddComponent<Coin> ().particlesPrefab = particles;
		GameObject slime = Make ("Slime", 9, 1);
		slime.tag = "Enemy";
		SlimeController slimeScript = Solid (slime, 0.8f, 0.8f).AddComponent<SlimeController> ();
		slime.AddComponent<BoxCollider2D> ().isTrigger = true;
		slimeScript.health = 2;
		slimeScript.maxSpeed = 1;
		slimeScript.groundLayers = 1 << groundLayer;
		slimeScript.coinPrefab = coin;
		slimeScript.particlesPrefab = particles;
		slimeScript.particlesOnDeath = true;
		GameObject lantern = Make ("Lantern", 14, 1);
		Solid (lantern, 1, 2, true).AddComponent<Checkpoint> ();
		Make ("Glow", 14, 1.5f, lantern.transform).AddComponent<ParticleSystem> ();
		GameObject door = Make ("ExitDoor", 22, 1.5f);
		Door doorScript = Solid (door, 1, 2, true).AddComponent<Door> ();
		doorScript.levelExit = true;
		doorScript.levelID = 46;
		Make ("DoorLock", 22, 1.5f, door.transform).AddComponent<SpriteRenderer> ().sprite = s_blank;
		// With the camera's defaults (orthographic size 5, aspect 16/9) it sees 5 units above and
		// below its position and about 8.9 to each side.
		GameObject camera = Make ("Main Camera", 0, 1);
		camera.AddComponent<Camera> ();
		camera.AddComponent<CameraController> ();

		GameObject canvas = Make ("UI", 0, 0);
		MainUIController ui = canvas.AddComponent<MainUIController> ();
		ui.pausePanel = Make ("PausePanel", 0, 0, canvas.transform);
		ui.pausePanel.AddComponent<Animator> ();
		ui.settingsPanel = Panel ("SettingsPanel", canvas);
		ui.firstTimeInTownPanel = Panel ("FirstTimeInTownPanel", canvas);
		ui.firstTimeInGamePanel = Panel ("FirstTimeInGamePanel", canvas);
		ui.buttonSizePanel = Panel ("ButtonSizePanel", canvas);
		ui.circusPanel = Panel ("CircusPanel", canvas);
		ui.firstTimeInCircusPanel = Panel ("FirstTimeInCircusPanel", canvas);
		ui.sorryChallengePanel = Panel ("SorryChallengePanel", canvas);
		ui.notHappyWithButtonSizePanel = Panel ("NotHappyWithButtonSizePanel", canvas);
		ui.newWizardPanel = Panel ("NewWizardPanel", canvas);
		ui.doorButton = Panel ("DoorButton", canvas);
		ui.lifeText = Make ("LifeText", 0, 0, canvas.transform).AddComponent<Text> ();
		ui.coinText = Make ("CoinText", 0, 0, canvas.transform).AddComponent<Text> ();
		ui.deathText = Make ("DeathText", 0, 0, canvas.transform).AddComponent<Text> ();
		ui.muteButtonImage = Make ("MuteButton", 0, 0, canvas.transform).AddComponent<Image> ();
		ui.buttonSizeScrollBar = Make ("ButtonSizeScrollbar", 0, 0, canvas.transform).AddComponent<Scrollbar> ();
		ui.buttonSizeScrollBar2 = Make ("ButtonSizeScrollbar2", 0, 0, canvas.transform).AddComponent<Scrollbar> ();
		ui.buttonSizeScrollBar2.value = 0.5f;
		ui.leftControlls = Make ("LeftControls", 0, 0, canvas.transform).AddComponent<RectTransform> ();
		ui.rightControlls = Make ("RightControls", 0, 0, canvas.transform).AddComponent<RectTransform> ();
		ui.leftTestControlls = Make ("LeftTestControls", 0, 0, canvas.transform).AddComponent<RectTransform> ();
		ui.rightTestControlls = Make ("RightTestControls", 0, 0, canvas.transform).AddComponent<RectTransform> ();
		ui.leftTestControlls2 = Make ("LeftTestControls2", 0, 0, canvas.transform).AddComponent<RectTransform> ();
		ui.rightTestControlls2 = Make ("RightTestControls2", 0, 0, canvas.transform).AddComponent<RectTransform> ();
	}

	static GameObject Panel (string name, GameObject canvas)
	{
		GameObject panel = Make (name, 0, 0, canvas.transform);
		panel.SetActive (false);
		return panel;
	}
}
