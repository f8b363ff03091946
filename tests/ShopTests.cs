/*
 * Runs the shop through both store paths: UnityIAPShop by default, and AmazonInAppShop when Start
 * gets the path of a build-params file; it also covers the message popup and the no-ads offers.
 * Purchases are declined unless a test sets UnityPurchasing.pays or AmazonIapV2Impl.pays, and the
 * net command cuts or restores the network. Results are read from popup texts, saved crystals, the
 * ad state and the ad and analytics lines in the output.
 */
using System.IO;
using AMEvents;
using com.amazon.device.iap.cpt;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

public class UnityIAPShopTests : Play
{
    [Fact]
    public void PricesShownAndADeclinedPackShowsPurchaseFailed()
    {
        Start();
        Run("frames 1");
        Assert.Equal("$0.99", Get<InAppButtonScript>("Pack1").price.text);
        Run("click ShopButton", "click Pack1");
        // A declined pack shows the failure message and an interstitial and logs its analytics
        // name. The progress panel stays up until the message closes and is gone within 30 frames.
        Assert.True(Message.panel.isShowing);
        Assert.Equal("Purchase failed", Message.message.text);
        Assert.Contains("Ad: interstitial shown", Output);
        Assert.Contains("Analytics: InappPurchaseFailed Small_Diamonds", Output);
        Assert.True(Get<PopupPanel>("PurchaseProgress").isShowing);
        Message.panel.ClosePanel();
        Run("frames 30");
        Assert.False(Get<PopupPanel>("PurchaseProgress").isShowing);
    }

    [Fact]
    public void PaidPacksAddTheirCrystalsOnce()
    {
        Start();
        Run("frames 1", "click ShopButton");
        UnityPurchasing.pays = true;
        // Crystals add up across clicks: 20, then 60 more to 80, then 120 more to 200, each pack
        // counted once.
        Assert.Equal(new[] { 20, 80, 200 }, CrystalsAfterEachPack());
        Assert.False(Message.panel.isShowing);
        Assert.False(Get<PopupPanel>("PurchaseProgress").isShowing);
    }

    [Fact]
    public void PaidNoAdsDisablesAdsAndTheNoAdsButtons()
    {
        Start();
        Run("frames 1", "click ShopButton");
        UnityPurchasing.pays = true;
        Run("click RemoveAds");
        Assert.True(Ad.Banner.IsAdDisabled());
        Assert.False(Get<InAppButtonScript>("RemoveAds").button.interactable);
        Assert.Null(Object.FindObjectOfType<noadsBtn>());
    }

    [Fact]
    public void WithNoNetworkAPackClickAsksToCheckTheConnectionUntilTheStoreSetsUp()
    {
        Start();
        // With the network off before the first frame, the store has not set up, so a pack click
        // shows the connection message and no progress panel. 600 frames are ten seconds at the
        // fixed 1/60 s step, after which prices are expected.
        Run("net off", "click ShopButton", "click Pack1");
        Assert.Equal("Check your internet connection", Message.message.text);
        Assert.False(Get<PopupPanel>("PurchaseProgress").isShowing);
        Run("net on", "frames 600");
        Assert.Equal("$0.99", Get<InAppButtonScript>("Pack1").price.text);
    }

    [Fact]
    public void RestoreHandsBackPaidNoAdsOnAppleOnly()
    {
        Start();
        Run("frames 1", "click ShopButton", "click RestoreButton");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Output);

        Start("IPhonePlayer");
        Run("frames 1", "click ShopButton");
        UnityPurchasing.pays = true;
        Run("click RemoveAds");
        // Clearing the prefs after buying no-ads leaves it to the restore on IPhonePlayer to turn
        // ads off again.
        PlayerPrefs.DeleteAll();
        Run("click RestoreButton");
        Assert.True(Ad.Banner.IsAdDisabled());
        Assert.Contains("RestorePurchases continuing: True", Output);
    }

    [Fact]
    public void TheAdCrossOpensTheNoAdsTabAndBuysNoAds()
    {
        Start();
        // The ad's cross opens the shop on the no-ads tab with each item tab hidden and tries to
        // buy RemoveAds, which is declined.
        Run("frames 1", "cross");
        Assert.True(Get<StickmanShopPopup>("ShopPopup").isShowing);
        Assert.True(Get<StickmanShopPopup>("ShopPopup").noAdsTab.activeSelf);
        Assert.DoesNotContain(Get<StickmanShopPopup>("ShopPopup").itemTabs, tab => tab.activeSelf);
        Assert.Contains("Analytics: InappPurchaseFailed RemoveAds", Output);
        Assert.Equal("Purchase failed", Message.message.text);
    }

    [Fact]
    public void TheAdCrossWithNoStoreAsksToCheckTheConnectionThenShowsAnAd()
    {
        Start();
        // With no store, the cross shows the connection message instead of the shop, and closing
        // it shows one interstitial.
        Run("net off", "frames 1", "cross");
        Assert.Equal("Check your internet connection", Message.message.text);
        Assert.False(Get<StickmanShopPopup>("ShopPopup").isShowing);
        Message.panel.ClosePanel();
        Assert.Equal(1, Count("Ad: interstitial shown"));
    }
}

public class AmazonInAppShopTests : Play
{
    /// <summary>
    /// Writes a build-params file with an innerID to the temp folder and returns its path, which
    /// Start passes on to pick the AmazonInAppShop path.
    /// </summary>
    static string AmazonBuild()
    {
        var file = Path.Combine(Path.GetTempPath(), "amazon-build-params.json");
        File.WriteAllText(file, "{ \"innerID\": \"com.game.amazon\" }");
        return file;
    }

