/*
 * Connects the game to Unity IAP and reports successful purchases to an IapListener. Start begins
 * initialization only when no store controller exists, and because the controller and extension
 * fields are static, an IAPManager created in a later scene reuses the earlier connection.
 * BuyPackage goes through the controller, and the store answers asynchronously in ProcessPurchase
 * or OnPurchaseFailed, both of which forward a product id to IapListener. Instance holds whichever
 * IAPManager woke last.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

// Deriving the Store Listener
public class IAPManager : MonoBehaviour, IStoreListener
{
    // Unity IAP objects 
    private static IStoreController m_StoreController;
    // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // General product identifiers. Use these handles in the code to reference which product to purchase.
    public static string tear1Product = "tear1product";
    /// <summary>
    /// These ids are registered with the store builder and compared with purchased ids using
    /// ordinal, case-sensitive comparison, so they must match the store listing exactly.
    /// </summary>
    public static string tear2Product = "tear2product";
    public static string tear3Product = "tear3product";
    public static string noAdsProduct = "noadsproduct";

    private static System.Action<bool> rr;
    /// <summary>
    /// Must be assigned before any purchase callback arrives, because ProcessPurchase and
    /// OnPurchaseFailed call it without a null check.
    /// </summary>
    public IAPProductListener IapListener { get; set; }
    
    public static IAPManager Instance { get; set; }

    void Awake()
    {
        // Each new instance replaces the previous one, so Instance points to the most recently
        // awoken manager.
        Instance = this;      
    }

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Returns at once when already connected. Otherwise it registers the products and starts
    /// asynchronous initialization, whose result arrives in OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }
        
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        //Add products that will be purchasable and indicate its type.
        builder.AddProduct(noAdsProduct, ProductType.Consumable);
        // Every product is registered as consumable, so the store lets it be bought again after
        // each completed purchase.
        builder.AddProduct(tear1Product, ProductType.Consumable);
        builder.AddProduct(tear2Product, ProductType.Consumable);
        builder.AddProduct(tear3Product, ProductType.Consumable);
        builder.AddProduct(tear3Product, ProductType.Consumable);


        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are set together in OnInitialized and stay set for the rest of the process,
    /// since they are static.
    /// </summary>
    bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Only logs when initialization has not finished or the id is unknown to the store, and in
    /// those cases no callback reaches IapListener.
    /// </summary>
    public void BuyPackage(string productId)
    {
        // Buy the product
        BuyProductID(productId);
    }

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold 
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

    // Restore purchases
    // Never a good idea to auto-restore on Init, so this should be called via a user action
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
                    Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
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
        // From here IsInitialized is true and BuyPackage can reach the store.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Every failure reason is ignored, so the controller stays null and later purchases only
        // log that they are not initialized until InitializePurchasing is called again.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
            case InitializationFailureReason.PurchasingUnavailable:
            case InitializationFailureReason.NoProductsAvailable:
                break;
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal comparison is case-sensitive. An id that matches none of the four branches gets
        // no listener call but is still completed.
        if (string.Equals(args.purchasedProduct.definition.id, noAdsProduct, StringComparison.Ordinal))
        {
            IapListener.OnPurchaseSuccess(noAdsProduct);
        }

        else if (string.Equals(args.purchasedProduct.definition.id, tear1Product, StringComparison.Ordinal))
        {
            IapListener.OnPurchaseSuccess(tear1Product);
        }
        
        else if (string.Equals(args.purchasedProduct.definition.id, tear2Product, StringComparison.Ordinal))
        {
            IapListener.OnPurchaseSuccess(tear2Product);
        }
        
        else if (string.Equals(args.purchasedProduct.definition.id, tear3Product, StringComparison.Ordinal))
        {
            IapListener.OnPurchaseSuccess(tear3Product);
        }
        
        
        // Returning Complete tells Unity IAP the transaction is finished, so it is not redelivered
        // on the next launch. The grant therefore has to happen inside OnPurchaseSuccess before
        // this returns.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A duplicate transaction means the store considers the item already bought, so it is
        // reported as a success. Every other failure reason is dropped without notice.
        if (failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            // This passes the store-specific id rather than the definition id used in
            // ProcessPurchase. The two are the same unless a store-specific override was
            // configured, which the builder above does not do.
            IapListener.OnPurchaseSuccess(product.definition.storeSpecificId);
        }
    }
}
