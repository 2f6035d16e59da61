using UnityEngine;
using SpilGames.Unity;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {
	public AudioSource audioSource;
	public List<AudioClip> tracks = new List<AudioClip>();

	float m_initVolume = 0.6F;
	int m_index;

	public static ShopUIController shopUI;
	static MusicManager instance;

	void Awake(){
		// A scene loaded again brings a second manager: only the first one stays.
		if( instance){
			Destroy( this.gameObject);
			return;
		}
		instance = this;
		// Survives scene loads, so the music keeps playing between levels.
		DontDestroyOnLoad( this.gameObject);
		// Bind our functions.

		Spil.Instance.OnAdStarted -= AdOpened;
		// Removing before adding keeps the handler from being bound twice.
		Spil.Instance.OnAdStarted += AdOpened;
		Spil.Instance.OnAdFinished -= AdFinished;
		Spil.Instance.OnAdFinished += AdFinished;

		Spil.Instance.OnReward += Spil_Instance_OnReward;
	}

	void Spil_Instance_OnReward (SpilGames.Unity.Utils.PushNotificationRewardResponse rewardResponse)
	{
		DebugConsole.Log ("OnReward Called: " + rewardResponse);
		// Reward coins are saved at once so a scene change cannot lose them.
		PixelData.coins += rewardResponse.data.eventData.reward;
		PixelData.Save ();
	}

	void Start () {
		// Keeps the inspector volume so that unmuting can restore it.
		m_initVolume = audioSource.volume;
		Play();
	}

	/// <summary>
	/// Spils the instance on ad finished.
	/// This function is bound so that it will be called when Ad is closed.
	/// </summary>
	/// <param name="response">Response.</param>
	void AdFinished( SpilGames.Unity.Utils.SpilAdFinishedResponse response){
		// The ad is closed, we call resume() here in case the ad did call pause(),
		// but this will only un-pause the game if the developer had not un-paused it.
		PixelData.muteAudio = false;
		Time.timeScale = 1f;
		Debug.Log("Ad Closed and game resumed");

		// Check if we are getting rewarded.
		if (response.reward != null) {
			PixelData.coins += response.reward.reward;
			PixelData.Save ();
			Debug.Log("REWARDED: " + response.reward.reward);
			// Rewarded videos are offered only in the shop, so shopUI is there.
			shopUI.thankyouPanel.SetActive( true);
		}
		if( shopUI){
			ShopUIController.pleaseWaitPanel.SetActive( false);
			shopUI.CheckForRewardedVideo();
		}
	}

	void AdOpened(){
	}
	
	void Update () {
		if( PixelData.muteAudio){
			audioSource.volume = 0.0f;
		} else {
			audioSource.volume = m_initVolume;
		}

		// When a clip ends, the next track starts, looping the whole playlist.
		if( !audioSource.isPlaying){
			Play();
		}
	}

	void Play(){
		// Requires at least one track.
		audioSource.clip = tracks[ m_index];
		audioSource.Play();
		m_index+=1;

		if( m_index == tracks.Count){
			m_index = 0;
		}
	}
}
