/*
 * Static game state held in fields and mirrored to PlayerPrefs. LoadData reads the saved values
 * into the fields, and Save writes deaths, coins, mute and selected wizard back. The other methods
 * read or write level and wizard unlock flags directly by key. Setup wipes all prefs and writes
 * the starting unlocks, and WalletUpdate reports the coin change since its previous call to the
 * Spil tracking service.
 */
using UnityEngine;
using SpilGames.Unity;
using System.Collections.Generic;

public static class PixelData {
	public const string playerTag = "Player";
	public const string enemyTag = "Enemy";

	public static int wizardHealth;

	public static int deaths;

	public static int coins;

	public static int totalLevels = 48;
	public static int[] unlockedLevels;

	public static bool paused;
	public static bool muteAudio;
	public static bool hasPlayed;

	public static int selectedWizard;

	public static void LoadData(){
		// Booleans are stored as ints: 0 means false and any other value true.
		hasPlayed 	= ( PlayerPrefs.GetInt( "HasPlayed", 0)) == 0 ? false : true;

		muteAudio	= ( PlayerPrefs.GetInt( "MuteAudio", 0)) == 0 ? false : true;

		selectedWizard 	= PlayerPrefs.GetInt( "SelectedWizard", 0);

		deaths 			= PlayerPrefs.GetInt( "Deaths", 0);
		coins 			= PlayerPrefs.GetInt( "Coins", 0);

		// Writes the just-loaded values straight back, so keys that were absent now hold their
		// defaults.
		Save();

		// Load Unlocked Levels
		unlockedLevels = new int[totalLevels];
		// Reads flags for indices 0 through totalLevels-1, that is 0 to 47, each defaulting to 0.
		for( int i = 0; i < totalLevels; i++){
			unlockedLevels[i] = PlayerPrefs.GetInt( "UnlockedLevel_" + i, 0);
		}
	}

	public static void Save(){
		PlayerPrefs.SetInt( "Deaths", deaths);
		PlayerPrefs.SetInt( "Coins", coins);

		PlayerPrefs.SetInt( "MuteAudio", (muteAudio==true)?1:0);

		PlayerPrefs.SetInt( "SelectedWizard", selectedWizard);
	}

	public static void SetWizard( int wizardIndex){
		selectedWizard = wizardIndex;
		PlayerPrefs.SetInt( "SelectedWizard", selectedWizard);
	}

	public static void WalletUpdate( string item = "N/A", string category = "N/A"){
		int lastWalletUpdate = PlayerPrefs.GetInt( "LastWalletUpdate", 0);
		List<SpilGames.Unity.Helpers.TrackingCurrency> currencyTracking = new List<SpilGames.Unity.Helpers.TrackingCurrency>();
		SpilGames.Unity.Helpers.TrackingCurrency tc = new SpilGames.Unity.Helpers.TrackingCurrency();
		
		tc.name = "coins";
		// If the last recorded count was 120 and coins is now 150, the delta is 30. The stored
		// value then becomes 150, so the next report starts from there.
		tc.delta = coins - lastWalletUpdate;
		tc.currentBalance = coins;
		tc.type = 0;
		
		currencyTracking.Add(tc);

		// Push UpdateWallet Event
		Spil.Instance.TrackWalletInventoryEvent("Collected", "LevelEnd", currencyTracking, null);
		
		// Update the LastWallet
		PlayerPrefs.SetInt("LastWalletUpdate", coins);
	}
	
	public static List<bool> LoadWizards(){
		List<bool> wizards = new List<bool>( );

		// Reads a fixed eight wizard flags; a flag that is 0 or absent counts as locked.
		for( int i = 0; i < 8; i++){
			wizards.Add( ( PlayerPrefs.GetInt( "UnlockedWizard_" + i, 0) == 0 ? false : true) );
		}

		return wizards;
	}

	public static void NewGame(){
		PlayerPrefs.SetInt( "HasPlayed", 1);
	}

	public static void SaveWizards( List<bool> wizards){
		for( int i = 0; i < wizards.Count; i++){
			PlayerPrefs.SetInt( "UnlockedWizard_" + i, (wizards[i] == true) ? 1 : 0);
		}
	}

	public static void UnlockLevel( int levelID){
		PlayerPrefs.SetInt( "UnlockedLevel_" + levelID, 1);
	}

	public static void Setup(){
		// DeleteAll clears every saved key, including wizard unlocks and LastWalletUpdate, before
		// the defaults below are written.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt( "HasPlayed", 0);
		PlayerPrefs.SetInt( "Deaths", 0);
		PlayerPrefs.SetInt( "Coins", 0);

		for( int i = 0; i < totalLevels; i++){
			PlayerPrefs.SetInt( "UnlockedLevel_" + i, 0);
		}

		PlayerPrefs.SetInt( "UnlockedLevel_1", 1);

		PlayerPrefs.SetInt( "UnlockedLevel_42", 1);
		PlayerPrefs.SetInt( "UnlockedLevel_43", 1);
		PlayerPrefs.SetInt( "UnlockedLevel_44", 1);
		PlayerPrefs.SetInt( "UnlockedLevel_45", 1);
		PlayerPrefs.SetInt( "UnlockedLevel_46", 1);
		
		PlayerPrefs.SetInt( "UnlockedLevel_50", 1);

		PlayerPrefs.SetInt( "UnlockedWizard_0", 1);
	}
}
