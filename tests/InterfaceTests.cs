/*
 * Tests the HUD, the first-time and settings panels, control sizing, scene navigation, the shop,
 * coin-pack purchases, rewarded videos, music, the debug console, wallet reports and promotion
 * parsing. Shop loads the Shop scene with three panels and a ShopUIController wired to eight
 * wizard buttons and a UnityIAPController over three coin packs. Music adds a manager with two
 * tracks at volume 0.8. Tests read back UI text, panel states, PixelData statics, PlayerPrefs and
 * captured log output.
 */
using System;
using System.Linq;
using SpilGames.Unity;
using SpilGames.Unity.Utils;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class InterfaceTests : SceneTest
{
	const string pack1 = "com.spilgames.pixel_wizard.pwcp1000", pack2 = "com.spilgames.pixel_wizard.pwcp5000", pack3 = "com.spilgames.pixel_wizard.pwcp10000";

	static ShopUIController Shop ()
	{
		Load ("Shop");
		foreach (string panel in new [] { "PleaseWaitPanel", "PurchaseComplete", "PurchaseFailed" })
			Make (panel);
		ShopUIController shop = Add<ShopUIController> ("ShopUI");
		Wire (shop);
		shop.wizardbuttons = Enumerable.Range (0, 8).Select (i => Add<Text> ("WizardButton").gameObject).ToArray ();
		// Wizard i costs i * 500, e.g. 500 for the second and 3500 for the last.
		shop.costPerWizards = Enumerable.Range (0, 8).Select (i => i * 500).ToList ();
		shop.wizardPics = Enumerable.Range (0, 8).Select (i => new Sprite ()).ToArray ();
		shop.iapController = Add<UnityIAPController> ("IAP");
		shop.iapController.googleProductIDs = new [] { pack1, pack2, pack3 };
		shop.iapController.shopUI = shop;
		return shop;
	}

	static MusicManager Music ()
	{
		MusicManager music = Add<MusicManager> ("Music");
		music.audioSource = music.gameObject.AddComponent<AudioSource> ();
		music.audioSource.volume = 0.8f;
		music.tracks.AddRange (new [] { new AudioClip (), new AudioClip () });
		return music;
	}

	[Fact]
	public void J42_HudShowsHealthCoinsDeathsTheMuteStateAndPause ()
	{
		Floor (-2, 2);
		Wizard (0, 1);
		MainUIController ui = UI ();
		PixelData.coins = 12;
		PixelData.deaths = 4;
		Run (0.1f);
		Assert.Equal (new [] { "3", "12", "4" }, new [] { ui.lifeText.text, ui.coinText.text, ui.deathText.text });
		Assert.Equal (1f, ui.muteButtonImage.color.r);
		// Muting dims the button's red channel from 1 to 0.5.
		ui.SetMute ();
		Run (0.05f);
		Assert.True (PixelData.muteAudio);
		Assert.Equal (0.5f, ui.muteButtonImage.color.r);
		// LoadPausePanel toggles: the first call pauses and sets the animator flag, the second
		// clears both.
		ui.LoadPausePanel ();
		Assert.True (PixelData.paused && ui.pausePanel.GetComponent<Animator> ().GetBool ("Paused"));
		ui.LoadPausePanel ();
		Assert.False (PixelData.paused || ui.pausePanel.GetComponent<Animator> ().GetBool ("Paused"));
	}

	[Fact]
	public void J43_FirstTimePanelsOpenOnceEachAndClose ()
	{
		MainUIController ui = UI (true);
		Run (0.05f);
		// The first start opens both the first-game panel and the button-size panel, and pauses.
		Assert.True (ui.firstTimeInGamePanel.activeSelf && ui.notHappyWithButtonSizePanel.activeSelf && PixelData.paused);
		ui.CloseFirstTimeInTownPanel ();
		ui.CloseNotHappyWithControlls ();
		Assert.False (ui.firstTimeInGamePanel.activeSelf || ui.notHappyWithButtonSizePanel.activeSelf);
		for (int i = 0; i < 2; i++) {
			Load ("Town");
			ui = UI (true);
			Run (0.05f);
			// The town panel opens only on the first of two town visits.
			Assert.Equal (i == 0, ui.firstTimeInTownPanel.activeSelf);
			Assert.False (ui.firstTimeInGamePanel.activeSelf);
		}
		Load ("RandomCircusLevel");
		ui = UI (true);
		Run (0.05f);
		Assert.True (ui.circusPanel.activeSelf && ui.firstTimeInCircusPanel.activeSelf);
		ui.CloseFirstTimeInCircusPanel ();
		Assert.False (ui.firstTimeInCircusPanel.activeSelf);
		PixelData.coins = 51;
		Load ("LevelSelect");
		ui = UI (true);
		Run (0.05f);
		Assert.True (ui.newWizardPanel.activeSelf);
		ui.CloseNewWizardPanel ();
		Assert.False (ui.newWizardPanel.activeSelf);
	}

	[Fact]
	public void J43_SettingsPanelShowsTheSameUserIdEachTime ()
	{
		MainUIController ui = UI ();
		ui.settingsPanel.AddComponent<SettingsPanelController> ().spilgamesUserID = Add<Text> ("UserId");
		Run (0.05f);
		ui.ShowSettingsPanel ();
		Run (0.05f);
		Text id = ui.settingsPanel.GetComponent<SettingsPanelController> ().spilgamesUserID;
		string first = id.text;
		// The id is 36 characters of hex digits and dashes; after the text is cleared, reopening
		// must show the same id.
		Assert.Matches ("^Spilgames userID: [0-9a-f-]{36}$", first);
		ui.CloseSetingsPanel ();
		id.text = "";
		ui.ShowSettingsPanel ();
		Run (0.05f);
		Assert.Equal (first, id.text);
	}

	[Fact]
	public void J44_ControlSizeFollowsTheScrollbarAndIsStored ()
	{
		PlayerPrefs.SetFloat ("ControllsSize", 0.75f);
		MainUIController ui = UI ();
		Run (0.05f);
		// A stored size of 0.75 scales the left controls from 676 x 710 to 507 x 532.5.
		Assert.Equal (new Vector2 (507, 532.5f), ui.leftControlls.sizeDelta);
		ui.ShowButtonSizePanel ();
		ui.buttonSizeScrollBar.value = 1;
		Run (0.05f);
		Assert.True (ui.buttonSizePanel.activeSelf);
		Assert.Equal (new Vector2 (676, 710), ui.leftTestControlls.sizeDelta);
		Assert.Equal (new Vector2 (694, 708), ui.rightControlls.sizeDelta);
		Assert.Equal (1f, PlayerPrefs.GetFloat ("ControllsSize"));
		ui.CloseButtonSizePanel ();
		// Once the panel is closed, moving the scrollbar to 0.2 must change nothing.
		ui.buttonSizeScrollBar.value = 0.2f;
		Run (0.05f);
		Assert.False (ui.buttonSizePanel.activeSelf);
		Assert.Equal (new Vector2 (676, 710), ui.leftControlls.sizeDelta);
	}

	[Fact]
	public void J45_NavigationToTheShopTownAndBack ()
	{
		// Error output is captured, so the whole navigation can be checked for exceptions.
		Console.SetError (log);
		MusicManager.shopUI = null;
		Music ();
		Wizard ();
		MainUIController ui = UI ();
		Run (0.05f);
		PixelData.muteAudio = true;
		Time.timeScale = 0.5f;
		// Opening more apps is expected to unmute and restore a time scale of 1.
		ui.ShowCBMoreApps ();
		Run (0.05f);
		Assert.False (PixelData.muteAudio);
		Assert.Equal (1f, Time.timeScale);
		ui.LoadStore ();
		Run (0.05f);
		// The shop stores the level index it was opened from: 1 here, and 2 when opened from
		// Level2 through the splash-screen event.
		Assert.Equal (new object [] { "Shop", 1 }, new object [] { Application.loadedLevelName, PlayerPrefs.GetInt ("levelBeforeShop") });
		Load ("Level2");
		Wizard ();
		UI ();
		Run (0.05f);
		Spil.Instance.OnSplashScreenOpenShop ();
		Run (0.05f);
		Assert.Equal (new object [] { "Shop", 2 }, new object [] { Application.loadedLevelName, PlayerPrefs.GetInt ("levelBeforeShop") });
		ui.LoadTown ();
		Run (0.05f);
		Assert.Equal ("Town", Application.loadedLevelName);

		ShopUIController shop = Shop ();
		Run (0.05f);
		// The event runs only if a handler is set; in the shop scene it must raise no exception.
		Spil.Instance.OnSplashScreenOpenShop?.Invoke ();
		Run (0.05f);
		shop.acquiredWizard [3] = true;
		PixelData.coins = 70;
		shop.ExitShop ();
		Run (0.05f);
		// Exiting returns to the stored level index 2 and saves the acquired wizard 3 and the 70
		// coins.
		Assert.Equal (new [] { 2, 1, 70 }, new [] { Application.loadedLevel, PlayerPrefs.GetInt ("UnlockedWizard_3"), PlayerPrefs.GetInt ("Coins") });
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void J47_WizardsAreBoughtWithCoinsSelectedWhenOwnedAndRefusedWhenTooPoor ()
	{
		PlayerPrefs.SetInt ("UnlockedWizard_0", 1);
		// With the last wallet report at the starting 600, the purchase reports a delta of -500.
		PlayerPrefs.SetInt ("LastWalletUpdate", 600);
		PixelData.coins = 600;
		ShopUIController shop = Shop ();
		Run (0.05f);
		Assert.Equal (new [] { "SELECT", "500", "600" }, new [] { shop.wizardbuttons [0].GetComponent<Text> ().text, shop.wizardbuttons [1].GetComponent<Text> ().text, shop.coinsText.text });
		// BuyWizard2 buys the wizard at index 1 for 500, leaving 600 - 500 = 100, then selects it.
		shop.BuyWizard2 ();
		Assert.Equal (new [] { 100, 1, 1 }, new [] { PixelData.coins, PixelData.selectedWizard, PlayerPrefs.GetInt ("UnlockedWizard_1") });
		Assert.Equal ("SELECT", shop.wizardbuttons [1].GetComponent<Text> ().text);
		Assert.Equal (shop.wizardPics [1], shop.selectedImage.sprite);
		Assert.Contains ("coins delta -500 balance 100", log.ToString ());
		// The wizard at index 2 costs 1000, more than the 100 left, so nothing changes.
		shop.BuyWizard3 ();
		Assert.Equal (new [] { 100, 1 }, new [] { PixelData.coins, PixelData.selectedWizard });
		shop.BuyWizard1 ();
		Assert.Equal (new [] { 100, 0 }, new [] { PixelData.coins, PixelData.selectedWizard });
	}

	[Fact]
	public void J48_CoinPackButtonsShowThePackagesAndABuyEndsInTheStoresAnswer ()
	{
		ShopUIController shop = Shop ();
		Run (0.1f);
		Assert.Equal (new [] { "Buy 1000 Coins", "Buy 5000 Coins", "Buy 10000 Coins" }, new [] { shop.coinPackButton1.text, shop.coinPackButton2.text, shop.coinPackButton3.text });
		Assert.Equal (new [] { 1000, 5000, 10000 }, new [] { ShopUIController.package1Reward, ShopUIController.package2Reward, ShopUIController.package3Reward });
		Assert.Equal (new [] { false, true, false }, new [] { shop.promo1.activeSelf, shop.promo2.activeSelf, shop.promo3.activeSelf });
		Assert.Equal ("Offer! 20% Extra Coins!", shop.promoText2.text);
		// With purchases declined, the wait panel gives way to the failed panel and a failure log
		// line with the product id.
		shop.BuyCoinPack1 ();
		Assert.True (ShopUIController.pleaseWaitPanel.activeSelf);
		Run (0.05f);
		Assert.False (ShopUIController.pleaseWaitPanel.activeSelf);
		Assert.True (ShopUIController.purchaseFailedPanel.activeSelf);
		Assert.Contains ("iapFailed: " + pack1, log.ToString ());
		// EndIAPProccess closes both result panels, and no coins are paid.
		shop.EndIAPProccess ();
		Assert.False (ShopUIController.purchaseFailedPanel.activeSelf || ShopUIController.purchaseSuccessPanel.activeSelf);
		Assert.Equal (0, PixelData.coins);
	}

	[Fact]
	public void J49_StoreRefusesBeforeItIsReadyAndForUnknownProductsAndTracksAPurchase ()
	{
		ShopUIController shop = Shop ();
		UnityIAPController iap = shop.iapController;
		UnityPurchasing.approvePurchases = true;
		Run (0.02f);
		// Even with purchases approved, these calls around the store's deferred initialization
		// must log "Not initialized" and "not found" and pay nothing.
		iap.BuyProductID (pack3);
		iap.BuyProductID ("com.example.unknown");
		Run (0.05f);
		iap.BuyProductID ("com.example.unknown");
		Run (0.05f);
		Assert.Equal (0, PixelData.coins);
		Assert.Contains ("Not initialized", log.ToString ());
		Assert.Contains ("not found", log.ToString ());
		// The approved pack pays 5000 and logs an order id of 36 hex digits and dashes along with
		// the wallet delta.
		shop.BuyCoinPack2 ();
		Run (0.05f);
		Assert.Equal (5000, PixelData.coins);
		Assert.True (ShopUIController.purchaseSuccessPanel.activeSelf);
		Assert.Matches ("iapPurchased: " + pack2 + " order [0-9a-f-]{36}", log.ToString ());
		Assert.Contains ("coins delta 5000 balance 5000", log.ToString ());
	}

	[Fact]
	public void J50_RewardedVideoShowsItsButtonPaysItsRewardAndAsksAgain ()
	{
		ShopUIController shop = Shop ();
		Music ();
		Run (0.1f);
		Assert.True (shop.rewardedVideoButton.activeSelf);
		Spil.Instance.videoReward = 50;
		// A slowed time scale checks that the end of the video restores 1.
		Time.timeScale = 0.5f;
		shop.ShowRewardedVideo ();
		// During the video, audio is muted, the wait panel shows and the video button hides.
		Assert.True (PixelData.muteAudio && ShopUIController.pleaseWaitPanel.activeSelf);
		Assert.False (shop.rewardedVideoButton.activeSelf);
		Run (0.1f);
		Assert.False (PixelData.muteAudio || ShopUIController.pleaseWaitPanel.activeSelf);
		Assert.Equal (1f, Time.timeScale);
		Assert.Equal (50, PixelData.coins);
		Assert.True (shop.thankyouPanel.activeSelf && shop.rewardedVideoButton.activeSelf);
		// A push reward of 25 adds to the 50 already earned, giving 75 in the stored Coins.
		Spil.Instance.OnReward (new PushNotificationRewardResponse { data = new PushNotificationRewardResponse.Data { eventData = new PushNotificationRewardResponse.EventData { reward = 25 } } });
		Assert.Equal (75, PlayerPrefs.GetInt ("Coins"));
	}

	[Fact]
	public void J51_MusicPlaysItsTracksInOrderLoopsSilentWhileMutedAcrossScenes ()
	{
		MusicManager music = Music ();
		Run (0.05f);
		Assert.Equal (music.tracks [0], music.audioSource.clip);
		// Each second of running is expected to move to the next track, wrapping back to the
		// first.
		Run (1);
		Assert.Equal (music.tracks [1], music.audioSource.clip);
		Run (1);
		Assert.Equal (music.tracks [0], music.audioSource.clip);
		PixelData.muteAudio = true;
		Run (0.05f);
		// Muting sets the volume to 0; unmuting and loading Town restores 0.8, with the same
		// manager still playing.
		Assert.Equal (0f, music.audioSource.volume);
		PixelData.muteAudio = false;
		Load ("Town");
		Assert.Equal (0.8f, music.audioSource.volume);
		Assert.True (music != null && music.audioSource.isPlaying);
		Load ("Level1");
		// A second manager in a later scene removes itself, and the first remains.
		MusicManager again = Music ();
		Run (0.05f);
		Assert.True (again == null && music != null);
		Spil.Instance.OnReward (new PushNotificationRewardResponse { data = new PushNotificationRewardResponse.Data { eventData = new PushNotificationRewardResponse.EventData { reward = 25 } } });
		Assert.Equal (25, PixelData.coins);
	}

	[Fact]
	public void J52_DebugConsoleShowsEveryLoggedLine ()
	{
		// The shared content is cleared first, so the text holds only this test's lines, each
		// ending in a newline.
		DebugConsole.debugContent = null;
		Add<DebugConsole> ("Console").debugText = Add<Text> ("ConsoleText");
		DebugConsole.Log ("one");
		DebugConsole.Log ("two");
		Run (0.05f);
		Assert.Equal ("one\ntwo\n", GameObject.Find ("ConsoleText").GetComponent<Text> ().text);
	}

	[Fact]
	public void J53_WalletUpdatesReportTheCoinsSinceTheLastOne ()
	{
		// From a last report of 30, 45 coins give a delta of 15; the next report gives 0 and
		// stores 45.
		PlayerPrefs.SetInt ("LastWalletUpdate", 30);
		PixelData.coins = 45;
		PixelData.WalletUpdate ();
		PixelData.WalletUpdate ();
		Assert.Contains ("coins delta 15 balance 45", log.ToString ());
		Assert.Contains ("coins delta 0 balance 45", log.ToString ());
		Assert.Equal (45, PlayerPrefs.GetInt ("LastWalletUpdate"));
	}

	[Fact]
	public void PromotionsApplyOnlyWithinTheirWindowAndWithTheirData ()
	{
		string item = "\"items\": [ { \"id\": \"coins\", \"type\": \"CURRENCY\", \"value\": \"100\" } ]";
		string promo = "\"items\": [ { \"id\": \"coins\", \"value\": \"150\" } ], \"discountLabel\": \"50%\"";
		// There are four packages: one with a window spanning the present, one whose window has
		// ended, one with no promotion entry, and one whose hasPromotion is false.
		Spil.Instance.gameData = "{ \"packages\": [" +
			"{ \"packageId\": \"running\", \"hasPromotion\": true, " + item + " }, { \"packageId\": \"over\", \"hasPromotion\": true, " + item + " }," +
			"{ \"packageId\": \"none\", \"hasPromotion\": true, " + item + " }, { \"packageId\": \"unflagged\", \"hasPromotion\": false, " + item + " } ]," +
			"\"promotions\": [ { \"packageId\": \"running\", \"startTime\": \"2000-01-01\", \"endTime\": \"2999-01-01\", " + promo + " }," +
			"{ \"packageId\": \"over\", \"startTime\": \"2000-01-01\", \"endTime\": \"2001-01-01\", " + promo + " }," +
			"{ \"packageId\": \"unflagged\", \"startTime\": \"2000-01-01\", \"endTime\": \"2999-01-01\", " + promo + " } ] }";
		var packages = Spil.Instance.GetPackagesAndPromotions ().Packages;
		// Only the flagged package inside its window has an active promotion, so only it takes the
		// promotion value of 150 over the base value of 100.
		Assert.Equal (new [] { true, false, false, false }, packages.Select (p => p.HasActivePromotion ()));
		Assert.Equal (new [] { "150", "100", "100", "100" }, packages.Select (p => p.Items [0].GetRealValue ()));
		Assert.Equal ("50%", packages [0].PromotionDiscountLabel);
	}
}
