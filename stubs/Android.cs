// Stand-in for the Android plugin's ads (AdMob) and billing (Google Play): no phone, network or store here.
// Ads print what they would show. The store answers unpaid unless a test's own call sets Pays.
using System;
using System.Collections.Generic;
using UnionAssets.FLE;
using UnityEngine;

public class SA_Singleton<T> where T : new() {
    public static readonly T instance = new T();
}

public enum GADBannerSize { BANNER, MEDIUM_RECTANGLE }

public class GoogleMobileAdBanner {
    static int count;
    public readonly int id = ++count;
    public Action<GoogleMobileAdBanner> OnLoadedAction = delegate { };
    public bool IsOnScreen { get; private set; }

    public void Show() {
        IsOnScreen = true;
        Console.WriteLine($"banner {id} shown");
    }

    public void Hide() {
        IsOnScreen = false;
        Console.WriteLine($"banner {id} hidden");
    }

    public void SetBannerPosition(int x, int y) { }
    public void Refresh() { }
}

public class AndroidAdMobController {
    bool interstitialLoaded;
    public event Action OnInterstitialLoaded = delegate { }, OnInterstitialOpened = delegate { }, OnInterstitialClosed = delegate { };

    public void Init(string bannersUnitId) { }
    public void SetInterstisialsUnitID(string interstitialsUnitId) { }

    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) => CreateAdBanner();
    public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size) => CreateAdBanner();

    GoogleMobileAdBanner CreateAdBanner() {
        var banner = new GoogleMobileAdBanner();
        Console.WriteLine($"banner {banner.id} created");
        return banner;
    }

    public void DestroyBanner(int id) => Console.WriteLine($"banner {id} destroyed");

    /// <summary>
    /// Loads at once and raises OnInterstitialLoaded within this call; the real plugin loads over
    /// the network and raises it later.
    /// </summary>
    public void LoadInterstitialAd() {
        interstitialLoaded = true;
        Console.WriteLine("interstitial loaded");
        OnInterstitialLoaded();
    }

    // a loaded interstitial is shown once
    public void ShowInterstitialAd() {
        if (!interstitialLoaded)
            return;
        interstitialLoaded = false;
        // Opened and closed follow each other in one call here; with a real ad, closed comes only
        // when the user dismisses it.
        Console.WriteLine("interstitial shown");
        OnInterstitialOpened();
        Console.WriteLine("interstitial closed");
        OnInterstitialClosed();
    }
}

namespace UnionAssets.FLE {
    public class CEvent {
        public readonly object data;
        public CEvent(object data) => this.data = data;
    }
}

public class GooglePurchaseTemplate {
    public string SKU;
}

public class BillingResult {
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;
    public bool isSuccess => response == 0;
}

public class AndroidInventory {
    // replaced, never changed, so that no list changes under a caller's foreach
    public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
    public bool IsProductPurchased(string SKU) => purchases.Exists(p => p.SKU == SKU);
}

public class AndroidInAppPurchaseManager {
    public bool Pays;
    public readonly AndroidInventory inventory = new AndroidInventory();
    readonly List<string> products = new List<string>();
    readonly List<(string name, Action<CEvent> listener)> listeners = new List<(string, Action<CEvent>)>();

    public void addProduct(string SKU) => products.Add(SKU);
    public void addEventListener(string name, Action<CEvent> listener) => listeners.Add((name, listener));
    public void removeEventListener(string name, Action<CEvent> listener) => listeners.Remove((name, listener));

    // sent to the listeners of the moment, so that one may remove itself
    void Send(string name, int response, string message, GooglePurchaseTemplate purchase = null) {
        foreach (var (_, listener) in listeners.FindAll(l => l.name == name))
            listener(new CEvent(new BillingResult { response = response, message = message, purchase = purchase }));
    }

    public void loadStore() => Send("on_billing_setup_finished", 0, "Setup successful");
    public void retrieveProducDetails() => Send("on_retrieve_produc_finished", 0, $"Details of {products.Count} products");

    public void purchase(string SKU) {
        Console.WriteLine($"store: {SKU} {(Pays ? "paid" : "unpaid")}");
        if (!Pays) {
            Send("on_product_purchased", 1, "User canceled");
            return;
        }
        var bought = new GooglePurchaseTemplate { SKU = SKU };
        inventory.purchases = new List<GooglePurchaseTemplate>(inventory.purchases) { bought };
        Send("on_product_purchased", 0, "Purchased", bought);
    }

    public void consume(string SKU) {
        GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == SKU);
        if (owned == null) {
            Send("on_product_consumed", 8, "Item not owned");
            return;
        }
        inventory.purchases = inventory.purchases.FindAll(p => p != owned);
        Send("on_product_consumed", 0, "Consumed", owned);
    }
}

public static class AndroidMessage {
    public static void Create(string title, string message) => Console.WriteLine($"message {title}: {message}");
}
