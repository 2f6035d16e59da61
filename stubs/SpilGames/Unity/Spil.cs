// Stand-in for the SpilGames SDK's Spil object, whose servers can't be had here. Config, packages
// and promotions come from the data files in Resources beside the game; the ads part shows no ad;
// each tracking event is logged as one line.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SpilGames.Unity.Helpers;
using SpilGames.Unity.Utils;
using UnityEngine;

namespace SpilGames.Unity
{
	public class Spil : MonoBehaviour
	{
		static Spil s_instance;

		public Action<enumAdType> OnAdAvailable;
		public Action<enumAdType> OnAdNotAvailable;
		public Action OnAdStarted;
		public Action<SpilAdFinishedResponse> OnAdFinished;
		// Raised only by the service, so here only by a test.
		public Action<PushNotificationRewardResponse> OnReward;
		public Action OnSplashScreenOpenShop;

		/// <summary>
		/// The coins the next video pays: none, unless a test's own call sets them.
		/// </summary>
		public int videoReward;

		/// <summary>
		/// The game config, and the shop's packages and promotions, as the service serves them.
		/// </summary>
		public string gameConfig = Read ("defaultGameConfig.json");
		public string gameData = Read ("defaultGameData.json");

		readonly List<KeyValuePair<int, Action>> m_events = new List<KeyValuePair<int, Action>> ();

		/// <summary>
		/// Made at first use, on its own object kept across scenes.
		/// </summary>
		public static Spil Instance {
			get {
				if (!s_instance) {
					GameObject go = new GameObject ("SpilSDK");
					DontDestroyOnLoad (go);
					s_instance = go.AddComponent<Spil> ();
				}
				return s_instance;
			}
		}

		static string Read (string file)
		{
			return File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "Resources", file));
		}

		// Callbacks are raised in a later frame, never inside the call that caused them.
		void Raise (Action callback)
		{
			m_events.Add (new KeyValuePair<int, Action> (Time.frameCount, callback));
		}

		void Update ()
		{
			foreach (KeyValuePair<int, Action> e in m_events.FindAll (e => e.Key < Time.frameCount)) {
				m_events.Remove (e);
				e.Value ();
			}
		}

		public string GetConfigValue (string key)
		{
			JToken value = JObject.Parse (gameConfig) [key];
			return value == null ? null : value.ToString (Formatting.None);
		}

		public PackagesHelper GetPackagesAndPromotions ()
		{
			return new PackagesHelper (JsonHelper.getObjectFromJson<List<PackageData>> (JObject.Parse (gameData) ["packages"].ToString ()));
		}

		public string getPromotion (string packageId)
		{
			foreach (JToken promotion in JObject.Parse (gameData) ["promotions"])
				if ((string)promotion ["packageId"] == packageId)
					return promotion.ToString ();
			return null;
		}

		public string GetSpilUserId ()
		{
			if (PlayerPrefs.GetString ("SpilUserId") == "")
				PlayerPrefs.SetString ("SpilUserId", Guid.NewGuid ().ToString ());
			return PlayerPrefs.GetString ("SpilUserId");
		}

		public void SendRequestRewardVideoEvent ()
		{
			Raise (() => {
				if (OnAdAvailable != null)
					OnAdAvailable (enumAdType.Reward);
			});
		}

		public void PlayVideo ()
		{
			int reward = videoReward;
			videoReward = 0;
			ShowNoAd (reward);
		}

		public void RequestMoreApps ()
		{
		}

		public void PlayMoreApps ()
		{
			ShowNoAd (0);
		}

		// No ad is shown: it starts and finishes at once.
		void ShowNoAd (int reward)
		{
			Raise (() => {
				if (OnAdStarted != null)
					OnAdStarted ();
				if (OnAdFinished != null)
					OnAdFinished (new SpilAdFinishedResponse { reward = reward > 0 ? new SpilAdFinishedResponse.Reward { reward = reward } : null });
			});
		}

		public void TrackWalletInventoryEvent (string reason, string location, List<TrackingCurrency> currencyList, object itemsList)
		{
			foreach (TrackingCurrency c in currencyList)
				Debug.Log (string.Format ("Spil event walletInventory: {0} at {1}, {2} delta {3} balance {4}", reason, location, c.name, c.delta, c.currentBalance));
		}

		public void TrackLevelStartEvent (string level, bool customCreated, string creatorId)
		{
			Debug.Log ("Spil event levelStart: " + level);
		}

		public void TrackLevelCompleteEvent (string level, int score, int stars, int turns, bool customCreated, string creatorId)
		{
			Debug.Log ("Spil event levelComplete: " + level);
		}

		public void TrackPlayerDiesEvent (string level)
		{
			Debug.Log ("Spil event playerDies: " + level);
		}

		public void TrackIAPPurchasedEvent (string skuId, string transactionId)
		{
			Debug.Log ("Spil event iapPurchased: " + skuId + " order " + transactionId);
		}

		public void TrackIAPFailedEvent (string error, string skuId)
		{
			Debug.Log ("Spil event iapFailed: " + skuId + " " + error);
		}
	}
}
