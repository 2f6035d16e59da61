// Scene building shared by the tests: each test starts from a reset engine and empty PlayerPrefs,
// builds the objects its scene would hold (prefabs under an inactive object, blank art) and runs
// frames as the host does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class SceneTest
{
	/// <summary>
	/// This is the bit for layer 8. Floor, Wall and the tile builder put blocks on layer 8, so the
	/// masks given to wizards and enemies match them.
	/// </summary>
	protected const int GroundMask = 1 << 8;
	/// <summary>
	/// The constructor redirects console output here, so tests can search it for lines such as
	/// levelStart or playerDies.
	/// </summary>
	protected readonly StringWriter log = new StringWriter ();
	/// <summary>
	/// These are cached across tests. Each getter rebuilds its object when the implicit bool test
	/// reports it null or destroyed.
	/// </summary>
	static GameObject s_prefabs, s_particles, s_coin;

	/// <summary>
	/// Runs once before the first test instance and gives this process its own PlayerPrefs file
	/// name in the temp folder, keyed by process id.
	/// </summary>
	static SceneTest ()
	{
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", Path.Combine (Path.GetTempPath (), "scene-tests-" + Environment.ProcessId + ".json"));
	}

	protected SceneTest ()
	{
		// xUnit makes a new instance per test, so this runs before each one. The order is engine
		// reset, then prefs wiped, then static game state zeroed by hand. Since that state is
		// static, parallel runs are disabled.
		EngineLoop.Reset ();
		PlayerPrefs.DeleteAll ();
		Console.SetOut (log);
		PixelData.paused = PixelData.muteAudio = false;
		PixelData.coins = PixelData.deaths = PixelData.selectedWizard = 0;
		WizardController.moveLeft = WizardController.moveRight = false;
		GameData.coinAmounts.Clear ();
		// Maps build index to scene name. Application.loadedLevel and the level IDs in tests
		// resolve through it, e.g. 45 is Town and 46 is LevelSelect.
		EngineLoop.buildScenes = new Dictionary<int, string> { { 0, "Title" }, { 1, "Level1" }, { 2, "Level2" }, { 42, "Shop" },
			{ 45, "Town" }, { 46, "LevelSelect" }, { 50, "RandomCircusLevel" } };
		// Every test therefore starts in Level1, build index 1.
		Load ("Level1");
	}

	protected static void Load (string scene)
	{
		Application.LoadLevel (scene);
		// A zero-length frame right after the request means the scene has switched before the
		// caller adds objects to it.
		EngineLoop.Frame (0);
	}

	protected static void Run (float seconds)
	{
		// Steps fixed 1/60 s frames, with the count rounded from seconds × 60: 0.1 gives 6 frames,
		// 0.05 gives 3, and 0.02 gives 1 (1.2 rounds down).
		for (int i = 0; i < Math.Round (seconds * 60); i++)
			EngineLoop.Frame (1f / 60f);
	}

	protected static GameObject Make (string name, float x = 0, float y = 0, Transform parent = null)
	{
		GameObject go = new GameObject (name);
		// The parent is set before the position, so x and y are world coordinates even under a
		// parent.
		go.transform.parent = parent;
		go.transform.position = new Vector3 (x, y);
		return go;
	}

	protected static T Add<T> (string name, float x = 0, float y = 0) where T : Component
	{
		return Make (name, x, y).AddComponent<T> ();
	}

	protected static GameObject Solid (GameObject go, float w = 1, float h = 1, bool trigger = false)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (w, h);
		box.isTrigger = trigger;
		go.AddComponent<SpriteRenderer> ().sprite = new Sprite ();
		return go;
	}

	/// <summary>
	/// The range is inclusive, one 1×1 block per unit: Floor(-5, 5) lays 11 blocks centred on y,
	/// with their tops at y + 0.5.
	/// </summary>
	protected static void Floor (int from, int to, int y = 0)
	{
		for (int x = from; x <= to; x++)
			Solid (Make ("Ground", x, y)).layer = 8;
	}

	protected static void Wall (int x, int from, int to)
	{
		for (int y = from; y <= to; y++)
			Solid (Make ("Wall", x, y)).layer = 8;
	}

	/// <summary>
	/// The holder is created inactive, so every template under it stays inactive in the hierarchy.
	/// Only instantiated copies run, and Count skips the templates.
	/// </summary>
	protected static GameObject Prefab (string name)
	{
		if (!s_prefabs) {
			s_prefabs = Make ("Prefabs", 0, -100);
			s_prefabs.SetActive (false);
		}
		return Make (name, 0, -100, s_prefabs.transform);
	}

	protected static GameObject Particles ()
	{
		if (!s_particles) {
			s_particles = Prefab ("Particles");
			s_particles.AddComponent<ParticleSystem> ().duration = 0.5f;
		}
		return s_particles;
	}

	protected static GameObject CoinPrefab ()
	{
		if (!s_coin) {
			s_coin = Solid (Prefab ("Coin"), 0.5f, 0.5f);
			s_coin.AddComponent<Coin> ().particlesPrefab = Particles ();
			s_coin.AddComponent<BoxCollider2D> ().size = new Vector2 (0.5f, 0.5f);
			s_coin.AddComponent<Rigidbody2D> ();
		}
		return s_coin;
	}

	protected static GameObject Shot<T> (string name = "Shot") where T : Component
	{
		GameObject shot = Solid (Prefab (name), 0.1f, 0.1f);
		// Reuses a Rigidbody2D if one is present after adding the component, otherwise adds one.
		// Gravity is turned off either way so shots fly level.
		shot.AddComponent<T> ();
		(shot.GetComponent<Rigidbody2D> () ?? shot.AddComponent<Rigidbody2D> ()).gravityScale = 0;
		return shot;
	}

	protected static void Sounds ()
	{
		// The Hurt lookup stops repeated Wizard and Enemy calls from creating a second set of the
		// eight sources.
		if (!GameObject.Find ("Hurt"))
			foreach (string sound in new [] { "Jump", "Shoot", "Hurt", "Laugh1", "Laugh2", "Laugh3", "EnemyHurt", "CoinSound" })
				Add<AudioSource> (sound).clip = new AudioClip ();
	}

	protected static AudioSource Sound (string name)
	{
		return GameObject.Find (name).GetComponent<AudioSource> ();
	}

	protected static WizardController Wizard (float x = 0, float y = 1)
	{
		Sounds ();
		// Creates an object named Checkpoint at the start spot. Tests find it by name and move it
		// to set the respawn spot.
		Make ("Checkpoint", x, y);
		GameObject go = Solid (Make ("Wizard", x, y), 0.4f, 1);
		go.tag = "Player";
		WizardController wizard = go.AddComponent<WizardController> ();
		go.AddComponent<Rigidbody2D> ();
		go.AddComponent<Animator> ();
		wizard.maxSpeed = 4;
		wizard.jumpForce = 400;
		wizard.groundLayers = GroundMask;
		wizard.projectile = Shot<Projectile> ("Projectile");
		WizardLife life = go.AddComponent<WizardLife> ();
		life.health = 3;
		life.particlesPrefab = Particles ();
		return wizard;
	}

	protected static T Enemy<T> (float x, float y, string name = null) where T : EnemyController
	{
		Sounds ();
		// The default name drops "Controller" from the type name, e.g. SlimeController becomes
		// Slime.
		GameObject go = Solid (Make (name ?? typeof(T).Name.Replace ("Controller", ""), x, y), 0.8f, 0.8f);
		go.tag = "Enemy";
		T enemy = go.AddComponent<T> ();
		enemy.health = 3;
		enemy.maxSpeed = 1;
		enemy.coinPrefab = CoinPrefab ();
		// Only types with a public groundLayers field get the mask. Reflection leaves other enemy
		// types alone.
		FieldInfo ground = typeof(T).GetField ("groundLayers");
		if (ground != null)
			ground.SetValue (enemy, (LayerMask)GroundMask);
		return enemy;
	}

	/// <summary>
	/// Gives a script's public GameObject, Text, Image, Scrollbar and RectTransform fields objects of
	/// their own under the script's object, the GameObjects inactive, as a scene would wire them.
	/// </summary>
	protected static void Wire (MonoBehaviour script)
	{
		foreach (FieldInfo f in script.GetType ().GetFields ()) {
			// Static fields are shared by all instances and are left untouched.
			if (f.IsStatic)
				continue;
			// GameObjects start inactive, like hidden panels and buttons, so a test can see a
			// script switch them on.
			if (f.FieldType == typeof(GameObject)) {
				GameObject go = Make (f.Name, 0, 0, script.transform);
				go.SetActive (false);
				f.SetValue (script, go);
			} else if (typeof(Component).IsAssignableFrom (f.FieldType) && f.FieldType.Assembly == typeof(Text).Assembly)
				f.SetValue (script, Make (f.Name, 0, 0, script.transform).AddComponent (f.FieldType));
		}
	}

	protected static MainUIController UI (bool firstTime = false)
	{
		// Unless a first run is wanted, FirstTimeInGame is set before the component exists, so its
		// start-up already finds the key.
		if (!firstTime)
			PlayerPrefs.SetInt ("FirstTimeInGame", 1);
		MainUIController ui = Add<MainUIController> ("UI");
		Wire (ui);
		ui.pausePanel.AddComponent<Animator> ();
		ui.buttonSizeScrollBar.value = ui.buttonSizeScrollBar2.value = 0.5f;
		return ui;
	}

	protected static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True ((expected - actual).magnitude < tolerance, "expected " + expected + ", was " + actual);
	}

	protected static int Count (string name)
	{
		// Only objects active in the hierarchy count, so templates under the inactive holder are
		// excluded; Count("Particles(Clone)") counts spawned copies only.
		return EngineLoop.objects.Count (go => go.name == name && go.activeInHierarchy);
	}

	protected static List<T> All<T> () where T : Component
	{
		return EngineLoop.Active<T> ().ToList ();
	}
}
