/*
 * Checks in-app purchases, interstitial ad pacing and analytics events against the DeltaDNA event
 * list. Purchases only take effect for ids added to the static
 * `AndroidInAppPurchaseManager.paidProducts` set. Their results are checked in the scene, in
 * PlayerPrefs and across restarts with new hosts. The ad tests send ad messages to the ad object
 * and count the matching Heyzap log lines, and the analytics test reads event parameters.
 */
using System.Collections.Generic;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Collects every recorded analytics event with the given name, in the order recorded.
    /// </summary>
    static List<GameEvent> Events(string name) => DDNA.Instance.events.Where(e => e.name == name).ToList();

    [Fact]
    public void J25_unpaid_purchases_unlock_nothing()
    {
        var host = Play.Fresh();
        Assert.Equal("UNLOCK\n<size=40></size>", host.Text("stagePrice 2"));
        // No product is in the paid set, so the three buys only log purchase attempts and no
        // transaction. Stage 2, unlock-all and ads stay unchanged, yet the restore still reports
        // success.
        host.Do("send iosController buyItem " + iosHelper.iap_unlock_stage2, "send iosController buyItem " + iosHelper.iap_unlock_all,
            "send iosController buyItem " + iosHelper.iap_remove_ads, "send iosController restorePurchases", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("ss_stage_unlocked_2"));
        Assert.Equal(0, PlayerPrefs.GetInt("ss_everything_unlocked_iap"));
        Assert.True(uiManager.adsEnabled);
        Assert.False(host.scene["stageUnlockPopup"].activeSelf);
        Assert.Equal(3, Events("thumbPurchaseAttempt").Count);
        Assert.Empty(Events("transaction"));
        Assert.Contains("[iOS] popup: Success: Restore Compleated", Debug.lines);
    }

    [Fact]
    public void Paid_stage_everything_and_no_ads_take_effect_and_are_remembered()
    {
        var host = Play.Fresh();
        // Marking stage 2 and no-ads as paid makes those buys succeed: each logs a transaction,
        // and unlocking the stage logs a `levelUp` with `unlockedByPurchase` true.
        AndroidInAppPurchaseManager.paidProducts.UnionWith(new[] { iosHelper.iap_unlock_stage2, iosHelper.iap_remove_ads });
        var shown = host.Do("send iosController buyItem " + iosHelper.iap_unlock_stage2);
        Assert.Contains("text unlockStageText = \"YOU HAVE UNLOCKED STAGE 2!\"", shown);
        Assert.Contains("show stageContainer 2", shown);
        Assert.Equal(iosHelper.iap_unlock_stage2, Events("transaction").Single().parameters["productID"]);
        Assert.Contains(Events("levelUp"), e => (bool)e.parameters["unlockedByPurchase"]);
        Assert.Contains("hide removeAdsBtn 0", host.Do("send iosController buyItem " + iosHelper.iap_remove_ads));
        Assert.False(uiManager.adsEnabled);

        var again = new Host();
        again.Begin();
        Assert.False(uiManager.adsEnabled);
        // `stageUnlocked` is zero-based, so index 1 is stage 2, kept after the restart, while
        // stage 3 at index 2 stays locked.
        Assert.Equal(1, again.scene.game.stageUnlocked[1]);
        Assert.Equal(0, again.scene.game.stageUnlocked[2]);
        AndroidInAppPurchaseManager.paidProducts.Add(iosHelper.iap_unlock_all);
        // Unlock-all is only applied by the restore after it is marked paid. It opens every stage
        // up to container 11 and level button 96, and a third start still sees it.
        again.Do("send iosController restorePurchases", "wait 0.1");
        Assert.True(again.scene.game.allStagesUnlocked);
        Assert.True(again.scene["stageContainer 11"].activeSelf);
        Assert.False(again.scene.game.levelUnlocksBtn[96].GetComponent<levelBtnManager>().locked);

        var third = new Host();
        third.Begin();
        Assert.True(third.scene.game.allStagesUnlocked);
        Assert.Equal(1, third.scene.game.stageUnlocked[10]);
    }

    [Fact]
    public void Paid_products_found_by_the_product_check_unlock_their_stages()
    {
        var host = Play.Fresh();
        AndroidInAppPurchaseManager.paidProducts.Add(iosHelper.iap_unlock_stage3);
        // Calling the product check directly picks up the paid stage 3 product (index 2) without a
        // buy. Ads stay enabled because no-ads is not paid.
        host.scene["iosController"].GetComponent<iosHelper>().checkProducts();
        host.Do("wait 0.1");
        Assert.Equal(1, host.scene.game.stageUnlocked[2]);
        Assert.Equal(0, host.scene.game.stageUnlocked[1]);
        Assert.True(uiManager.adsEnabled);
    }

    [Fact]
    public void J32_reset_and_game_over_ads_follow_frequency_and_cooldown()
    {
        var host = Play.Fresh();
        // The launch interstitial shows at start, so later end-of-game ads are counted separately
        // by their suffix.
        Assert.Contains(Debug.lines, l => l.StartsWith("[Heyzap] interstitial ad") && l.EndsWith("_onlaunch"));
        int Shown() => Debug.lines.Count(l => l.StartsWith("[Heyzap] interstitial ad") && l.EndsWith("_onendofgame"));
        // Each ad request is followed by "wait 0" so the ad object can handle the message before
        // the next request.
        void Ads(string ad, int times) { for (int i = 0; i < times; i++) { host.scene.adObject.SendMessage(ad); host.Do("wait 0"); } }
        // Two reset requests before 30 seconds pass show nothing. After the wait, the third shows
        // nothing and the fourth shows the first end-of-game ad.
        Ads("showResetAd", 2);
        Assert.Equal(0, Shown());
        host.Do("wait 30");
        Ads("showResetAd", 1);
        Assert.Equal(0, Shown());
        Ads("showResetAd", 1);
        Assert.Equal(1, Shown());
        // Game-over requests right after an ad show nothing. After another 30 seconds, two more
        // requests show the second ad.
        Ads("showGameOverAd", 2);
        Assert.Equal(1, Shown());
        host.Do("wait 30");
        Ads("showGameOverAd", 2);
        Assert.Equal(2, Shown());

        host.Do("send adManager showStaticAd", "send adManager showZapTest");
        Assert.Contains("[Heyzap] interstitial ad default", Debug.lines);
        Assert.Contains("[Heyzap] mediation test suite", Debug.lines);
    }

    [Fact]
    public void Engagement_parameters_change_and_save_the_ad_settings()
    {
        // Engagement parameters given before start set frequency 1 and cooldown 5. They are
        // written to PlayerPrefs and reported in an `adsFreqSet` event.
        Play.Fresh(h => DDNA.Instance.engageParameters = new Dictionary<string, object> { { "adsFrequency", 1 }, { "adsCooldown", 5 } });
        Assert.Equal(1, PlayerPrefs.GetInt("ss_ads_frequency"));
        Assert.Equal(5, Events("adsFreqSet").Single().parameters["adsCooldown"]);
        var again = new Host();
        again.Begin();
        var ads = again.scene.adObject.GetComponent<adsController>();
        Assert.Equal(1, ads.adsFrequency);
        // After the restart, waiting out the 5-second cooldown makes a single reset request enough
        // to show an end-of-game ad.
        again.Do("wait 5");
        ads.SendMessage("showResetAd");
        Assert.Contains(Debug.lines, l => l.StartsWith("[Heyzap] interstitial ad") && l.EndsWith("_onendofgame"));
    }

    [Fact]
    public void J33_analytics_events_carry_their_parameters()
    {
        var host = Play.Fresh();
        // The attribution data received here has to appear later as campaign and media source
        // parameters on the interstitial ad event.
        host.scene["AppsFlyerTrackerCallbacks"].SendMessage("didReceiveConversionData", "{\"media_source\":\"adnet\",\"campaign\":\"winter\"}");
        // Resetting the level logs a failure with reason "Level Reset". The drag then completes it
        // with 3 stars, adding a completion event and a GameAnalytics progression entry.
        host.Do("send uiController toLevelSelect", "send uiController playLevel 0", "wait 1", "send uiController resetLevel");
        host.Drag(6, 0);
        host.Do("wait 2", "send adManager showStaticAd");
        // Calling `trackUnlock` directly must log a `levelUp` with `unlockedByPurchase` false,
        // unlike a bought unlock.
        host.scene["iosController"].GetComponent<iosHelper>().trackUnlock(4);
        Assert.Equal("Level: 1-1", Events("missionStarted").First().parameters["missionName"]);
        Assert.Equal(11, Events("missionStarted").First().parameters["thumbMissionID"]);
        Assert.Equal("Level Reset", Events("missionFailed").Single().parameters["terminationReason"]);
        Assert.Equal(3, Events("missionCompleted").Single().parameters["userScore"]);
        Assert.Contains("progression Complete Level_1-1 score 3", GameAnalyticsSDK.GameAnalytics.events);
        Assert.False((bool)Events("levelUp").Single().parameters["unlockedByPurchase"]);
        var ad = Events("interstitialAdShown").Last();
        Assert.Equal("winter", ad.parameters["afAttrCampaign"]);
        Assert.Equal("adnet", ad.parameters["afAttrMediaSource"]);
    }
}
