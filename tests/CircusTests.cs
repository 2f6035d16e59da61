/*
 * Tests the circus challenges through MainUIController. Circus builds the scene first: a floor, a
 * wizard and three panels. It then adds a level generator over three section prefabs and a solid
 * end piece carrying EndOfCircusChallenge, plus a weightless spike wall at x -10, wires them into
 * the controller and runs briefly. Tests start challenges and check the sections built, the end's
 * x, the wall's speed, the daily gate kept in PlayerPrefs, and the coins and panels after
 * finishing or dying.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CircusTests : SceneTest
{
	static MainUIController Circus ()
	{
		Load ("RandomCircusLevel");
		Floor (-15, 5);
		Wizard (0, 1);
		foreach (string panel in new [] { "CircusStartPanel", "CircusFailedPanel", "CircusSuccessPanel" })
			Make (panel);
		LevelGenerator generator = Add<LevelGenerator> ("LevelGenerator");
		generator.levelSections = new [] { Prefab ("SectionA"), Prefab ("SectionB"), Prefab ("SectionC") };
		generator.endSection = Solid (Prefab ("End"), 1, 4, true);
		generator.endSection.AddComponent<EndOfCircusChallenge> ();
		SpikeWall wall = Enemy<SpikeWall> (-10, 1, "SpikesWall");
		// Zero gravity holds the wall at y 1, so it can be compared with (-10, 1) exactly.
		wall.GetComponent<Rigidbody2D> ().gravityScale = 0;
		wall.startPoint = Make ("WallStart", -10, 1).transform;
		Add<CircusLevelController> ("Circus");
		MainUIController ui = UI ();
		ui.levelGenerator = generator;
		ui.spikeWall = wall;
		Run (0.05f);
		return ui;
	}

	/// <summary>
	/// Copies carry the "(Clone)" suffix, so this counts built sections of any of the three kinds.
	/// </summary>
	static int Sections ()
	{
		return Count ("SectionA(Clone)") + Count ("SectionB(Clone)") + Count ("SectionC(Clone)");
	}

	[Theory]
	[InlineData ("Gold", 12, 1f)]
	[InlineData ("Silver", 6, 0.75f)]
	[InlineData ("Bronze", 3, 0.5f)]
	public void J46_ChallengeBuildsItsSectionsOncePerDay (string challenge, int sections, float speed)
	{
		MainUIController ui = Circus ();
		Assert.True (ui.circusPanel.activeSelf);
		// The method is found by name, so "Gold" calls StartGoldChallenge.
		Action start = () => typeof(MainUIController).GetMethod ("Start" + challenge + "Challenge").Invoke (ui, null);
		start ();
		Run (0.05f);
		Assert.Equal (sections, Sections ());
		// The end is expected at sections * 30, e.g. Gold: 12 * 30 = 360.
		Assert.Equal (sections * 30f, GameObject.Find ("End(Clone)").transform.position.x);
		Assert.Equal (speed, ui.spikeWall.spikeMoveSpeed);
		Assert.Equal (challenge.ToLower (), CircusLevelController.currentChallenge);
		Assert.False (ui.circusPanel.activeSelf);
		// A second start on the same day must show the sorry panel instead of building.
		start ();
		Assert.True (ui.sorryChallengePanel.activeSelf);
		ui.CloseSorryDailyPanel ();
		// Marking the challenge as last played yesterday, e.g. under the key LastDateGoldPlayed,
		// lets the third start through.
		PlayerPrefs.SetString ("Last" + "Date" + challenge + "Played", DateTime.Today.AddDays (-1).Date.ToString ());
		start ();
		Assert.False (ui.sorryChallengePanel.activeSelf);
	}

	[Fact]
	public void J46_PracticeBuildsTenSectionsAtAnyTime ()
	{
		MainUIController ui = Circus ();
		// Practice has no daily gate: two starts build 10 sections each, 20 in all.
		ui.StartPracticeChallenge ();
		ui.StartPracticeChallenge ();
		Run (0.05f);
		Assert.Equal (20, Sections ());
		Assert.Equal (0.25f, ui.spikeWall.spikeMoveSpeed);
		Assert.False (ui.sorryChallengePanel.activeSelf);
	}

	[Fact]
	public void J46_LevelGeneratorNeverBuildsTheSameSectionTwiceRunning ()
	{
		LevelGenerator generator = Add<LevelGenerator> ("LevelGenerator");
		generator.levelSections = new [] { Prefab ("SectionA"), Prefab ("SectionB") };
		generator.endSection = Prefab ("End");
		generator.GenerateLevels (30);
		string[] order = EngineLoop.objects.Where (go => go.name.StartsWith ("Section") && go.activeInHierarchy).OrderBy (go => go.transform.position.x).Select (go => go.name).ToArray ();
		Assert.Equal (30, order.Length);
		for (int i = 1; i < order.Length; i++)
			Assert.NotEqual (order [i - 1], order [i]);
	}

	[Fact]
	public void J46_ReachingTheEndPaysAndDyingFailsTheChallenge ()
	{
		MainUIController ui = Circus ();
		ui.StartBronzeChallenge ();
		Run (0.05f);
		WizardController.instance.transform.position = GameObject.Find ("End(Clone)").transform.position;
		Run (0.1f);
		Assert.Equal (100, PixelData.coins);
		Assert.True (CircusLevelController.circusSuccessPanel.activeSelf && CircusLevelController.circusUIPanel.activeSelf);
		Assert.Equal (new Vector3 (-10, 1), ui.spikeWall.transform.position);
		// Stepping off and back onto the end must not pay a second time.
		WizardController.instance.transform.position = new Vector3 (-5, 1);
		Run (0.1f);
		WizardController.instance.transform.position = GameObject.Find ("End(Clone)").transform.position;
		Run (0.1f);
		Assert.Equal (100, PixelData.coins);
		ui.CloseSuccessPanel ();
		Run (0.05f);
		// Closing the success panel reloads the scene, so the old, destroyed controller compares
		// equal to null.
		Assert.True (ui == null && Application.loadedLevelName == "RandomCircusLevel");

		ui = Circus ();
		ui.StartGoldChallenge ();
		Run (1);
		// Killing the wizard must clear every section, stop the wall and return it to its start.
		WizardController.instance.GetComponent<WizardLife> ().health = 0;
		Run (0.05f);
		Assert.Equal (0, Sections ());
		Assert.True (CircusLevelController.circusFailedPanel.activeSelf);
		Assert.Equal (0f, ui.spikeWall.spikeMoveSpeed);
		Assert.Equal (new Vector3 (-10, 1), ui.spikeWall.transform.position);
		// Practice after a failure still reaches the success panel, while coins stay at 100.
		ui.StartPracticeChallenge ();
		Run (0.05f);
		WizardController.instance.transform.position = GameObject.Find ("End(Clone)").transform.position;
		Run (0.1f);
		Assert.True (CircusLevelController.circusSuccessPanel.activeSelf);
		Assert.Equal (100, PixelData.coins);
		Add<UnlockCircus> ("Unlock");
		Run (0.05f);
		Assert.Equal (1, PlayerPrefs.GetInt ("UnlockedLevel_50"));
	}
}
