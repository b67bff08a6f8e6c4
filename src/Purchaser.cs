/*
 * Registers the two products with Unity IAP in Awake and keeps the store controller once
 * OnInitialized hands it over; until then Buy only logs and refuses. A completed no-ads purchase
 * is saved in PlayerPrefs, while any other completed product finishes the level of the active
 * Player. Failures are only logged.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store listener for Unity IAP: no-ads is bought once, skip each time a level is skipped.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener {

    public static Purchaser Instance;
    public const string NoAdsProduct = "noads", SkipProduct = "skip";

    private IStoreController _Store;

    void Awake()
    {
        Instance = this;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(NoAdsProduct, ProductType.NonConsumable);
        builder.AddProduct(SkipProduct, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyNoAds()
    {
        Buy(NoAdsProduct);
    }

    public void BuySkip()
    {
        Buy(SkipProduct);
    }

    void Buy(string product)
    {
        if (_Store == null)
        {
            Debug.Log("Purchase refused, the store has not started: " + product);
            return;
        }
        _Store.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _Store = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.id == NoAdsProduct)
        {
            // GetNoAds reads 1 as bought.
            PlayerPrefs.SetInt("NoAds", 1);
        }
        else
        {
            // Find sees only an active object named Player, so a skip completes the level
            // currently being played.
            GameObject.Find("Player").GetComponent<PlayerController>().Finished();
        }
        // Complete tells IAP that the purchase needs no later confirmation.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + reason);
    }
}
