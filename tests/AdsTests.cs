/*
 * Tests of the ad banner, the interstitial and the remove-ads purchase, driven through Play, which
 * starts the scenes and returns what typed commands printed. Assertions look for printed lines
 * such as "banner N shown" and read the "Ads" PlayerPrefs key: 0 keeps ads on, and 1, set by
 * consuming the remove-ads product, keeps the banner hidden. The store's Pays flag decides whether
 * a purchase goes through. Tests that change Pays or Ads restore them, because these values are
 * static and shared by tests that run one at a time.
 */
using UnityEngine;
using Xunit;

public class AdsTests {
    static AndroidInAppPurchaseManager Store => SA_Singleton<AndroidInAppPurchaseManager>.instance;

    /// <summary>
    /// Starts the menu, then level 1, and returns what printed in the first 0.2 s, which is past
    /// the banner's delay.
    /// </summary>
    static string StartLevel() {
        Play.Start();
        return Play.Do("MenuCore StartGame 1", "wait 0.2");
    }

    [Fact]
    public void The_banner_shows_a_tenth_of_a_second_into_a_level_unless_ads_are_removed_and_again_when_an_interstitial_closes() {
        PlayerPrefs.SetInt("Ads", 0);
        Play.Start();
        // The 0.12 s after StartGame include loading the level, so the level's own tenth of a
        // second has not yet passed and no banner may show.
        Assert.DoesNotContain("shown", Play.Do("MenuCore StartGame 1", "wait 0.12"));
        int banner = Play.Find<GoogleAdMobManager>("GoogleAdMobManager").banner1.id;
        // Another 0.1 s, 0.22 s in all, passes it, and the line must name this banner's id.
        Assert.Contains($"banner {banner} shown", Play.Do("wait 0.1"));
        // Only text after "interstitial closed" is checked, so the banner must show again once the
        // interstitial closes; indexing [1] also fails the test if no close line printed.
        Assert.Contains($"banner {banner} shown", Play.Do("GoogleAdMobManager LoadInterstitialAd").Split("interstitial closed")[1]);
        PlayerPrefs.SetInt("Ads", 1);
        Assert.DoesNotContain("shown", StartLevel());
        PlayerPrefs.SetInt("Ads", 0);
    }

    [Fact]
    public void Remove_ads_unpaid_changes_nothing_and_once_paid_and_consumed_no_banner_shows() {
        PlayerPrefs.SetInt("Ads", 0);
        Play.Start();
        string printed = Play.Do("MenuCore Donat");
        Assert.Contains("sound click", printed);
        Assert.Contains("store: remove_ad unpaid", printed);
        Assert.Equal(0, PlayerPrefs.GetInt("Ads", 0));
        // From here purchases succeed; finally turns Pays off and Ads back to 0 even when an
        // assertion fails.
        Store.Pays = true;
        try {
            Play.Do("MenuCore Donat");
            Assert.True(Store.inventory.IsProductPurchased(GoogleBillingManager.PURCHAS_REMOVE_ADS));
            // Buying only puts the product in inventory; consuming it is what sets Ads to 1.
            GoogleBillingManager.consume(GoogleBillingManager.PURCHAS_REMOVE_ADS);
            Assert.Equal(1, PlayerPrefs.GetInt("Ads", 0));
            Assert.DoesNotContain("shown", StartLevel());
        } finally {
            Store.Pays = false;
            PlayerPrefs.SetInt("Ads", 0);
        }
    }

    [Fact]
    public void Billing_starts_once_the_test_product_is_consumed_at_once_and_a_failed_consume_says_so() {
        Play.Start();
        // Two starts in a row, so the exact count of 1 below would catch a purchase message
        // printed once per start.
        Play.Start();
        Store.Pays = true;
        try {
            string printed = Play.Printed(() => GoogleBillingManager.purchase(GoogleBillingManager.PURCHAS_TEST));
            Assert.Equal(1, Play.Count(printed, "message Test by: android.test.purchased"));
            // The test product is consumed at once, so it is no longer owned after purchase.
            Assert.False(Store.inventory.IsProductPurchased(GoogleBillingManager.PURCHAS_TEST));
        } finally {
            Store.Pays = false;
        }
        // Pays is off again and PURCHAS_1 was never bought, so consume must fail with code 8.
        string failed = Play.Printed(() => GoogleBillingManager.consume(GoogleBillingManager.PURCHAS_1));
        Assert.Contains("message Product Cousume Failed: 8 Item not owned", failed);
    }
}
