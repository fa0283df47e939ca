/*
 * Wraps Unity Purchasing for three non-consumable products and four consumable coin packs, with
 * one listener instance receiving store events. InitializePurchasing registers the products, and
 * once the store reports back OnInitialized stores the controller and extensions. Until both are
 * set, every other static method returns early with a fallback value. BuyProduct keeps the
 * caller's callback and starts the purchase; ProcessPurchase then grants coins for coin packs or
 * the premium bundle, sends transaction analytics and reports success, while OnPurchaseFailed
 * reports failure. GetProductMetadata converts store data into WSAProduct objects for the shop UI.
 */
using CI.WSANative.IAPStore;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : IStoreListener
{
    // Singleton.
    static readonly IAPManager instance = new IAPManager();
    private IAPManager() { }
    public static IAPManager Instance { get { return instance; } }

    // Products.
    public static readonly string productIdPremiumBundle = "com.solralia.minigolfbuddies.premiumbundle";
    public static readonly string productIdLastShotIndicator = "com.solralia.minigolfbuddies.lastshotindicator";
    public static readonly string productIdXPDoubler = "com.solralia.minigolfbuddies.xpdoubler";
    public static readonly string productIdCoinPack = "com.solralia.minigolfbuddies.coinpack";

    /// <summary>
    /// Maps a product id to the transaction ids GrantConsumable recorded; it lives only in memory,
    /// so it starts empty on each app run.
    /// </summary>
    private static Dictionary<string, List<Guid>> grantedConsumableTransactionIds = new Dictionary<string, List<Guid>>();

    // Platform specific implementations.
    private static List<WSAProduct> products;
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Holds the callback of the most recent BuyProduct; a new purchase replaces it and nothing
    /// clears it, so it also receives the results of later store events.
    /// </summary>
    private static Action<string, bool> callbackPurchaseAndroid;
    private static Action<bool> callbackRestorePurchases;

    public static void InitializePurchasing()
    {
        // Initialization finishes asynchronously through OnInitialized or OnInitializeFailed, so a
        // second call made before then registers the products again; any exception here is
        // ignored.
        if (IsInitialized())
            return;

        try
        {
            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);

            builder.AddProduct(productIdPremiumBundle, ProductType.NonConsumable, new IDs { { productIdPremiumBundle, GooglePlay.Name } });
            builder.AddProduct(productIdLastShotIndicator, ProductType.NonConsumable, new IDs { { productIdLastShotIndicator, GooglePlay.Name } });
            builder.AddProduct(productIdXPDoubler, ProductType.NonConsumable, new IDs { { productIdXPDoubler, GooglePlay.Name } });
            builder.AddProduct(productIdCoinPack + 1, ProductType.Consumable, new IDs { { productIdCoinPack + 1, GooglePlay.Name } });
            builder.AddProduct(productIdCoinPack + 2, ProductType.Consumable, new IDs { { productIdCoinPack + 2, GooglePlay.Name } });
            builder.AddProduct(productIdCoinPack + 3, ProductType.Consumable, new IDs { { productIdCoinPack + 3, GooglePlay.Name } });
            builder.AddProduct(productIdCoinPack + 4, ProductType.Consumable, new IDs { { productIdCoinPack + 4, GooglePlay.Name } });
            
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey("GOOGLE_PLAY_PUBLIC_KEY");
            UnityPurchasing.Initialize(Instance, builder);
        }
        catch (Exception e)
        {
        }
    }

    public static bool IsProductPurchasable(string productId)
    {
        // Returns true before initialization and after any exception; false only for unknown or
        // unavailable products or a non-consumable that already has a receipt.
        if (!IsInitialized())
        {
            return true;
        }

        try
        {
            var product = m_StoreController.products.WithID(productId);
            if (product == null || !product.availableToPurchase)
            {
                return false;
            }

            // && binds tighter than ||, so consumables and subscriptions are always purchasable
            // here, and a non-consumable only while it has no receipt.
            return product.definition.type == ProductType.Consumable ||
                    product.definition.type == ProductType.Subscription ||
                    (product.definition.type == ProductType.NonConsumable) && !product.hasReceipt;
        }
        catch (Exception e)
        {
        }
        return true;
    }

    public static WSAProduct GetProductMetadata(string productId)
    {
        if (!IsInitialized())
        {
            return null;
        }

        try
        {
            var product = m_StoreController.products.WithID(productId);
            if (product == null)
            {
                return null;
            }

            var metadata = product.metadata;
            // The title loses the suffix " (Mini Golf Buddies)", e.g. "Coin Pack (Mini Golf
            // Buddies)" becomes "Coin Pack"; every type other than Consumable, subscriptions
            // included, is reported as Durable.
            return new WSAProduct
            {
                Id = product.definition.id,
                Description = metadata.localizedDescription,
                Name = metadata.localizedTitle.Replace(" (Mini Golf Buddies)", string.Empty),
                FormattedPrice = metadata.localizedPriceString,
                ProductType = product.definition.type == ProductType.Consumable ? "Consumable" : "Durable"
            };
        }
        catch (Exception e)
        {
        }

        return null;
    }

    public static void BuyProduct(string productId, Action<string, bool> callbackPurchaseEnded)
    {
        // These early returns call no callback, so a caller waiting on it hears nothing; only an
        // exception reports false right away. Otherwise the result arrives later through
        // ProcessPurchase or OnPurchaseFailed.
        if (!IsInitialized())
        {
            return;
        }

        try
        {
            var product = m_StoreController.products.WithID(productId);
            if (product == null || !product.availableToPurchase)
            {
                return;
            }

            callbackPurchaseAndroid = callbackPurchaseEnded;
            m_StoreController.InitiatePurchase(product);
        }
        catch (Exception e)
        {
            if (callbackPurchaseEnded != null)
            {
                callbackPurchaseEnded(productId, false);
            }
        }
    }

    private static bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    private static bool IsConsumableGranted(string productId, Guid transactionId)
    {
        if (!grantedConsumableTransactionIds.ContainsKey(productId))
        {
            return false;
        }
        else
        {
            return grantedConsumableTransactionIds[productId].Contains(transactionId);
        }
    }

    private static void GrantConsumable(string productId, Guid transactionId)
    {
        // The transaction id is recorded before the product check, so it is kept even for a
        // product that matches no coin pack.
        if (!grantedConsumableTransactionIds.ContainsKey(productId))
        {
            grantedConsumableTransactionIds.Add(productId, new List<Guid>());
        }
        grantedConsumableTransactionIds[productId].Add(transactionId);

        int amountGold;
        int price;

        // Each pack maps to a coin amount and the price value sent to analytics, e.g. coinpack3
        // adds 3200 coins and reports 1499 with USD.
        if (productId.Equals(productIdCoinPack + 1))
        {
            amountGold = 200;
            price = 149;
        }
        else if (productId.Equals(productIdCoinPack + 2))
        {
            amountGold = 1200;
            price = 699;
        }
        else if (productId.Equals(productIdCoinPack + 3))
        {
            amountGold = 3200;
            price = 1499;
        }
        else if (productId.Equals(productIdCoinPack + 4))
        {
            amountGold = 8000;
            price = 2999;
        }
        else
        {
            return;
        }

        // Saving here persists the coins as part of the grant, before ProcessPurchase reports
        // success to the caller.
        GameManager.gameData.coins += amountGold;
        GameManager.gameData.Save();

        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (scene.Contains("Level"))
        {
            scene = "Level";
        }

        AnalyticsManager.SendTransactionData(productId, price, "USD", null, null);
    }

    private static void GrantDurable(string productId)
    {
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (scene.Contains("Level"))
        {
            scene = "Level";
        }

        // Only the premium bundle changes game data, adding 500 coins and saving; the other two
        // durables only report analytics, and unknown ids do nothing.
        if (productId.Equals(productIdPremiumBundle))
        {
            int premiumCoins = 500;
            GameManager.gameData.coins += premiumCoins;
            GameManager.gameData.Save();

            AnalyticsManager.SendTransactionData(productId, 299, "USD", null, null);
        }
        else if (productId.Equals(productIdLastShotIndicator))
        {
            AnalyticsManager.SendTransactionData(productId, 199, "USD", null, null);
        }
        else if (productId.Equals(productIdXPDoubler))
        {
            AnalyticsManager.SendTransactionData(productId, 199, "USD", null, null);
        }
    }

    public static void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }

        // Restoring runs only on iPhone and macOS players, and elsewhere this does nothing.
        // Restored purchases are delivered through ProcessPurchase, and the result lambda ignores
        // the outcome.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                // Do nothing.
            });
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Failure is ignored, so IsInitialized stays false and every method keeps its not-initialized
    /// fallback.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) {}

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (callbackPurchaseAndroid != null)
        {
            callbackPurchaseAndroid(product.definition.id, false);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;

        if (args.purchasedProduct.definition.type == ProductType.Consumable)
        {
            // Each call uses a new Guid, so every delivered consumable purchase is granted.
            GrantConsumable(productId, Guid.NewGuid());
        }
        else
        {
            GrantDurable(productId);
        }

        if (callbackPurchaseAndroid != null)
        {
            callbackPurchaseAndroid(productId, true);
        }

        // Complete tells Unity Purchasing the purchase is fully handled, so the store finishes the
        // transaction instead of redelivering it.
        return PurchaseProcessingResult.Complete;
    }
}
