using System;
using UnityEngine;
using UnityEngine.Purchasing;
using SpilGames.Unity;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Links Unity IAP with the shop UI. lastProduct tracks one purchase at a time.
/// </summary>
public class UnityIAPController : MonoBehaviour, IStoreListener 
{
    // Product id for the Android store
    public string[] googleProductIDs;
    
    // Product Id for the Apple store  
    public string[] appleProductIDs;


    // Unity store controller and store exension provider interfaces
    private IStoreController m_StoreController;          
    private IExtensionProvider m_StoreExtensionProvider; 

    /// <summary>
    /// ProcessPurchase picks the reward by this id, not by its args. Each BuyProductID call
    /// overwrites it.
    /// </summary>
    private string lastProduct = string.Empty;

    public ShopUIController shopUI;

    // Use this for initialization
    void Start()
    {  
        // Later calls to InitializePurchasing return early once both store references are set.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Create the configuration and specify what should be available for purchase
    /// </summary>
    public void InitializePurchasing()
    {   
        if (IsInitialized())
        {
            return;
        }
        
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Add a product to sell by way of its identifier.

        for (int i = 0; i < googleProductIDs.Length; i++)
        {
            // Only googleProductIDs are registered, each as Consumable so it can be bought
            // repeatedly.
            builder.AddProduct(googleProductIDs[i], ProductType.Consumable);   
        }

        // Initialization is asynchronous. Until OnInitialized runs, BuyProductID only logs.
        UnityPurchasing.Initialize(this, builder);
    }

    // Internal function to relay the initialization status of the storecontroller object
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// This method initiates the purchase and triggers the relevant process
    /// </summary>
    /// <param name="productId"></param>
    public void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        lastProduct = productId;
        try
        {
            // These failure branches only log. iapStatus stays as the caller set it.
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);
                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(String.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {

                // ... report the fact Purchasing has not succeeded initializing yet.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");
        
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

    }
        

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Coins are credited and saved before the receipt is parsed.
        RewardPlayer();

        shopUI.iapStatus = ShopUIController.IAPStatus.Success;
        shopUI.UpdateIAPUI();
        PixelData.WalletUpdate(lastProduct, "0");

        Debug.Log("Send IAP EVENT");

        // Expects the receipt's "Payload" to hold JSON whose "json" field is itself escaped JSON
        // with productId and orderId.
        var IAPArray = MiniJsonExtensions.HashtableFromJson(args.purchasedProduct.receipt); // set the IAP Dict to the returned receipt

        

            var IAPPayload = IAPArray["Payload"].ToString();

            JSONObject json = new JSONObject(IAPPayload);

            var str = json.GetField("json").str;

            // Removes every backslash so the escaped inner JSON parses.
            str = str.Replace("\\", string.Empty);

            JSONObject json2 = new JSONObject(str);

            var productId = json2.GetField("productId").str;

            var orderId = json2.GetField("orderId").str;

            Spil.Instance.TrackIAPPurchasedEvent(productId, orderId);
            Debug.Log("IAP Event Sent");
            
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch.
        
        return PurchaseProcessingResult.Complete;

    }
        
    void RewardPlayer()
    {
        // Both id spellings give the same pack reward. An unknown id credits nothing.
        switch (lastProduct)
        {
            case "com.spilgames.pixel_wizard.pwcp1000":
                PixelData.coins += ShopUIController.package1Reward;
                PixelData.Save();
                break;
            case "com.spilgames.pixel_wizard.pwcp5000":
                PixelData.coins += ShopUIController.package2Reward;
                PixelData.Save();
                break;
            case "com.spilgames.pixel_wizard.pwcp10000":
                PixelData.coins += ShopUIController.package3Reward;
                PixelData.Save();
                break;
            case "com.spilgames.pixelwizard.pwcp1000":
                PixelData.coins += ShopUIController.package1Reward;
                PixelData.Save();
                break;
            case "com.spilgames.pixelwizard.pwcp5000":
                PixelData.coins += ShopUIController.package2Reward;
                PixelData.Save();
                break;
            case "com.spilgames.pixelwizard.pwcp10000":
                PixelData.coins += ShopUIController.package3Reward;
                PixelData.Save();
                break;
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
        // Logs the failure with the store-specific id, then shows the failed panel.
        Spil.Instance.TrackIAPFailedEvent(failureReason.ToString(), product.definition.storeSpecificId.ToString());

        shopUI.iapStatus = ShopUIController.IAPStatus.Fail;
        shopUI.UpdateIAPUI();
        
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

}
