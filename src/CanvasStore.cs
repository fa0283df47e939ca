/*
 * Runs the in-app store for three durable products. Start fills each title and price from store
 * metadata and shows either a buy button or a purchased tick, depending on whether the product can
 * still be bought. Each purchase handler goes through PurchaseDurable. Its callback swaps the
 * button for the tick when the purchase succeeds, matching the product by the id it reports.
 */
using CI.WSANative.IAPStore;
using UnityEngine;
using UnityEngine.UI;

public class CanvasStore : MonoBehaviour
{
    public Text titlePremiumBundle;
    public Text titleLastShotIndicator;
    public Text titleXPDoubler;

    public Text pricePremiumBundle;
    public Text priceLastShotIndicator;
    public Text priceXPDoubler;

    public GameObject buttonPremiumBundle;
    public GameObject buttonLastShotIndicator;
    public GameObject buttonXPDoubler;
    public GameObject tickPremiumBundle;
    public GameObject tickLastShotIndicator;
    public GameObject tickXPDoubler;

    void Start()
    {
        /* Texts */
        WSAProduct product = IAPManager.GetProductMetadata(IAPManager.productIdPremiumBundle);
        // With no metadata, the title and price keep their editor text.
        if (product != null)
        {
            titlePremiumBundle.text = product.Name;
            pricePremiumBundle.text = product.FormattedPrice;
        }

        product = IAPManager.GetProductMetadata(IAPManager.productIdLastShotIndicator);
        if (product != null)
        {
            titleLastShotIndicator.text = product.Name;
            priceLastShotIndicator.text = product.FormattedPrice;
        }

        product = IAPManager.GetProductMetadata(IAPManager.productIdXPDoubler);
        if (product != null)
        {
            titleXPDoubler.text = product.Name;
            priceXPDoubler.text = product.FormattedPrice;
        }

        /* Icons */
        var isActive = IAPManager.IsProductPurchasable(IAPManager.productIdPremiumBundle);
        buttonPremiumBundle.SetActive(isActive == true);
        tickPremiumBundle.SetActive(isActive == false);

        isActive = IAPManager.IsProductPurchasable(IAPManager.productIdLastShotIndicator);
        buttonLastShotIndicator.SetActive(isActive == true);
        tickLastShotIndicator.SetActive(isActive == false);

        isActive = IAPManager.IsProductPurchasable(IAPManager.productIdXPDoubler);
        buttonXPDoubler.SetActive(isActive == true);
        tickXPDoubler.SetActive(isActive == false);
    }

    public void OnPurchasePremiumBundle()
    {
        PurchaseDurable(IAPManager.productIdPremiumBundle);
    }

    public void OnPurchaseLastShotIndicator()
    {
        PurchaseDurable(IAPManager.productIdLastShotIndicator);
    }

    public void OnPurchaseXPDoubler()
    {
        PurchaseDurable(IAPManager.productIdXPDoubler);
    }

    private void PurchaseDurable(string id)
    {
        // The callback chooses the row from the product id it receives, not from the id passed in.
        // A failed purchase changes nothing.
        IAPManager.BuyProduct(id, (string productId, bool sucess) =>
        {
            if (sucess)
            {
                if (productId.Equals(IAPManager.productIdPremiumBundle))
                {
                    buttonPremiumBundle.SetActive(false);
                    tickPremiumBundle.SetActive(true);
                }
                else if (productId.Equals(IAPManager.productIdLastShotIndicator))
                {
                    buttonLastShotIndicator.SetActive(false);
                    tickLastShotIndicator.SetActive(true);
                }
                else if (productId.Equals(IAPManager.productIdXPDoubler))
                {
                    buttonXPDoubler.SetActive(false);
                    tickXPDoubler.SetActive(true);
                }
            }
        });
    }
}
