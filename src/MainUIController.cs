/*
 * Drives the in-game HUD and its panels. Awake sizes the touch controls from the saved
 * ControllsSize, opens each first-visit panel once by checking and then setting a PlayerPrefs
 * flag, and hooks the Spil shop event. Update refreshes the counters, mute tint and door button
 * from PixelData and WizardController every frame. The public methods are UI callbacks that toggle
 * panels, load scenes, set WizardController's movement flags and start circus challenges, which
 * share a once-per-day limit stored as date strings.
 */
using UnityEngine;
using UnityEngine.UI;
using SpilGames.Unity;
public class MainUIController : MonoBehaviour
{
    public GameObject pausePanel;
    public GameObject settingsPanel;
    public GameObject firstTimeInTownPanel;
    public GameObject firstTimeInGamePanel;
    public GameObject buttonSizePanel;
    public GameObject circusPanel;
    public GameObject firstTimeInCircusPanel;
    public GameObject sorryChallengePanel;
    public GameObject notHappyWithButtonSizePanel;
    public GameObject newWizardPanel;

    public Text lifeText;
    public Text coinText;
    public Text deathText;

    public Image muteButtonImage;
    public GameObject doorButton;
    public SpikeWall spikeWall;
    public LevelGenerator levelGenerator;
    public bool startButtonConfig;
    public Scrollbar buttonSizeScrollBar;
    public Scrollbar buttonSizeScrollBar2;
    public RectTransform leftControlls;
    public RectTransform rightControlls;
    public RectTransform leftTestControlls;
    public RectTransform rightTestControlls;
    public RectTransform leftTestControlls2;
    public RectTransform rightTestControlls2;
    public bool changeingButtonSize;

    /// <summary>
    /// Size of each control at a saved size of 0.5; the stored value is doubled before it scales
    /// these.
    /// </summary>
    public float leftOriginalWidth = 338;
    public float rightOriginalWidth = 347;
    public float leftOriginalHeight = 355;
    public float rightOriginalHeight = 354;

    void Awake ()
    {
        Debug.Log("Initing Main UI Script on: " + gameObject.name);
        float currentSize = PlayerPrefs.GetFloat ("ControllsSize", 0.5f);
        // The default 0.5 gives 0.5 * 2 * 338 = 338 wide, the original size; 0.75 gives 507.
        leftControlls.sizeDelta = new Vector2 (currentSize * 2 * leftOriginalWidth, currentSize * 2 * leftOriginalHeight);
        rightControlls.sizeDelta = new Vector2 (currentSize * 2 * rightOriginalWidth, currentSize * 2 * rightOriginalHeight);
        // Shown once, since the flag is set right after, and only in scenes whose name contains
        // Select.
        if (PixelData.coins > 50 && PlayerPrefs.GetInt("DisplayedShopModal", 0) == 0 && Application.loadedLevelName.Contains("Select"))
        {
            newWizardPanel.SetActive(true);
            PlayerPrefs.SetInt("DisplayedShopModal", 1);
        }
        if (Application.loadedLevelName.Contains ("Town") && PlayerPrefs.GetInt ("FirstTimeInTown", 0) == 0)
        {
            firstTimeInTownPanel.SetActive (true);
            PlayerPrefs.SetInt ("FirstTimeInTown", 1);
        }
        // A first launch pauses the game and opens the size setup in startButtonConfig mode, which
        // reads the second scrollbar until CloseButtonSizePanel clears it.
        if (PlayerPrefs.GetInt ("FirstTimeInGame", 0) == 0)
        {
            notHappyWithButtonSizePanel.SetActive(true);
            changeingButtonSize = true;
            startButtonConfig = true;
            firstTimeInGamePanel.SetActive (true);
            PlayerPrefs.SetInt ("FirstTimeInGame", 1);
            PixelData.paused = true;
        }
        if (Application.loadedLevelName.Contains ("RandomCircusLevel"))
        {
            circusPanel.SetActive (true);
            if (PlayerPrefs.GetInt ("FirstTimeInCircus", 0) == 0)
            {
                firstTimeInCircusPanel.SetActive (true);
                PlayerPrefs.SetInt ("FirstTimeInCircus", 1);
            }
        }
        Spil.Instance.RequestMoreApps();
        // Removed again in OnDisable, so the shop event does not keep calling a disabled
        // controller.
        Spil.Instance.OnSplashScreenOpenShop +=onOpenShop;
    }
    void OnDisable()
    {
        Spil.Instance.OnSplashScreenOpenShop -= onOpenShop;
    }
    void onOpenShop()
    {
        LoadStore();
    }
    void Update ()
    {
        // While the size panel is open, the controls are rescaled every frame from the scrollbar.
        if (changeingButtonSize)
        {
            ChangeButtonSize ();
        }
        lifeText.text = PixelData.wizardHealth.ToString ();
        coinText.text = PixelData.coins.ToString ();
        deathText.text = PixelData.deaths.ToString ();
        if (PixelData.muteAudio)
            muteButtonImage.color = new Color (0.5f, 0.5f, 0.5f);
        else
            muteButtonImage.color = new Color (1, 1, 1);

        // Shown only while the wizard has a closest door; OpenDoor acts on that same door.
        if (WizardController.instance.m_closestDoor)
        {
            doorButton.SetActive (true);
        } else
        {
            doorButton.SetActive (false);
        }

    }

