using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener for a single non-consumable product, "double". It remembers one callback to
/// run after a purchase.
/// </summary>
public class IAPManager : SingletonMono<IAPManager>, IStoreListener
{
    public static string kProductIDdouble = "double";

    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;
    private AfterBuyIAP AfterBuyIAPEvent;

    /// <summary>
    /// Initialization starts here so it is under way before Start begins waiting on it.
    /// </summary>
    private void Awake()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    void Start()
    {
        StartCoroutine(CheckIsReceipt());
    }

    /// <summary>
    /// Yields every frame while the controller is null, including after OnInitializeFailed. Once it
    /// is set, the receipt state is copied to IsAlwaysDouble.
    /// </summary>
    private IEnumerator CheckIsReceipt()
    {
        while (m_StoreController == null && !IsInitialized())
        {
            yield return null;
        }

        PlayerPrefsManager.IsAlwaysDouble = ProductHasReceipt(kProductIDdouble);
    }

    public void InitializePurchasing()
    {
        // Guards against initializing Unity IAP twice.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // NonConsumable, so the store keeps ownership and hasReceipt reports it.
        builder.AddProduct(kProductIDdouble, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId, AfterBuyIAP afterBuyIAP)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            // Stored even when the product turns out not to be purchasable. ProcessPurchase runs
            // whichever callback was stored last.
            AfterBuyIAPEvent = afterBuyIAP;

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring.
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
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.

            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// False before initialization and for ids the store does not know.
    /// </summary>
    public bool ProductHasReceipt(string productID)
    {
        if (m_StoreController == null)
        {
            return false;
        }

        Product product = m_StoreController.products.WithID(productID);

        if (product != null)
        {
            return product.hasReceipt;
        }

        return false;
    }

    /// <summary>
    /// "Buy" is the label used until the store controller exists.
    /// </summary>
    public string ProductPrice(string productID)
    {
        if (m_StoreController == null)
        {
            return "Buy";
        }

        Product product = m_StoreController.products.WithID(productID);
        return product.metadata.localizedPriceString;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Every "double" purchase, new or restored, runs the stored callback; other ids are only
    /// logged. Returning Complete for all of them tells Unity IAP the transaction is finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product purchase attempt did succeed.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDdouble, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            if (AfterBuyIAPEvent != null)
                AfterBuyIAPEvent();
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id rather than the product id.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
