/*
 * Runs once at startup: it sets the frame rate, vsync and screen sleep, performs first-run setup
 * guarded by a stored flag, loads saved data and then removes its own object.
 */
using UnityEngine;
using System;

public class PlayerPrefsCheck : MonoBehaviour {

	void Awake ()
	{
		QualitySettings.vSyncCount = 0;
		Screen.sleepTimeout = -1;
		Application.targetFrameRate = 60;
		// The flag defaults to 0, so setup and the install timestamp run only until the flag has
		// been stored as 1.
		if (PlayerPrefs.GetInt ("Setup", 0) == 0)
		{
			PixelData.Setup ();
			PlayerPrefs.SetInt ("Setup", 1);
			PlayerPrefs.SetString ("InstallDate", DateTime.UtcNow.ToString ());
		}

		PixelData.LoadData ();
		Destroy (gameObject);
	}
}
