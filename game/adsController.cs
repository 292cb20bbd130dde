/*
 * Shows ads through Heyzap and reports ad activity to DeltaDNA, GameAnalytics and AppsFlyer. Start
 * initialises Heyzap, fetches ads and registers listeners. Those listeners grant the level skip
 * after a completed rewarded video, log interstitial shows and clicks, and track which network
 * showed the last ad. Update keeps adTimer as the seconds since startTime. The reset and game-over
 * paths compare adTimer with adsCooldown and count calls against adsFrequency. Those two limits
 * are read from PlayerPrefs and then overwritten, and saved again, by a DeltaDNA engagement
 * response that arrives asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DeltaDNA;
using GameAnalyticsSDK;
using System;

public class adsController : MonoBehaviour {

	public GameObject uiController;
	public bool adAvailable = true;

	public bool devMode;

	/// <summary>
	/// Counts calls to showResetAd made after the cooldown has passed; it returns to zero once an
	/// ad is shown.
	/// </summary>
	public int resetAds;
	/// <summary>
	/// Same as resetAds, but for showGameOverAd, so the two paths keep separate counts.
	/// </summary>
	public int gameOverAds;
	/// <summary>
	/// Recomputed every frame in Update, so writes from elsewhere are overwritten on the next
	/// frame.
	/// </summary>
	public float adTimer;
	public float startTime;
	public int mission_id;
	public GameObject iosController;
	public string uniqueUserId = string.Empty;

	public string appKey = "YOUR_APP_KEY";
	public string adsremoved = "false";

	/// <summary>
	/// With these defaults the launch check polls every 0.25 s for 5 s, which is at most 20
	/// availability checks.
	/// </summary>
	public float CrossPromoCheckLoopTime = 0.25f;
	public float CrossPromoTimeout = 5f;

	/// <summary>
	/// These defaults apply until PlayerPrefs or the engagement response supplies a positive value.
	/// </summary>
	public int adsFrequency = 2;
	public int adsCooldown = 30;

	/// <summary>
	/// Overwritten by the network callback on each "show", so reward and interstitial events report
	/// the network that showed the most recent ad.
	/// </summary>
	public string AdNetwork = "HeyZap";

	void Start () {

        Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
        Heyzap.HZInterstitialAd.Fetch("spiral_onlaunch");
        Heyzap.HZIncentivizedAd.Fetch();

        // Only a completed rewarded view skips the level. The mission_id sent here is the one set
        // by RewardedVideoButtonClicked before the ad was shown.
        Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
            if (adState.Equals("incentivized_result_complete"))
            {
                uiController.SendMessage("skipToNextLevel");

                DeltaDNA.GameEvent gameEvent = new DeltaDNA.GameEvent("videoRewardAwarded");
                gameEvent
                    .AddParam("adNetwork", AdNetwork)
                    .AddParam("thumbMissionID", mission_id)
                    .AddParam("afAttrCampaign", AppsFlyerTrackerCallbacks.af_campaign)
                    .AddParam("afAttrMediaSource", AppsFlyerTrackerCallbacks.af_media_source)
                    .AddParam("thumbAdvID", iosController.GetComponent<iosHelper>().game_IDFA);

                DDNA.Instance.RecordEvent(gameEvent);

                //GA
                GameAnalytics.NewDesignEvent("Level Skipped (Rewarded AD)");
            }
        };

        Heyzap.HZIncentivizedAd.SetDisplayListener(listener);

        Heyzap.HZInterstitialAd.AdDisplayListener listenerGeneral = delegate (string adState, string adTag) {
            if (adState.Equals("show"))
            {
                DeltaDNA.GameEvent gameEvent = new DeltaDNA.GameEvent("interstitialAdShown");
                gameEvent
                    .AddParam("adNetwork", AdNetwork)
                    .AddParam("thumbAdvID", iosController.GetComponent<iosHelper>().game_IDFA)
                    .AddParam("afAttrCampaign", AppsFlyerTrackerCallbacks.af_campaign)
                    .AddParam("afAttrMediaSource", AppsFlyerTrackerCallbacks.af_media_source);

                DDNA.Instance.RecordEvent(gameEvent);

                //GA
                GameAnalytics.NewDesignEvent("Ad Shown");
            }
            if (adState.Equals("click"))
            {
                DeltaDNA.GameEvent gameEvent = new DeltaDNA.GameEvent("interstitialAdClicked");
                gameEvent
                    .AddParam("adNetwork", AdNetwork)
                    .AddParam("thumbAdvID", iosController.GetComponent<iosHelper>().game_IDFA)
                    .AddParam("afAttrCampaign", AppsFlyerTrackerCallbacks.af_campaign)
                    .AddParam("afAttrMediaSource", AppsFlyerTrackerCallbacks.af_media_source);

                DDNA.Instance.RecordEvent(gameEvent);

                //GA
                GameAnalytics.NewDesignEvent("Ad Clicked");
            }
        };

        Heyzap.HZInterstitialAd.SetDisplayListener(listenerGeneral);
        
        // Runs for every network callback, but only "show" updates AdNetwork.
        Heyzap.HeyzapAds.NetworkCallbackListener NetworkListener = delegate (string network, string callback) {
            if (callback.Equals("show"))
            {
                AdNetwork = network;
            }
        };
        Heyzap.HeyzapAds.SetNetworkCallbackListener(NetworkListener);

		// Starts the cooldown clock at launch, so no reset or game-over ad is counted during the
		// first adsCooldown seconds.
		adTimer = 0.0f;
		startTime = Time.time;

		loadDeltaInfo ();

		// Runs after the launch interstitial fetch is requested; the coroutine polls because that
		// fetch may not have finished yet.
		ShowStartInterstitial ();

        //Apps Flyer
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.setIsDebug(true);
        //added these to be listeners for inapp purchases
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");

        AppsFlyer.setIsSandbox(true);

        AppsFlyer.trackAppLaunch();
    }

    
	void Update () {
		adTimer = Time.time - startTime;
	}

	public void setMissionID () {
		// For example, stage 3 and stage_level 7 give mission_id 37.
		mission_id = iosController.GetComponent<iosHelper>().stage * 10 + iosController.GetComponent<iosHelper>().stage_level;
	}

	public void ShowStartInterstitial() {
		StartCoroutine(CrossPromoChecker());
	}

	private IEnumerator CrossPromoChecker() {
		// totalTime adds up the requested wait lengths rather than measuring elapsed time; if no
		// ad becomes available in that span, the coroutine ends without showing one.
		var totalTime = 0f;
		while (totalTime < CrossPromoTimeout) {
			if (Heyzap.HZInterstitialAd.IsAvailable()) {
				Heyzap.HZShowOptions showOptions = new Heyzap.HZShowOptions();
				showOptions.Tag = "spiral_onlaunch";
				Heyzap.HZInterstitialAd.ShowWithOptions(showOptions);
				yield break;
			}

			totalTime += CrossPromoCheckLoopTime;

			yield return new WaitForSeconds(CrossPromoCheckLoopTime);
		}
	}

	//DDNA stuff
	public void loadDeltaInfo () {

		//just making sure this is initialised
		if (PlayerPrefs.GetInt("ss_ads_frequency") > 0) {
            // PlayerPrefs.GetInt returns 0 for a missing key, so only a previously saved positive
            // value replaces the default.
            adsFrequency = PlayerPrefs.GetInt("ss_ads_frequency");
		}
        //same here
        if (PlayerPrefs.GetInt("ss_ads_cooldown") > 0) {
            adsCooldown = PlayerPrefs.GetInt("ss_ads_cooldown");
		}

		Engagement engagement = new Engagement("onGameStart");

		// The callback runs later, so values it sets may arrive after launch. Saving them to
		// PlayerPrefs makes them the starting values on the next run.
		DDNA.Instance.RequestEngagement(engagement, response => {
			if (response != null && response.ContainsKey("parameters")) {
				Dictionary<string,object> parameters = (Dictionary<string,object>)response["parameters"];

				if (parameters.ContainsKey("adsFrequency")) {
                    // Convert.ToInt32 accepts whatever numeric boxed type the parsed response
                    // holds, such as long or double.
                    adsFrequency = Convert.ToInt32(parameters["adsFrequency"]);
                    PlayerPrefs.SetInt("ss_ads_frequency", adsFrequency);
				}

				if (parameters.ContainsKey("adsCooldown")) {
					adsCooldown = Convert.ToInt32(parameters["adsCooldown"]);
                    PlayerPrefs.SetInt("ss_ads_cooldown", adsCooldown);
				}
                // The settings event is sent only when the response carried parameters, even if
                // neither key was present.
                RecordAdsFreqency();
			}
            print("Engagement respones: " + (response != null && response.ContainsKey("parameters")));
		});
	}

	void RecordAdsFreqency() {
		DeltaDNA.GameEvent gameEvent = new DeltaDNA.GameEvent("adsFreqSet");
		gameEvent
			.AddParam("adsFrequency", adsFrequency)
			.AddParam("adsCooldown", adsCooldown);

		DDNA.Instance.RecordEvent(gameEvent);
	}

	void OnApplicationPause (bool isPaused) {
	}

	void showStaticAd () {
        // Falls back to an interstitial without checking whether one is available.
        if (Heyzap.HZVideoAd.IsAvailable()) {
            Heyzap.HZVideoAd.Show();
        }
        else {
            Heyzap.HZInterstitialAd.Show();
        }
	}

	void showResetAd () {
        // Example with cooldown 30 and frequency 2: calls before 30 s are ignored. After that, the
        // first call counts 1 and the second shows the ad. It then zeroes the counter and resets
        // startTime, so the next ad needs another 30 s plus two calls.
        if (adTimer >= adsCooldown) {
			resetAds += 1;
            if (resetAds >= adsFrequency) {
                Heyzap.HZShowOptions showOptions = new Heyzap.HZShowOptions();
                showOptions.Tag = "spiral_onendofgame";
                Heyzap.HZInterstitialAd.ShowWithOptions(showOptions);
				resetAds = 0;
                startTime = Time.time;
			}
		}
	}

	void showGameOverAd () {
        // Same rule as showResetAd, applied with its own counter.
        if (adTimer >= adsCooldown) {
			gameOverAds += 1;
            if (gameOverAds >= adsFrequency) {
                Heyzap.HZShowOptions showOptions = new Heyzap.HZShowOptions();
                showOptions.Tag = "spiral_onendofgame";
                Heyzap.HZInterstitialAd.ShowWithOptions(showOptions);
				gameOverAds = 0;
                startTime = Time.time;
			}
		}
	}

	public void showZapTest () {
        Heyzap.HeyzapAds.ShowMediationTestSuite();
    }

    public void RewardedVideoButtonClicked()
    {
        setMissionID();

        uiController.SendMessage("hideSkipVideo");

        // In devMode the reward is granted immediately without an ad, and the event omits the
        // AppsFlyer attribution parameters.
        if (devMode)
        {
            uiController.SendMessage("skipToNextLevel");

            DeltaDNA.GameEvent gameEvent = new DeltaDNA.GameEvent("videoRewardAwarded");
            gameEvent
                .AddParam("adNetwork", AdNetwork)
                .AddParam("thumbMissionID", mission_id)
                .AddParam("thumbAdvID", iosController.GetComponent<iosHelper>().game_IDFA);

            DDNA.Instance.RecordEvent(gameEvent);

        }
        else
        {

            // If no ad is ready, nothing is shown and no reward follows. Otherwise the reward
            // comes later through the listener registered in Start.
            if (Heyzap.HZIncentivizedAd.IsAvailable())
            {
                Heyzap.HZIncentivizedAd.Show();
            }

            // Requests the next rewarded ad whether or not one was just shown.
            Heyzap.HZIncentivizedAd.Fetch();
        }
    }

    /// <summary>
    /// These handlers only log.
    /// </summary>
    void RewardedVideoAdClosedEvent () {
		Debug.Log("I got RewardedVideoAdClosedEvent");
	}
	void VideoStartEvent () {
		Debug.Log("I got VideoStartEvent");
	}
	void VideoEndEvent () {
		Debug.Log("I got VideoEndEvent");
    }
}
