/*
 * Handles the title-screen play button and a hidden button that unlocks levels after repeated
 * presses.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleUIController : MonoBehaviour
{
    public Text buttonText;

	// Use this for initialization
	void Start ()
    {
	    
	}

    public void GameButton()
    {
        // Until UnlockedLevel_2 is set in PlayerPrefs (default 0), play loads scene 1; after that
        // it loads scene 46.
        if (PlayerPrefs.GetInt("UnlockedLevel_2", 0) == 0)
        {
            Application.LoadLevel(1);
        }
        else
        {
            Application.LoadLevel(46);
        }
    }

    private int timesCheatPressed = 0;
    private bool cheatActivated = false;
    public void CheatButtonPressed()
    {
        timesCheatPressed++;
        // From the 25th press on, the first time only per instance, unlocks levels 0 to 49, sets
        // coins to 10000 and saves.
        if (timesCheatPressed >= 25)
        {
            if (!cheatActivated)
            {
                cheatActivated = true;
                for (int i = 0; i < 50; i++)
                {
                    PixelData.UnlockLevel(i);
                }

                PixelData.coins = 10000;
                PixelData.Save();
            }
        }
    }
}
