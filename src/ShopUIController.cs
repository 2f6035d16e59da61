/*
 * Runs the shop screen: it shows the coin balance every frame, lets the player buy wizards with
 * coins or select owned ones, starts coin-pack purchases through UnityIAPController, and offers a
 * rewarded video when the Spil ad events report one. Start reads Spil packages to set the static
 * reward amounts that UnityIAPController.RewardPlayer adds after a purchase. iapStatus decides
 * which of the wait, success and failed panels show, and UpdateIAPUI must be called after each
 * change to it. ExitShop saves wizards and data and loads the level stored before entering.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SpilGames;
using SpilGames.Unity.Helpers;
using SpilGames.Unity;
using SpilGames.Unity.Utils;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class ShopUIController : MonoBehaviour
{
    /// <summary>
    /// Mute state on entry; ShowRewardedVideo mutes audio, and ExitShop unmutes only if audio was
    /// not muted when the shop opened.
    /// </summary>
    private bool wasMuted;

    public GameObject[] wizardbuttons;

    public UnityIAPController iapController;
    public GameObject coinsPanel;
    public GameObject wizardsPanel;
    /// <summary>
    /// Static panels found by name in Start; UpdateIAPUI and ShowRewardedVideo use them, so they
    /// need Start to have run.
    /// </summary>
    public static GameObject pleaseWaitPanel;
    public static GameObject purchaseSuccessPanel;
    public static GameObject purchaseFailedPanel;
    public GameObject rewardedVideoButton;
    public Text coinPackButton1;
    public Text coinPackButton2;
    public Text coinPackButton3;

    public Text promoText1;
    public Text promoText2;
    public Text promoText3;

    public GameObject promo1;
    public GameObject promo2;
    public GameObject promo3;

    /// <summary>
    /// Coins granted per pack, set from Spil data in GetPakagesAndApply; as statics they default to
    /// 0, so a pack with no matching package adds nothing.
    /// </summary>
    public static int package1Reward;
    public static int package2Reward;
    public static int package3Reward;

    public GameObject thankyouPanel;
    public Text coinsText;
    /// <summary>
    /// Ownership per wizard index; the same index is used into wizardbuttons and costPerWizards.
    /// </summary>
    public List<bool> acquiredWizard = new List<bool>();

    public Image selectedImage;
    public Sprite[] wizardPics;

    

    public List<int> costPerWizards = new List<int>();

   

    public IAPStatus iapStatus;

    /// <summary>
    /// Buying shows the wait panel, Success and Fail their own panels; Start and End hide all
    /// three.
    /// </summary>
    public enum IAPStatus
    {
        Start,
        Buying,
        Success,
        Fail,
        End
    }

    void Awake()
    {
        // Registers this shop with MusicManager as soon as the object loads.
        MusicManager.shopUI = this;
    }

	// Use this for initialization
	void Start ()
	{
        wasMuted = PixelData.muteAudio;

        // GameObject.Find returns only active objects, so these panels must be active when the
        // scene loads; UpdateIAPUI below then hides them.
        pleaseWaitPanel = GameObject.Find("PleaseWaitPanel");
        purchaseSuccessPanel = GameObject.Find("PurchaseComplete");
        purchaseFailedPanel = GameObject.Find("PurchaseFailed");
        iapStatus = IAPStatus.Start;
        UpdateIAPUI();
        acquiredWizard = PixelData.LoadWizards();
	    UpdateWizardPanel();
        GetPakagesAndApply();
	}

    void OnEnable()
    {
        // Requests a rewarded video each time the shop is enabled; OnDisable removes the same two
        // handlers.
        CheckForRewardedVideo();
    }

    void GetPakagesAndApply()
    {
        print("GETTING PACKAGES AND APPLYING");
        // All promo badges start hidden and are shown only for packages with an active promotion.
        promo1.SetActive(false);
        promo2.SetActive(false);
        promo3.SetActive(false);
        var packages = Spil.Instance.GetPackagesAndPromotions();
        for (int i = 0; i < packages.Packages.Count; i++)
        {
            print("Package found: " + packages.Packages[i].Id + "  Package Value: " + packages.Packages[i].Items[0].GetRealValue());
            print("Has Promo? : " + packages.Packages[i].HasActivePromotion());
            if (packages.Packages[i].HasActivePromotion())
            {
                // Both id spellings of each pack map to the same slot.
                switch (packages.Packages[i].Id)
                {
                    case "com.spilgames.pixelwizard.pwcp1000":
                    case "com.spilgames.pixel_wizard.pwcp1000":
                        promoText1.text = "Offer!" + packages.Packages[i].PromotionDiscountLabel + " Extra Coins!";
                        promo1.SetActive(true);
                        break;
                    case "com.spilgames.pixelwizard.pwcp5000":
                    case "com.spilgames.pixel_wizard.pwcp5000":
                        promoText2.text = "Offer!" + packages.Packages[i].PromotionDiscountLabel + " Extra Coins!";
                        promo2.SetActive(true);
                        break;
                    case "com.spilgames.pixelwizard.pwcp10000":
                    case "com.spilgames.pixel_wizard.pwcp10000":
                        promoText3.text = "Offer!" + packages.Packages[i].PromotionDiscountLabel + " Extra Coins!";
                        promo3.SetActive(true);
                        break;
                }
            }
            switch (packages.Packages[i].Id)
            {
                case "com.spilgames.pixelwizard.pwcp1000":
                case "com.spilgames.pixel_wizard.pwcp1000":
                    // The value string is parsed and truncated, and the label drops ".0": a value
                    // of "1000.0" gives a reward of 1000 and the text "Buy 1000 Coins". Items[0]
                    // must exist.
                    package1Reward = (int)float.Parse(packages.Packages[i].Items[0].GetRealValue());
                    coinPackButton1.text = "Buy " + packages.Packages[i].Items[0].GetRealValue().Replace(".0", string.Empty) + " Coins";
                    break;
                case "com.spilgames.pixelwizard.pwcp5000":
                case "com.spilgames.pixel_wizard.pwcp5000":
                    package2Reward = (int)float.Parse(packages.Packages[i].Items[0].GetRealValue());
                    coinPackButton2.text = "Buy " + packages.Packages[i].Items[0].GetRealValue().Replace(".0", string.Empty) + " Coins";
                    break;
                case "com.spilgames.pixelwizard.pwcp10000":
                case "com.spilgames.pixel_wizard.pwcp10000":
                    package3Reward = (int)float.Parse(packages.Packages[i].Items[0].GetRealValue());
                    coinPackButton3.text = "Buy " + packages.Packages[i].Items[0].GetRealValue().Replace(".0", string.Empty) + " Coins";
                    break;
            }
        }
    }

    void OnDisable()
    {
        Spil.Instance.OnAdAvailable -= OnAdAvalible;
        Spil.Instance.OnAdNotAvailable -= OnAdNotAvalible;
    }

    public void CheckForRewardedVideo()
    {
        print("Requesting Rewarded Video");
        // The button stays hidden until OnAdAvalible reports a Reward ad.
        rewardedVideoButton.SetActive(false);
        Spil.Instance.OnAdAvailable += OnAdAvalible;
        Spil.Instance.OnAdNotAvailable += OnAdNotAvalible;
        Spil.Instance.SendRequestRewardVideoEvent();
    }
	
	// Update is called once per frame
	void Update ()
	{
        coinsText.text = PixelData.coins.ToString();
	}

    public void UpdateIAPUI()
    {
        if (iapStatus == IAPStatus.Buying)
        {
            pleaseWaitPanel.SetActive(true);
        }
        else
        {
            pleaseWaitPanel.SetActive(false);
        }

        if (iapStatus == IAPStatus.Success)
        {
            purchaseSuccessPanel.SetActive(true);
        }
        else
        {
            purchaseSuccessPanel.SetActive(false);

        }

        if (iapStatus == IAPStatus.Fail)
        {
            purchaseFailedPanel.SetActive(true);
        }
        else
        {
            purchaseFailedPanel.SetActive(false);
        }
    }

    private void UpdateWizardPanel()
    {
        // Loops over acquiredWizard, so wizardbuttons and costPerWizards need at least as many
        // entries; owned wizards read SELECT, others their cost.
        for (int i = 0; i < acquiredWizard.Count; i++)
        {
            if (acquiredWizard[i] == true)
            {
                wizardbuttons[i].GetComponentInChildren<Text>().text = "SELECT";
            }
            else
            {
                wizardbuttons[i].GetComponentInChildren<Text>().text = costPerWizards[i].ToString();
            }
        }

        selectedImage.sprite = wizardPics[PixelData.selectedWizard];
    }

    public void TriggerCoinsPanel()
    {
        Animator anim = coinsPanel.GetComponent<Animator>();
        anim.SetBool("Active", !anim.GetBool("Active"));
    }

    public void TriggerWizardsPanel()
    {
        Animator anim = wizardsPanel.GetComponent<Animator>();
        anim.SetBool("Active", !anim.GetBool("Active"));
    }

    public void ExitShop()
    {
        if (wasMuted == false)
        {
            PixelData.muteAudio = false;
        }
        
        PixelData.SaveWizards(acquiredWizard);
        PixelData.Save();
        // Returns to the level index saved under levelBeforeShop, or 46 when the key is unset.
        Application.LoadLevel(PlayerPrefs.GetInt("levelBeforeShop", 46));
    }

    public void EndIAPProccess()
    {
        iapStatus = IAPStatus.End;
        UpdateIAPUI();
    }

    /// <summary>
    /// BuyWizard1 to BuyWizard8 map buttons to zero-based indices 0 to 7.
    /// </summary>
    public void BuyWizard1()
    {
        BuyWizard(0);
    }

    public void BuyWizard2()
    {
        BuyWizard(1);
    }

    public void BuyWizard3()
    {
        BuyWizard(2);
    }

    public void BuyWizard4()
    {
        BuyWizard(3);
    }

    public void BuyWizard5()
    {
        BuyWizard(4);
    }

    public void BuyWizard6()
    {
        BuyWizard(5);
    }

    public void BuyWizard7()
    {
        BuyWizard(6);
    }
        public void BuyWizard8()
    {
        BuyWizard(7);
    }
    private void BuyWizard(int wizard)
    {

        // Owned wizards pass even with no coins. An unowned one needs coins above zero and at
        // least its cost: with 300 coins and cost 500 it returns; with 500 coins it is bought,
        // leaving 0.
        if (PixelData.coins == 0 || PixelData.coins < costPerWizards[wizard])
        {
            if (acquiredWizard[wizard] == false)
            {
                return;
            }
        }

        if (acquiredWizard[wizard] == true)
        {
            // Owned wizards are only selected, with no coins spent.
            PixelData.SetWizard(wizard);
        }
        else
        {
            PixelData.selectedWizard = wizard;
            PixelData.coins -= costPerWizards[wizard];
            acquiredWizard[wizard] = true;
            // Ownership is saved at once; ExitShop saves it again along with the rest of
            // PixelData.
            PixelData.SaveWizards(acquiredWizard);
        }

        UpdateWizardPanel();
        PixelData.WalletUpdate("N/A", "N/A");
    }

    public void BuyCoinPack1()
    {
        // Buying shows the wait panel before the store call; UnityIAPController's ProcessPurchase
        // or OnPurchaseFailed later sets Success or Fail.
        iapStatus = IAPStatus.Buying;
        UpdateIAPUI();
        // Purchases use only the underscore spelling; UnityIAPController remembers it as
        // lastProduct to pick the reward.
        iapController.BuyProductID("com.spilgames.pixel_wizard.pwcp1000");
    }

    public void BuyCoinPack2()
    {
        iapStatus = IAPStatus.Buying;
        UpdateIAPUI();
        iapController.BuyProductID("com.spilgames.pixel_wizard.pwcp5000");

    }

    public void BuyCoinPack3()
    {
        iapStatus = IAPStatus.Buying;
        UpdateIAPUI();
        iapController.BuyProductID("com.spilgames.pixel_wizard.pwcp10000");
    }

    void OnAdAvalible(enumAdType adType)
    {
        print("ADTYPE AVALIBLE: " + adType.ToString());
        if (adType == enumAdType.Reward)
        {
            rewardedVideoButton.SetActive(true);
        }
    }

    void OnAdNotAvalible(enumAdType adType)
    {
        print("ADTYPE UNAVALIBLE: " + adType.ToString());
        if (adType == enumAdType.Reward)
        {
            rewardedVideoButton.SetActive(false);
        }
    }

    public void ShowRewardedVideo()
    {
        // Audio is muted for the video; ExitShop restores it only when it was unmuted on entry.
        PixelData.muteAudio = true;
        Spil.Instance.PlayVideo();
        rewardedVideoButton.SetActive(false);
        pleaseWaitPanel.SetActive(true);
    }

}
