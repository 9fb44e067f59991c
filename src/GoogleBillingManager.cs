/*
 * Wraps an Android in-app purchase singleton. init registers the product IDs, subscribes three
 * event handlers and starts the store connection. A static flag guards it, so it runs once per
 * process however many instances call Start. When billing setup succeeds, product details are
 * fetched; when that fetch succeeds, each product the inventory reports as purchased is consumed.
 * Consumption callbacks then apply per-SKU effects, such as writing the ads flag to PlayerPrefs.
 * purchase and consume are static pass-throughs for menus.
 */
using UnityEngine;

/*
GPG billing methods
*/

public class GoogleBillingManager : MonoBehaviour {

    /// <summary>
    /// Product identifiers passed to addProduct in init and to purchase or consume; incoming SKUs
    /// are matched against them by exact string comparison.
    /// </summary>
    public const string PURCHAS_REMOVE_ADS = "remove_ad";
    public const string PURCHAS_1          = "pay_1";
    public const string PURCHAS_5          = "pay_5";
    public const string PURCHAS_10         = "pay_10";
    public const string PURCHAS_25         = "pay_25";
    public const string PURCHAS_50         = "pay_50";
    /// <summary>
    /// Test SKU; init never registers it, but both the purchase and consume handlers still
    /// recognise it.
    /// </summary>
    public const string PURCHAS_TEST       = "android.test.purchased";
 
    

    private static bool ListnersAdded = false;
    private static bool _isInited     = false;

    void Start ()
    {
        init ();

    }

    public static void init()
    {

        // Static guard: each later call, from any instance's Start, returns here, so products and
        // listeners are registered only once.
        if(ListnersAdded) {
            return;
        }

        //Remove ads
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHAS_REMOVE_ADS);

        //Donate
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHAS_1);
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHAS_5);
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHAS_10);
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHAS_25);
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHAS_50);

        SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased",      OnProductPurchased);
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_consumed",       OnProductConsumed);
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
        
        SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
        ListnersAdded = true;
    }


    public static void purchase(string SKU) { SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(SKU);}

    public static void consume(string SKU) { SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(SKU);}

    public static bool isInited { get { return _isInited; } }



    //--------------------------------------
    //  EVENT HANDLERS
    //--------------------------------------

    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate _purchase) {
        // Only the test product is consumed at once; other successful purchases stay unconsumed
        // here and are picked up by the inventory sweep after the next billing setup.
        if(_purchase.SKU == PURCHAS_TEST) {
            //the test product is consumed right away
            consume(PURCHAS_TEST);
        }
    }

    private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
        if(purchase.SKU == PURCHAS_TEST) {
            AndroidMessage.Create("Test by", purchase.SKU);

        }
        // The ads flag becomes 1 only when a remove_ad consumption succeeds, not at purchase time.
        if(purchase.SKU == PURCHAS_REMOVE_ADS) { PlayerPrefs.SetInt("Ads", 1); }
    }

    private static void OnProductPurchased(UnionAssets.FLE.CEvent e) {
        BillingResult result = e.data as BillingResult;

        if(result.isSuccess) {
            OnProcessingPurchasedProduct(result.purchase);
        }


    }

    private static void OnProductConsumed(UnionAssets.FLE.CEvent e) {
        BillingResult result = e.data as BillingResult;
        if(result.isSuccess) {
            OnProcessingConsumeProduct(result.purchase);
        } else {
            AndroidMessage.Create(
                "Product Cousume Failed", 
                result.response.ToString() + " " + result.message
            );
        }
    }

    private static void OnBillingConnected(UnionAssets.FLE.CEvent e) {
        BillingResult result = e.data as BillingResult;
        // The listener is removed first, so setup completion is handled a single time even if the
        // event is raised again.
        SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
        if(result.isSuccess) {
            // The finish listener is added before the request is issued, so a completion raised
            // during the call still reaches it.
            SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
            SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
        }
    }

    private static void OnRetriveProductsFinised(UnionAssets.FLE.CEvent e) {
        BillingResult result = e.data as BillingResult;
        SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);

        if(result.isSuccess) {

            //Auto consume unconsumed products now
            foreach(GooglePurchaseTemplate purchase in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.purchases) {
                // Each purchase still owned is consumed, which leads to OnProductConsumed and its
                // per-SKU effects.
                if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(purchase.SKU)) {
                    consume(purchase.SKU);
                }
            }

        } else {
            // A failed detail fetch shows the response code and message in a native dialog.
            AndroidMessage.Create("Connection Responce", result.response.ToString() + " " + result.message);
        }
    }
}