    /// <summary>
    /// Writes the active scrollbar's value to PlayerPrefs, then reads it back to size the live
    /// controls, so the preview, the saved value and the HUD match. The first-launch setup uses the
    /// second scrollbar and test controls; later setups use the first.
    /// </summary>
    public void ChangeButtonSize ()
    {
        if (startButtonConfig)
        {
            leftTestControlls2.sizeDelta = new Vector2 (buttonSizeScrollBar2.value * 2 * leftOriginalWidth, buttonSizeScrollBar2.value * 2 * leftOriginalHeight);
            rightTestControlls2.sizeDelta = new Vector2 (buttonSizeScrollBar2.value * 2 * rightOriginalWidth, buttonSizeScrollBar2.value * 2 * rightOriginalHeight);
            PlayerPrefs.SetFloat ("ControllsSize", buttonSizeScrollBar2.value);
        } else
        {
            leftTestControlls.sizeDelta = new Vector2 (buttonSizeScrollBar.value * 2 * leftOriginalWidth, buttonSizeScrollBar.value * 2 * leftOriginalHeight);
            rightTestControlls.sizeDelta = new Vector2 (buttonSizeScrollBar.value * 2 * rightOriginalWidth, buttonSizeScrollBar.value * 2 * rightOriginalHeight);
            PlayerPrefs.SetFloat ("ControllsSize", buttonSizeScrollBar.value);

        }
        float currentSize = PlayerPrefs.GetFloat ("ControllsSize", 0.5f);
        leftControlls.sizeDelta = new Vector2 (currentSize * 2 * leftOriginalWidth, currentSize * 2 * leftOriginalHeight);
        rightControlls.sizeDelta = new Vector2 (currentSize * 2 * rightOriginalWidth, currentSize * 2 * rightOriginalHeight);
    }

    public void LoadStore ()
    {
        // PixelData.paused is static and survives the scene load, so it is cleared before leaving.
        PixelData.paused = false;
        PlayerPrefs.SetInt ("levelBeforeShop", Application.loadedLevel);
        Application.LoadLevel ("Shop");
    }

    public void LoadTown ()
    {
        PixelData.paused = false;
        Application.LoadLevel ("Town");
    }

    public void LoadPausePanel ()
    {
        // Toggles the shared pause flag and mirrors it into the panel Animator's Paused parameter.
        if (PixelData.paused)
        {
            PixelData.paused = false;
            pausePanel.GetComponent<Animator>().SetBool ("Paused", false);
        } else
        {
            PixelData.paused = true;
            pausePanel.GetComponent<Animator>().SetBool ("Paused", true);
        }
    }
    public void ShowCBMoreApps()
    {
        Spil.Instance.RequestMoreApps();
        Spil.Instance.PlayMoreApps();
    }

    public void OpenDoor ()
    {
        WizardController.instance.m_closestDoor.Open ();
    }

    public void SetLeftBoolTrue ()
    {
        // Setting one direction clears the other, so these callbacks never leave left and right
        // both true.
        WizardController.moveLeft = true;
        WizardController.moveRight = false;
    }

    public void SetLeftBoolFalse ()
    {
        WizardController.moveLeft = false;
        WizardController.moveRight = false;
    }

    public void SetRightBoolTrue ()
    {
        WizardController.moveRight = true;
        WizardController.moveLeft = false;
    }

    public void SetRightBoolFalse ()
    {
        WizardController.moveRight = false;
        WizardController.moveLeft = false;
    }

    public void SetMute ()
    {
        PixelData.muteAudio = !PixelData.muteAudio;
    }

    public void CloseNewWizardPanel ()
    {
        newWizardPanel.SetActive (false);
    }

    public void ShowSettingsPanel ()
    {
        settingsPanel.SetActive (true);
    }

