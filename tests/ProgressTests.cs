/*
 * Checks saving and start-up: defaults written on first launch and reloaded on a later run, the
 * title screen's play and cheat buttons, the splash screen's timed fade and scene change, and
 * where the spawner puts the chosen wizard. Each test builds objects with SceneTest helpers, runs
 * frames, then reads PlayerPrefs, PixelData statics, the loaded level or positions.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : SceneTest
{
	[Fact]
	public void J1_FirstLaunchSetsUpAndALaterRunLoadsTheSave ()
	{
		PlayerPrefsCheck check = Add<PlayerPrefsCheck> ("PlayerPrefsCheck");
		Run (0.1f);
		// First launch is expected to unlock levels 1, 42 to 46 and 50 but not 2, with the first
		// wizard on and the second off.
		foreach (int level in new [] { 1, 42, 43, 44, 45, 46, 50 })
			Assert.Equal (1, PlayerPrefs.GetInt ("UnlockedLevel_" + level));
		Assert.Equal (0, PlayerPrefs.GetInt ("UnlockedLevel_2"));
		Assert.Equal (new [] { true, false }, PixelData.LoadWizards ().GetRange (0, 2));
		// The check object removes itself once done, so Unity's null comparison holds.
		Assert.True (check == null);

		PixelData.coins = 120;
		PixelData.deaths = 3;
		PixelData.muteAudio = true;
		PixelData.selectedWizard = 2;
		PixelData.Save ();
		// PlayerPrefs must survive this reset. Zeroing the statics afterwards makes the next
		// assertion prove that the values came back from the save and were not left in memory.
		EngineLoop.Reset ();
		PixelData.coins = PixelData.deaths = PixelData.selectedWizard = 0;
		PixelData.muteAudio = false;
		Add<PlayerPrefsCheck> ("PlayerPrefsCheck");
		Run (0.1f);
		Assert.Equal (new object [] { 120, 3, true, 2, 1 }, new object [] { PixelData.coins, PixelData.deaths, PixelData.muteAudio, PixelData.selectedWizard, PixelData.unlockedLevels [1] });
	}

	[Fact]
	public void J2_TitleStartsLevelOneOrTheHubAndTheCheatWorksOnce ()
	{
		TitleUIController title = Add<TitleUIController> ("Title");
		Run (0.1f);
		title.GameButton ();
		Run (0.1f);
		// With only the first-launch levels unlocked, the play button opens build index 1. Once
		// level 2 is unlocked it opens 46, which the build table maps to LevelSelect.
		Assert.Equal (1, Application.loadedLevel);
		PixelData.UnlockLevel (2);
		title.GameButton ();
		Run (0.1f);
		Assert.Equal (46, Application.loadedLevel);

		// Twenty-four presses change nothing. The twenty-fifth unlocks levels (0 and 49 are
		// checked) and sets 10000 coins. A later press leaves coins at 5, so the cheat fires only
		// once.
		for (int i = 0; i < 24; i++)
			title.CheatButtonPressed ();
		Assert.Equal (0, PlayerPrefs.GetInt ("UnlockedLevel_30"));
		title.CheatButtonPressed ();
		Assert.Equal (new [] { 1, 1, 10000 }, new [] { PlayerPrefs.GetInt ("UnlockedLevel_0"), PlayerPrefs.GetInt ("UnlockedLevel_49"), PlayerPrefs.GetInt ("Coins") });
		PixelData.coins = 5;
		title.CheatButtonPressed ();
		Assert.Equal (5, PixelData.coins);
	}

	[Fact]
	public void J3_SplashFadesInAfterOneSecondAndLoadsItsDestinationAfterFour ()
	{
		SplashScreenHandler splash = Add<SplashScreenHandler> ("Splash");
		splash.image = Add<Image> ("Logo");
		splash.image.color = new Color (1, 1, 1, 0);
		splash.destination = "Title";
		// At 60 frames per second, 0.95 s is 57 frames, still before the fade. By 1.45 s alpha is
		// partway up, at 3.85 s the scene is still Level1, and by 4.05 s it is Title.
		Run (0.95f);
		Assert.Equal (0f, splash.image.color.a);
		Run (0.5f);
		Assert.InRange (splash.image.color.a, 0.1f, 0.5f);
		Run (2.4f);
		Assert.Equal ("Level1", Application.loadedLevelName);
		Run (0.2f);
		Assert.Equal ("Title", Application.loadedLevelName);
	}

	/// <summary>
	/// Builds a full wizard at (0, -50) and moves it under the inactive prefab holder, so it only
	/// serves as a template for the spawner.
	/// </summary>
	static GameObject WizardPrefab (string name)
	{
		GameObject wizard = Wizard (0, -50).gameObject;
		wizard.name = name;
		wizard.transform.parent = Prefab ("Wizards").transform;
		return wizard;
	}

	[Fact]
	public void J4_SpawnerPlacesTheSelectedWizardAtItsCheckpointOrTheSavedSpot ()
	{
		PixelData.selectedWizard = 1;
		WizardSpawner spawner = Add<WizardSpawner> ("Spawner", 3, 2);
		spawner.wizardPrefabs.AddRange (new [] { WizardPrefab ("RedWizard"), WizardPrefab ("BlueWizard") });
		Run (0.02f);
		// With selectedWizard 1 the second template is expected at the spawner's own spot, and a
		// levelStart line is expected in the captured output.
		Near (new Vector3 (3, 2), GameObject.Find ("BlueWizard").transform.position);
		Assert.Contains ("levelStart: Level1", log.ToString ());

		// In Town, the saved TownX and TownY take precedence over the spawner's position.
		Load ("Town");
		PlayerPrefs.SetFloat ("TownX", 7);
		PlayerPrefs.SetFloat ("TownY", 4);
		Add<WizardSpawner> ("Spawner", 3, 2).wizardPrefabs.AddRange (new [] { WizardPrefab ("RedWizard"), WizardPrefab ("BlueWizard") });
		Run (0.02f);
		Near (new Vector3 (7, 4), GameObject.Find ("BlueWizard").transform.position);
	}
}