    [Fact]
    public void PricesShownAndDeclinedPurchasesShowPurchaseFailed()
    {
        Start(AmazonBuild());
        Run("frames 1");
        // This shop writes prices to buyText rather than price.
        Assert.Equal("$0.99", Get<InAppButtonScript>("Pack1").buyText.text);
        Run("click ShopButton", "click Pack1");
        Assert.Equal("Purchase failed", Message.message.text);
        Assert.Equal(1, Count("Analytics: InappPurchaseFailed Small_Pack"));
        // After the message is closed, the cross tries NoAds and fails, and no crystals are added.
        Run("click MessageOK", "cross");
        Assert.Contains("Analytics: InappPurchaseFailed NoAds", Output);
        Assert.Equal(0, PlayerPrefs.GetInt("Crystals"));
    }

    [Fact]
    public void PaidPurchasesAddCrystalsAndDisableAdsAndRestoreHidesItsButton()
    {
        Start(AmazonBuild());
        Run("frames 1", "click ShopButton");
        AmazonIapV2Impl.pays = true;
        Assert.Equal(new[] { 20, 80, 200 }, CrystalsAfterEachPack());
        Run("click RemoveAds");
        Assert.True(Ad.Banner.IsAdDisabled());
        Assert.False(Get<InAppButtonScript>("RemoveAds").button.interactable);
        Run("click RestoreButton");
        Assert.False(Get<StickmanShopPopup>("ShopPopup").restoreButton.gameObject.activeSelf);
        Assert.Contains("Banner Buy", Output);
    }

    [Fact]
    public void OpeningTheShopWithNoNetworkShowsConnectionLostAndClosesItAfter()
    {
        Start(AmazonBuild());
        Run("net off", "click ShopButton");
        Assert.Equal("Connection lost", Message.message.text);
        Run("click MessageOK");
        Assert.False(Get<StickmanShopPopup>("ShopPopup").isShowing);
    }

    [Fact]
    public void IsGoneOnOtherBuilds()
    {
        Start();
        // The AmazonInAppShop object exists at start and is removed by the first frame on a build
        // without the params file, leaving UnityIAPShop.
        Assert.NotNull(Object.FindObjectOfType<AmazonInAppShop>());
        Run("frames 1");
        Assert.Null(Object.FindObjectOfType<AmazonInAppShop>());
        Assert.NotNull(Object.FindObjectOfType<UnityIAPShop>());
    }
}

public class NoAdsOfferTests : Play
{
    [Fact]
    public void MessagePopupShowsTheMessageAndAnAdUnlessToldNot()
    {
        Start();
        bool closedListenerCalled = false;
        Message.panel.onPanelClosed.AddListener(() => closedListenerCalled = true);
        Message.ShowMessage("Hello");
        Assert.True(Message.panel.isShowing);
        Assert.Equal("Hello", Message.message.text);
        Message.panel.ClosePanel();
        // A listener added before ShowMessage is not called when the panel closes.
        Assert.False(closedListenerCalled);
        Message.showAD();
        Message.a = true;
        Message.showAD();
        // showAD shows one interstitial while a is false and none once a is true, so the count is
        // 1.
        Assert.Equal(1, Count("Ad: interstitial shown"));
    }

    [Fact]
    public void OfferOverlayShowsBuysAndCloses()
    {
        // isFirst is static and outlasts earlier tests, so it is reset before Start. The first
        // Show then leaves the fade off, and the second shows it.
        kotik.isFirst = true;
        Start();
        var fade = Object.FindObjectOfType<kotik>().fade;
        Run("frames 1", "call Kotik Show");
        Assert.False(fade.activeSelf);
        Run("call Kotik Show");
        Assert.True(fade.activeSelf);
        // Buying with no network shows the connection message and hides the overlay. With the
        // network back, the decline shows Purchase failed.
        Run("net off", "click KotikBuy");
        Assert.Equal("Check your internet connection", Message.message.text);
        Assert.False(fade.activeSelf);
        Message.panel.ClosePanel();
        Run("net on", "call Kotik Show", "click KotikBuy");
        Assert.Equal("Purchase failed", Message.message.text);
        Assert.False(fade.activeSelf);
        Run("call Kotik Show", "click KotikPaid");
        Assert.Contains("OpenURL https://example.com/no-ads", Output);
        int ads = Count("Ad: interstitial shown");
        // Closing the overlay hides it and shows one more interstitial.
        Run("click KotikClose");
        Assert.False(fade.activeSelf);
        Assert.Equal(ads + 1, Count("Ad: interstitial shown"));
        fade.SetActive(true);
        Ad.Banner.DisableAd();
        Run("frames 1");
        Assert.False(fade.activeSelf);
    }

    [Fact]
    public void NoAdsButtonBuysNoAdsAndGoesOnceAdsAreOff()
    {
        Start();
        Run("frames 1", "click NoAdsButton");
        Assert.Contains("Analytics: InappPurchaseFailed RemoveAds", Output);
        Assert.NotNull(Object.FindObjectOfType<noadsBtn>());
        Ad.Banner.DisableAd();
        Run("frames 1");
        // The no-ads button stays while ads are on and is gone one frame after they are disabled.
        Assert.Null(Object.FindObjectOfType<noadsBtn>());
    }
}