    public void CloseSetingsPanel ()
    {
        settingsPanel.SetActive (false);
    }

    public void CloseFirstTimeInTownPanel ()
    {
        // Also closes the first-time-in-game panel, so one button dismisses both welcome panels.
        firstTimeInTownPanel.SetActive (false);
        firstTimeInGamePanel.SetActive (false);
    }

    public void CloseNotHappyWithControlls ()
    {
        notHappyWithButtonSizePanel.SetActive (false);
    }

    public void ShowButtonSizePanel ()
    {
        buttonSizePanel.SetActive (true);
        changeingButtonSize = true;
    }

    public void CloseButtonSizePanel ()
    {
        buttonSizePanel.SetActive (false);
        // Stops the per-frame resizing, leaves first-launch mode and unpauses, undoing the pause
        // set on first launch.
        changeingButtonSize = false;
        notHappyWithButtonSizePanel.SetActive (false);
        startButtonConfig = false;
        PixelData.paused = false;
    }

    public void CloseFirstTimeInCircusPanel ()
    {
        firstTimeInCircusPanel.SetActive (false);
    }

    public void ExitCircus ()
    {
        Application.LoadLevel ("Town");
    }

    public void StartGoldChallenge ()
    {
        // Allows one run per calendar day: today's date string is compared with the stored one,
        // which defaults to "null", so the first play always passes. Challenges differ in level
        // count and spike speed: gold 12 and 1.0, silver 6 and 0.75, bronze 3 and 0.5.
        if (PlayerPrefs.GetString ("LastDateGoldPlayed", "null").ToString () != System.DateTime.Today.Date.ToString ())
        {
            levelGenerator.GenerateLevels (12);
            spikeWall.spikeMoveSpeed = 1.0f;
            circusPanel.SetActive (false);
            PlayerPrefs.SetString ("LastDateGoldPlayed", System.DateTime.Today.Date.ToString ());
            Debug.Log ("Last Date Gold Played: " + PlayerPrefs.GetString ("LastDateGoldPlayed", "null"));
            CircusLevelController.currentChallenge = "gold";
        }
        else
        {
            Debug.Log("Last Date Gold Played: " + PlayerPrefs.GetString("LastDateGoldPlayed","null"));
            sorryChallengePanel.SetActive(true);
        }
    }

    public void StartSilverChallenge ()
    {
        if (PlayerPrefs.GetString ("LastDateSilverPlayed", "null").ToString () != System.DateTime.Today.Date.ToString ())
        {
            levelGenerator.GenerateLevels (6);
            spikeWall.spikeMoveSpeed = 0.75f;
            circusPanel.SetActive (false);
            PlayerPrefs.SetString ("LastDateSilverPlayed", System.DateTime.Today.Date.ToString ());
            CircusLevelController.currentChallenge = "silver";
        }
        else
            sorryChallengePanel.SetActive (true);
    }

    public void StartBronzeChallenge ()
    {
        if (PlayerPrefs.GetString ("LastDateBronzePlayed", "null").ToString () != System.DateTime.Today.Date.ToString ())
        {
            levelGenerator.GenerateLevels (3);
            spikeWall.spikeMoveSpeed = 0.5f;
            circusPanel.SetActive (false);
            PlayerPrefs.SetString ("LastDateBronzePlayed", System.DateTime.Today.Date.ToString ());
            CircusLevelController.currentChallenge = "bronze";
        }
        else
            sorryChallengePanel.SetActive (true);
    }

    /// <summary>
    /// Practice has no daily limit and sets a currentChallenge that pays nothing.
    /// </summary>
    public void StartPracticeChallenge ()
    {
        CircusLevelController.currentChallenge = "practice";
        // Practice uses 10 levels at spike speed 0.25.
        levelGenerator.GenerateLevels (10);
        spikeWall.spikeMoveSpeed = 0.25f;
        circusPanel.SetActive (false);
    }

    public void CloseSorryDailyPanel ()
    {
        sorryChallengePanel.SetActive (false);
    }

    public void CloseFailedPanel ()
    {
        CircusLevelController.circusFailedPanel.SetActive (false);
    }

    public void CloseSuccessPanel ()
    {
        CircusLevelController.circusSuccessPanel.SetActive (false);
        // Reloads the current scene by index after closing the panel.
        Application.LoadLevel (Application.loadedLevel);
    }
    /// <summary>
    /// Jump and Shoot forward UI button presses to the wizard instance.
    /// </summary>
    public void Jump ()
    {
        WizardController.instance.Jump ();
    }
    public void Shoot ()
    {
        WizardController.instance.Shoot ();   
    }
}
