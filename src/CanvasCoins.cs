/*
 * Fills the four coin-pack titles and prices from IAPManager store metadata and starts a purchase
 * when a pack button calls OnPurchasePack.
 */
using UnityEngine;
using UnityEngine.UI;
using CI.WSANative.IAPStore;

public class CanvasCoins : MonoBehaviour
{
    public Text titleCoinPack1;
    public Text titleCoinPack2;
    public Text titleCoinPack3;
    public Text titleCoinPack4;
    public Text priceCoinPack1;
    public Text priceCoinPack2;
    public Text priceCoinPack3;
    public Text priceCoinPack4;

    public void Start()
    {
        // Product ids are the shared prefix plus the pack number, e.g. + 1 gives the id ending in
        // coinpack1; a null result, as before the store initializes, leaves the labels unchanged.
        WSAProduct product = IAPManager.GetProductMetadata(IAPManager.productIdCoinPack + 1);
        if (product != null)
        {    
            titleCoinPack1.text = product.Name;
            priceCoinPack1.text = product.FormattedPrice;
        }

        product = IAPManager.GetProductMetadata(IAPManager.productIdCoinPack + 2);
        if (product != null)
        { 
            titleCoinPack2.text = product.Name;
            priceCoinPack2.text = product.FormattedPrice;
        }

        product = IAPManager.GetProductMetadata(IAPManager.productIdCoinPack + 3);
        if (product != null)
        {
            titleCoinPack3.text = product.Name;
            priceCoinPack3.text = product.FormattedPrice;
        }

        product = IAPManager.GetProductMetadata(IAPManager.productIdCoinPack + 4);
        if (product != null)
        {       
            titleCoinPack4.text = product.Name;
            priceCoinPack4.text = product.FormattedPrice;
        }
    }

    public void OnPurchasePack(int id)
    {
        // Only a successful purchase closes the Popup on this object; if the store is not
        // initialized or the product is unavailable, BuyProduct returns without calling back.
        IAPManager.BuyProduct(IAPManager.productIdCoinPack + id, (productId, sucess) =>
        {
            if (sucess)
            {
                Popup popup = GetComponent<Popup>();
                if (popup != null)
                {
                    popup.Close();
                }
            }
        });
    }
}
