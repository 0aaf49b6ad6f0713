/*
 * Sells gold and booster packs through Unity IAP and credits them to the game state. Start
 * registers the product catalogue once and hands it to UnityPurchasing. UnityPurchasing later
 * calls OnInitialized, which stores the controller and extension provider in static fields. Until
 * then, every buy or restore call only logs and returns. The Buy methods pass a product id to
 * InitiatePurchase, and the store answers asynchronously through ProcessPurchase or
 * OnPurchaseFailed. ProcessPurchase adds the reward to Game.Instance, appends a log entry and
 * calls AfterPurchase, which saves three data groups and shows a completion popup in the active
 * scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

/// <summary>
/// Implements IStoreListener so that UnityPurchasing reports initialization and purchase outcomes
/// back to this same object.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Assigned in Awake, so an instance that wakes later replaces an earlier one as the reachable
    /// manager.
    /// </summary>
    public static IAPManager Instance { get; private set; }

    /// <summary>
    /// These product ids are shared by catalogue registration, the Buy methods and the
    /// ProcessPurchase comparisons. They are compared ordinally, so each must match the store id
    /// exactly, including case. They are mutable statics, so changing one before
    /// InitializePurchasing changes what gets registered.
    /// </summary>
    public static string PRODUCT_GOLD_15 = "gold15";
    public static string PRODUCT_GOLD_50 = "gold50";
    public static string PRODUCT_GOLD_100 = "gold100";
    public static string PRODUCT_GOLD_250 = "gold250";
    public static string PRODUCT_GOLD_500 = "gold500";
    public static string PRODUCT_GOLD_1000 = "gold1000";

    /// <summary>
    /// The starter pack is the only product registered as NonConsumable; all the others are
    /// consumables.
    /// </summary>
    public static string PRODUCT_PACK_STARTER = "packstarter";
    public static string PRODUCT_PACK_1 = "pack1";
    public static string PRODUCT_PACK_2 = "pack2";
    public static string PRODUCT_PACK_3 = "pack3";
    public static string PRODUCT_PACK_4 = "pack4";

    /// <summary>
    /// Static, so the store connection outlives this component across scene loads. Both fields stay
    /// null until OnInitialized runs.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    private static Action<bool> ph;


    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Skips setup when an earlier instance already received OnInitialized, since the
        // controller is shared through a static field.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // Guards against registering the catalogue and initializing UnityPurchasing a second time.
        if (IsInitialized())
        {
            return;
        }

        // StandardPurchasingModule selects the store for the platform the game is running on.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(PRODUCT_GOLD_15, ProductType.Consumable);
        builder.AddProduct(PRODUCT_GOLD_50, ProductType.Consumable);
        builder.AddProduct(PRODUCT_GOLD_100, ProductType.Consumable);
        builder.AddProduct(PRODUCT_GOLD_250, ProductType.Consumable);
        builder.AddProduct(PRODUCT_GOLD_500, ProductType.Consumable);
        builder.AddProduct(PRODUCT_GOLD_1000, ProductType.Consumable);

        builder.AddProduct(PRODUCT_PACK_1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_PACK_2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_PACK_3, ProductType.Consumable);
        builder.AddProduct(PRODUCT_PACK_4, ProductType.Consumable);

        // As a NonConsumable, the store keeps ownership of this product, unlike the gold and pack
        // consumables, which are used up once credited.
        builder.AddProduct(PRODUCT_PACK_STARTER, ProductType.NonConsumable);

        // Initialization finishes asynchronously. Success arrives in OnInitialized and failure in
        // OnInitializeFailed, both on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Called by each recognized branch of ProcessPurchase after the reward is credited, so the new
    /// totals are written locally before the UI is touched.
    /// </summary>
    public void AfterPurchase()
    {
        DataSaveManager.Instance.WriteLocal(WriteDataType.General);
        DataSaveManager.Instance.WriteLocal(WriteDataType.Gameplay);
        DataSaveManager.Instance.WriteLocal(WriteDataType.IAP);

        // The Map scene has its own UI manager, whose displayed values must be refreshed along
        // with the popup. Every other scene only gets UIController's popup.
        if (SceneManager.GetActiveScene().name == "Map")
        {
            MapUIManager.Instance.UpdateValues();
            MapUIManager.Instance.ShowPurchaseCompletedPopup();
        } else
        {
            UIController.Instance.ShowPurchaseCompletedPopup();
        }
    }

    private bool IsInitialized()
    {
        // Both references arrive together in OnInitialized, so either one being null means
        // initialization has not succeeded yet.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Parameterless wrappers, one per product, so a UI button can start each purchase directly.
    /// </summary>
    public void BuyGold15()
    {
        BuyProductID(PRODUCT_GOLD_15);
    }

    public void BuyGold50()
    {
        BuyProductID(PRODUCT_GOLD_50);
    }

    public void BuyGold100()
    {
        BuyProductID(PRODUCT_GOLD_100);
    }

    public void BuyGold250()
    {
        BuyProductID(PRODUCT_GOLD_250);
    }

    public void BuyGold500()
    {
        BuyProductID(PRODUCT_GOLD_500);
    }

    public void BuyGold1000()
    {
        BuyProductID(PRODUCT_GOLD_1000);
    }

    public void BuyPackStarter()
    {
        BuyProductID(PRODUCT_PACK_STARTER);
    }

    public void BuyPack1()
    {
        BuyProductID(PRODUCT_PACK_1);
    }

    public void BuyPack2()
    {
        BuyProductID(PRODUCT_PACK_2);
    }

    public void BuyPack3()
    {
        BuyProductID(PRODUCT_PACK_3);
    }

    public void BuyPack4()
    {
        BuyProductID(PRODUCT_PACK_4);
    }

    public void BuyConsumable()
    {
    }

    public void BuyNonConsumable()
    {
    }

    public void BuySubscription()
    {
    }

    /// <summary>
    /// Starts a purchase only when the store is ready and the id names a product that this device's
    /// store knows and can currently sell. Every failure path only logs, without telling the caller
    /// or the player.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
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


    /// <summary>
    /// Only logs. The controller stays null, so later buy and restore calls keep failing
    /// IsInitialized until InitializePurchasing succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Compares the purchased id against each known product in turn and credits Game.Instance. For
    /// example, a pack2 purchase adds 100 gold and 3 to each of the four boosters, then logs and
    /// saves. Because each branch calls AfterPurchase itself, the unrecognized-product branch saves
    /// nothing and shows no popup.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_GOLD_15, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 15;
            // Each entry is appended as "||", then the local short date, then a comma and the
            // product constant's name. IAPLog therefore grows by one such record per credited
            // purchase.
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_GOLD_15";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_GOLD_50, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 50;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_GOLD_50";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_GOLD_100, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 100;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_GOLD_100";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_GOLD_250, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 250;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_GOLD_250";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_GOLD_500, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 500;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_GOLD_500";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_GOLD_1000, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 1000;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_GOLD_1000";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_PACK_STARTER, StringComparison.Ordinal))
        {
            // Besides 50 gold and 5 of each booster, the starter pack sets StarterPackSold.
            Game.Instance.Gold += 50;
            Game.Instance.Booster1 += 5;
            Game.Instance.Booster2 += 5;
            Game.Instance.Booster3 += 5;
            Game.Instance.Booster4 += 5;
            Game.Instance.StarterPackSold = true;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_PACK_STARTER";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_PACK_1, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 60;
            Game.Instance.Booster1 += 1;
            Game.Instance.Booster2 += 1;
            Game.Instance.Booster3 += 1;
            Game.Instance.Booster4 += 1;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_PACK_1";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_PACK_2, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 100;
            Game.Instance.Booster1 += 3;
            Game.Instance.Booster2 += 3;
            Game.Instance.Booster3 += 3;
            Game.Instance.Booster4 += 3;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_PACK_2";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_PACK_3, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 250;
            Game.Instance.Booster1 += 5;
            Game.Instance.Booster2 += 5;
            Game.Instance.Booster3 += 5;
            Game.Instance.Booster4 += 5;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_PACK_3";
            AfterPurchase();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_PACK_4, StringComparison.Ordinal))
        {
            Game.Instance.Gold += 500;
            Game.Instance.Booster1 += 10;
            Game.Instance.Booster2 += 10;
            Game.Instance.Booster3 += 10;
            Game.Instance.Booster4 += 10;
            Game.Instance.IAPLog += "||" + DateTime.Now.ToShortDateString() + ",PRODUCT_PACK_4";
            AfterPurchase();
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            // Unrecognized ids are only logged; execution still reaches the Complete return below.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Only logs the store-specific id and the reason. No game state changes and no popup is shown.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
