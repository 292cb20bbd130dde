/*
 * Connects the game to its platform services: App Store and Google Play purchases, Game Center and
 * Google Play Games sign-in, leaderboards, achievements and cloud saves, Everyplay recording, and
 * DeltaDNA and GameAnalytics events. Start wires the services' callbacks to handlers here. Results
 * arrive asynchronously and are either written into PlayerPrefs flags or forwarded to uiController
 * and gc by SendMessage. Public methods set the played stage, level and leaderboard ids, and score
 * submission, recording metadata and analytics read them later, so setStage and setLevel must run
 * before those. Sign-in cancellation, unlocks, ranks, achievements and the rate-us answer persist
 * in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GameAnalyticsSDK;
using ANMiniJSON;
using DeltaDNA;

/// <summary>
/// InitGameCenter marks this GameObject DontDestroyOnLoad, so it survives scene loads. Commands go
/// to the UI, sound and game objects through SendMessage on uiController, soundController and gc.
/// Renaming a receiving method there therefore fails only at run time, not at compile time.
/// </summary>
public class iosHelper : MonoBehaviour
{
	/// <summary>
	/// App Store product ids. Each one equals its _android counterpart string for string, which is
	/// why the Android purchase handler can compare Google SKUs against these iOS constants.
	/// </summary>
	public const 	string iap_remove_ads 	= "spiral_noads";
	public const 	string iap_unlock_stage2 	= "spiral_unlock_stage2";
	public const 	string iap_unlock_stage3 	= "spiral_unlock_stage3";
	public const 	string iap_unlock_stage4 	= "spiral_unlock_stage4";
	public const 	string iap_unlock_stage5 	= "spiral_unlock_stage5";
	public const 	string iap_unlock_stage6 	= "spiral_unlock_stage6";
	public const 	string iap_unlock_stage7 	= "spiral_unlock_stage7";
	public const 	string iap_unlock_stage8 	= "spiral_unlock_stage8";
	public const 	string iap_unlock_stage9 	= "spiral_unlock_stage9";
	public const 	string iap_unlock_stage10 	= "spiral_unlock_stage10";
	public const 	string iap_unlock_stage11	= "spiral_unlock_stage11";
	public const 	string iap_unlock_all	= "spiral_unlock_all";
	#region android ids
		/// <summary>
		/// Google Play SKUs. Switch statements use them as case labels, so they must stay const and
		/// distinct from each other.
		/// </summary>
		public const 	string iap_remove_ads_android 	= "spiral_noads";
		public const 	string iap_unlock_stage2_android 	= "spiral_unlock_stage2";
		public const 	string iap_unlock_stage3_android 	= "spiral_unlock_stage3";
		public const 	string iap_unlock_stage4_android 	= "spiral_unlock_stage4";
		public const 	string iap_unlock_stage5_android 	= "spiral_unlock_stage5";
		public const 	string iap_unlock_stage6_android 	= "spiral_unlock_stage6";
		public const 	string iap_unlock_stage7_android 	= "spiral_unlock_stage7";
		public const 	string iap_unlock_stage8_android 	= "spiral_unlock_stage8";
		public const 	string iap_unlock_stage9_android 	= "spiral_unlock_stage9";
		public const 	string iap_unlock_stage10_android 	= "spiral_unlock_stage10";
		public const 	string iap_unlock_stage11_android	= "spiral_unlock_stage11";
		public const 	string iap_unlock_all_android	= "spiral_unlock_all";
		#endregion android ids
		/// <summary>
		/// Price labels for the stage unlock buttons. Both price handlers write indices 0 through
		/// 9, so the array needs at least ten entries.
		/// </summary>
		public Text[] stagePrices;

	/// <summary>
	/// Static, so every instance shares it. Product registration and event subscription in
	/// InitStore happen at most once per process, while the iOS LoadStore still runs on every
	/// Start.
	/// </summary>
	private static bool IsInitialized;

	/// <summary>
	/// Set by OnReadyForRecording once Everyplay reports it can record. Until then startRecord
	/// never starts the recorder.
	/// </summary>
	public bool recordingReady;
	/// <summary>
	/// Completion time stored by completeTime and attached to the recording as metadata by
	/// stopRecord.
	/// </summary>
	public float levelTime;
	public GameObject wrBtn;

	public GameObject uiController;
	public GameObject soundController;

	/// <summary>
	/// True after a successful Google Play connection. GooglePlayLogin uses it to choose between
	/// connecting and signing out, and only the connection result sets it to true.
	/// </summary>
	public bool gm_logged_in;
	/// <summary>
	/// Sign-in related buttons. InitGameCenter sets indices 0 to 2 and InitGoogleManager sets 3 and
	/// 4, so at least five entries are needed.
	/// </summary>
	public GameObject[] gpBtns;
	public Text gpSettingsText;
	public GameObject gc;
	/// <summary>
	/// Filled in on a successful connection. ActionLeaderboardsLoaded reads its playerId to look up
	/// the player's ranks.
	/// </summary>
	public GooglePlayerTemplate player_id;

	public Button saveRestore;
	public GameObject savePopup;
	public Animator savePopupAnim;
	public Text saveMessage;

	/// <summary>
	/// True between startRecord and either stopRecord or cancelRecord. While it is set, returning
	/// to the app opens the pause screen.
	/// </summary>
	public bool allowPause;

	/// <summary>
	/// Stage and level currently being played. They feed recording metadata, analytics event names
	/// and the challenge message, while uiStage tracks the stage browsed in menus.
	/// </summary>
	public int stage = 1;
	public int stage_level = 1;
	public int uiStage = 1;

	/// <summary>
	/// Game Center id for the played stage, set by setStage. The per-stage ids below also form
	/// PlayerPrefs rank keys as the id plus "_rank".
	/// </summary>
	public string leaderboardId = "spiral_leaderboard_stage1";
	public string uiLeaderboardId = "spiral_leaderboard_stage1";
	private string leaderboardId_stage1 = "spiral_leaderboard_stage1";
	private string leaderboardId_stage2 = "spiral_leaderboard_stage2";
	private string leaderboardId_stage3 = "spiral_leaderboard_stage3";
	private string leaderboardId_stage4 = "spiral_leaderboard_stage4";
	private string leaderboardId_stage5 = "spiral_leaderboard_stage5";
	private string leaderboardId_stage6 = "spiral_leaderboard_stage6";
	private string leaderboardId_stage7 = "spiral_leaderboard_stage7";
	private string leaderboardId_stage8 = "spiral_leaderboard_stage8";
	private string leaderboardId_stage9 = "spiral_leaderboard_stage9";
	private string leaderboardId_stage10 = "spiral_leaderboard_stage10";
	private string leaderboardId_stage11 = "spiral_leaderboard_stage11";

	/// <summary>
	/// Google Play id used for score submission and the stage leaderboard view. Both setStage and
	/// setUIstage overwrite it.
	/// </summary>
	public string android_leaderboardId = "GPGS_LEADERBOARD_STAGE1";
	public string android_uiLeaderboardId = "GPGS_LEADERBOARD_STAGE1";
	private string android_leaderboardId_stage1 = "GPGS_LEADERBOARD_STAGE1";
	private string android_leaderboardId_stage2 = "GPGS_LEADERBOARD_STAGE2";
	private string android_leaderboardId_stage3 = "GPGS_LEADERBOARD_STAGE3";
	private string android_leaderboardId_stage4 = "GPGS_LEADERBOARD_STAGE4";
	private string android_leaderboardId_stage5 = "GPGS_LEADERBOARD_STAGE5";
	private string android_leaderboardId_stage6 = "GPGS_LEADERBOARD_STAGE6";
	private string android_leaderboardId_stage7 = "GPGS_LEADERBOARD_STAGE7";
	private string android_leaderboardId_stage8 = "GPGS_LEADERBOARD_STAGE8";
	private string android_leaderboardId_stage9 = "GPGS_LEADERBOARD_STAGE9";
	private string android_leaderboardId_stage10 = "GPGS_LEADERBOARD_STAGE10";
	private string android_leaderboardId_stage11 = "GPGS_LEADERBOARD_STAGE11";

	/// <summary>
	/// Advertising id sent with purchase attempt events. Start seeds it, and a successful
	/// ActionAdvertisingIdLoaded may replace it.
	/// </summary>
	public string game_IDFA = string.Empty;
	public string rateUrl = "market://details?id=com.ixrizo.spiral";

	
	// Use this for initialization
	void Start () {
		// Game Center setup runs before Google setup. It marks this object DontDestroyOnLoad and
		// sets gpBtns 0 to 2; InitGoogleManager then sets 3 and 4 and may start an automatic
		// connection.
		InitGameCenter();
		InitGoogleManager();
		AndroidApp.instance.OnActivityResult 	+= OnActivityResult;
		InitStore();

		Everyplay.ReadyForRecording += OnReadyForRecording;

		// A null iOS ad id falls back to the device identifier. On Android a later advertising-id
		// result can overwrite either value.
		game_IDFA = ncGetIDWrapper.GetIosAdId();

		if(game_IDFA == null)
			game_IDFA = SystemInfo.deviceUniqueIdentifier;

		InitDeltaDna();
	
		// Subscribes to native iOS lifecycle notifications. The handlers pause and resume
		// Everyplay recording as the app loses and regains the foreground.
		IOSNativeAppEvents.Instance.Subscribe();
		IOSNativeAppEvents.OnApplicationDidReceiveMemoryWarning += OnApplicationDidReceiveMemoryWarning;
		IOSNativeAppEvents.OnApplicationDidBecomeActive         += OnApplicationDidBecomeActive;
		IOSNativeAppEvents.OnApplicationWillResignActive        += OnApplicationWillResignActive;

	}

	/// <summary>
	/// Resumes a paused recording and reconnects Google Play unless the player cancelled sign-in
	/// earlier (ss_signin_canceled == 1). It also shows the pause screen if a recorded level was in
	/// progress.
	/// </summary>
	void OnStart()
	{
	
		if(Everyplay.IsPaused()) {
			Everyplay.ResumeRecording();
		}
		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED && PlayerPrefs.GetInt ("ss_signin_canceled") != 1)  {	
			GooglePlayConnection.Instance.Connect();
		}
			
		if(allowPause) {
			uiController.SendMessage("showPauseScreen");
			
		}
		
	}
	
	/// <summary>
	/// Only logs the activity result code and request id for debugging; no state changes.
	/// </summary>
	void OnActivityResult(AndroidActivityResult result) {
		Debug.Log ("Activity event: OnActivityResult");
		Debug.Log ("result.code: " + result.code);
		Debug.Log ("result.requestId: " + result.requestId);
	}


	/// <summary>
	/// Unity passes true when the app goes to the background and false when it returns. Leaving
	/// pauses an active recording. Returning resumes it and, only when a paused recording was
	/// resumed, retries Google Play sign-in. The pause screen is requested on both transitions
	/// while allowPause is set.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {

		if(pauseStatus == true) {
				if(Everyplay.IsRecording()) {
					Everyplay.PauseRecording();
				}
			} else {
					if(Everyplay.IsPaused()) {
						Everyplay.ResumeRecording();
						if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED && PlayerPrefs.GetInt ("ss_signin_canceled") != 1)  {	
							GooglePlayConnection.Instance.Connect();
						}
					}
			}
			
		
			if(allowPause) {
				uiController.SendMessage("showPauseScreen");
				
			}
		
	}

	/// <summary>
	/// iOS counterpart of the resume path. A paused recording is resumed and the pause screen is
	/// shown without checking allowPause.
	/// </summary>
	void OnApplicationDidBecomeActive()
	{
			
			if(Everyplay.IsPaused())
			{
				Everyplay.ResumeRecording();
				uiController.SendMessage("showPauseScreen");
			}
	
	}
	
	/// <summary>
	/// Pauses an active recording when iOS is about to move the app out of the foreground; a
	/// recording that is not running is left alone.
	/// </summary>
	void OnApplicationWillResignActive()
	{
			if(Everyplay.IsRecording())
			{
				Everyplay.PauseRecording();
			}
	
	}
	
	void OnApplicationDidReceiveMemoryWarning()
	{
	
	}
	
		#region DELTADNA
	/// <summary>
	/// Sets DeltaDNA's debug flag and client version first. It then registers the device for Google
	/// cloud messaging with its result and push handlers, asks for the last message, and starts the
	/// DeltaDNA SDK last.
	/// </summary>
	void InitDeltaDna() {
			
		DeltaDNA.DDNA.Instance.Settings.DebugMode = true;
		// This version string is also copied into the missionStarted and missionCompleted events
		// below.
		DeltaDNA.DDNA.Instance.ClientVersion = "(8) 1.0.8";
		
		GoogleCloudMessageService.instance.RgisterDevice();
		GoogleCloudMessageService.ActionCMDRegistrationResult 	+= HandleActionCMDRegistrationResult;
		GoogleCloudMessageService.ActionCouldMessageLoaded += OnMessageLoaded;
		GoogleCloudMessageService.ActionGCMPushLaunched   	+= HandleActionGCMPushLaunched;
		GoogleCloudMessageService.ActionGCMPushReceived 	+= HandleActionGCMPushReceived;
		GoogleCloudMessageService.ActionCouldMessageLoaded += OnMessageLoaded;
				
		GoogleCloudMessageService.instance.LoadLastMessage();
		GoogleCloudMessageService.Instance.Init();
			
		DDNA.Instance.StartSDK("YOUR_DELTADNA_ENVIRONMENT_KEY", "YOUR_DELTADNA_COLLECT_URL", "YOUR_DELTADNA_ENGAGE_URL");
	}
	/// <summary>
	/// Both push handlers show the message text in a native popup, with its data payload serialised
	/// to JSON.
	/// </summary>
	void HandleActionGCMPushReceived (string message, Dictionary<string,object> data) {
		AN_PoupsProxy.showMessage(message, Json.Serialize(data));
	}
		
	void HandleActionGCMPushLaunched (string message, Dictionary<string,object> data) {
		AN_PoupsProxy.showMessage(message, Json.Serialize(data));
	}
		
	void HandleActionCMDRegistrationResult (GP_GCM_RegistrationResult res) {
		if(res.IsSucceeded) {
		
		}
		
	}
	void OnNotificationIdLoaded(int notificationid) {
	
	}
		
	void OnMessageLoaded(string msg) {
	}

	#endregion DELTADNA
	
	#region STORE
	/// <summary>
	/// Registers every product id with both stores and subscribes the purchase callbacks, guarded
	/// by the static IsInitialized. Loading the Android store leads to OnBillingConnected; the iOS
	/// LoadStore leads to OnStoreKitInitComplete.
	/// </summary>
	void InitStore () {
		if(IsInitialized == false) {
			
			//init IOS IAP
			
			
			IOSInAppPurchaseManager.Instance.AddProductId(iap_remove_ads);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage2);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage3);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage4);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage5);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage6);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage7);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage8);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage9);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage10);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_stage11);
			IOSInAppPurchaseManager.Instance.AddProductId(iap_unlock_all);
		
			IOSInAppPurchaseManager.OnVerificationComplete += HandleOnVerificationComplete;
			IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
			IOSInAppPurchaseManager.OnTransactionComplete  += OnTransactionComplete;
			IOSInAppPurchaseManager.OnRestoreComplete      += OnRestoreComplete;

			//init android IAP
			AndroidInAppPurchaseManager.instance.addProduct(iap_remove_ads_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage2_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage3_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage4_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage5_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage6_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage7_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage8_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage9_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage10_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_stage11_android);
			AndroidInAppPurchaseManager.instance.addProduct(iap_unlock_all_android);

			AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
			
			
			AndroidInAppPurchaseManager.instance.loadStore();
			
			IsInitialized = true;
		}
		
		// Runs on every call, outside the guard, so a new instance still reloads iOS product
		// details.
		IOSInAppPurchaseManager.Instance.LoadStore();
	}
	
	
	void checkNewPlayer() {
	
	
	}


	/// <summary>
	/// One-shot: it unsubscribes itself first. On success it asks Google Play for product details,
	/// which arrive in OnRetriveProductsFinised; on failure nothing further happens.
	/// </summary>
	public void OnBillingConnected(BillingResult result) {
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if(result.isSuccess) {
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
		} 
	}
	
	/// <summary>
	/// Re-queries product details and owned items. The handler removes itself after each result, so
	/// every call must subscribe again.
	/// </summary>
	public void checkProducts() {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
		AndroidInAppPurchaseManager.instance.retrieveProducDetails();
	
	}
	
	public void setPrices(string iapPrice) {
					
	}
	
	/// <summary>
	/// One-shot handler. On success it shows the stage-2 product's localized price on all ten stage
	/// labels, then replays owned items into PlayerPrefs. Remove-ads tells the UI to drop ads.
	/// Unlock-all marks stages 2 to 11 unlocked; otherwise each owned stage SKU marks that stage
	/// and its level 1 unlocked. gc rechecks stats in both branches.
	/// </summary>
	public void OnRetriveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
		
		if(result.isSuccess) {
			
			//Fetch Product descriptions
			string gPrice = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(iap_unlock_stage2).LocalizedPrice;
					
			stagePrices[0].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			stagePrices[1].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			stagePrices[2].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			stagePrices[3].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			stagePrices[4].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			stagePrices[5].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			stagePrices[6].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			stagePrices[7].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			stagePrices[8].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			stagePrices[9].text = "UNLOCK\n<size=40>" + gPrice + "</size>";
			
		
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_remove_ads_android)) {
				
				uiController.SendMessage("removeSPAds");
 
			}
			// Unlock-all sets only the stage flags. The single-stage branch below also sets each
			// stage's level-1 flag.
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_all_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_2", 1);
				PlayerPrefs.SetInt ("ss_stage_unlocked_3", 1);
				PlayerPrefs.SetInt ("ss_stage_unlocked_4", 1);
				PlayerPrefs.SetInt ("ss_stage_unlocked_5", 1);
				PlayerPrefs.SetInt ("ss_stage_unlocked_6", 1);
				PlayerPrefs.SetInt ("ss_stage_unlocked_7", 1);
				PlayerPrefs.SetInt ("ss_stage_unlocked_8", 1);
				PlayerPrefs.SetInt ("ss_stage_unlocked_9", 1);
				PlayerPrefs.SetInt ("ss_stage_unlocked_10", 1);
				PlayerPrefs.SetInt ("ss_stage_unlocked_11", 1);
				
				gc.SendMessage ("checkStats");
			} else {
			
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage2_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_2", 1);
				PlayerPrefs.SetInt ("ss_stage2_level1_level_unlocked", 1);
 
			}
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage3_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_3", 1);
				PlayerPrefs.SetInt ("ss_stage3_level1_level_unlocked", 1);
 
			}
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage4_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_4", 1);
				PlayerPrefs.SetInt ("ss_stage4_level1_level_unlocked", 1);
 
			}
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage5_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_5", 1);
				PlayerPrefs.SetInt ("ss_stage5_level1_level_unlocked", 1);
 
			}
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage6_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_6", 1);
				PlayerPrefs.SetInt ("ss_stage6_level1_level_unlocked", 1);
 
			}
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage7_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_7", 1);
				PlayerPrefs.SetInt ("ss_stage7_level1_level_unlocked", 1);
 
			}
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage8_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_8", 1);
				PlayerPrefs.SetInt ("ss_stage8_level1_level_unlocked", 1);
 
			}
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage9_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_9", 1);
				PlayerPrefs.SetInt ("ss_stage9_level1_level_unlocked", 1);
 
			}
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage10_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_10", 1);
				PlayerPrefs.SetInt ("ss_stage10_level1_level_unlocked", 1);
 
			}
			if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(iap_unlock_stage11_android)) {
				PlayerPrefs.SetInt ("ss_stage_unlocked_11", 1);
				PlayerPrefs.SetInt ("ss_stage11_level1_level_unlocked", 1);
 
			
			}
			gc.SendMessage ("checkStats");
			}
			
		}
	}

	/// <summary>
	/// Only a successful result is processed; any other result is dropped without feedback to the
	/// player.
	/// </summary>
	public void OnProductPurchased(BillingResult result) {
		if(result.isSuccess) {
			OnProcessingPurchasedProduct(result.purchase);

		}
	}

		
	/// <summary>
	/// Grants the bought item through uiController, then logs a DeltaDNA transaction and a
	/// GameAnalytics business event using the same name and price.
	/// </summary>
	public void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
	
		// buyStage takes the stage number minus one: the stage-2 SKU sends 1 and the stage-11 SKU
		// sends 10. UnlockProducts uses the same mapping on iOS.
		switch(purchase.SKU) {
			case iap_remove_ads_android:
			uiController.SendMessage("removeSPAds");
			break;
			case iap_unlock_all_android:
			uiController.SendMessage("unlockAll");
			break;
			case iap_unlock_stage2_android:
			uiController.SendMessage("buyStage", 1);
			break;
			case iap_unlock_stage3_android:
			uiController.SendMessage("buyStage", 2);
			break;
			case iap_unlock_stage4_android:
			uiController.SendMessage("buyStage", 3);
			break;
			case iap_unlock_stage5_android:
			uiController.SendMessage("buyStage", 4);
			break;
			case iap_unlock_stage6_android:
			uiController.SendMessage("buyStage", 5);
			break;
			case iap_unlock_stage7_android:
			uiController.SendMessage("buyStage", 6);
			break;
			case iap_unlock_stage8_android:
			uiController.SendMessage("buyStage", 7);
			break;
			case iap_unlock_stage9_android:
			uiController.SendMessage("buyStage", 8);
			break;
			case iap_unlock_stage10_android:
			uiController.SendMessage("buyStage", 9);
			break;
			case iap_unlock_stage11_android:
			uiController.SendMessage("buyStage", 10);
			break;
		
		}
		
		string iapName = string.Empty;
		int iapPrice = 0;
		
		// Fixed price table: 199 for remove-ads, 499 for unlock-all, 99 for any stage. Stage
		// purchases use the raw SKU as their name, so spiral_unlock_stage5 is logged as "IAP -
		// spiral_unlock_stage5". Comparing against iOS constants works because they equal the
		// Android SKUs.
		if(purchase.SKU == iap_remove_ads) {
			iapName = "Remove Ads";
			iapPrice = 199;
		} else if(purchase.SKU == iap_unlock_all) {
			iapName = "Unlock All";
			iapPrice = 499;
		} else {
			iapName = purchase.SKU;
			iapPrice = 99;
		}
		
		// Carries the Google order id, SKU, receipt JSON and signature. productsSpent records the
		// table price tagged USD, while the GameAnalytics call below reports the same number
		// tagged EUR.
		GameEvent evt = new GameEvent("transaction")
		.AddParam("transactionName", "IAP - " + iapName)
		.AddParam("transactionID", purchase.orderId)
		.AddParam("transactorID", string.Empty)
		.AddParam("productID", purchase.SKU)
		.AddParam("transactionServer", "GOOGLE")
		.AddParam("transactionReceipt", purchase.originalJson)
		.AddParam("transactionReceiptSignature", purchase.signature)
		.AddParam("transactionType", "PURCHASE")
		.AddParam("productsReceived", new Product().AddItem(iapName, "IAP", 1))
		.AddParam("productsSpent", new Product().SetRealCurrency("USD", iapPrice));
		
		DDNA.Instance.RecordEvent(evt);
	
		
		GameAnalytics.NewBusinessEventGooglePlay("EUR",iapPrice,"IAP",iapName,"SS IAP",string.Empty,purchase.signature);
	}


	static void OnProcessingConsumeProduct (GooglePurchaseTemplate purchase) {

	}
		

	/// <summary>
	/// Plays the click sound, then maps the Android id to a readable name and to the matching iOS
	/// id, which is the same string. It starts the Google Play purchase and logs the attempt with
	/// game_IDFA. The purchase result arrives later in OnProductPurchased.
	/// </summary>
	public void buyItem(string productId) {
		
		soundController.SendMessage("playSound", 2);
		
		string iapName = string.Empty;
		string iapItem = string.Empty;
		
		switch(productId) {
		case iap_remove_ads_android: iapName = "IAP Remove Ads"; iapItem = iap_remove_ads; break;
			case iap_unlock_stage2_android: iapName = "Unlock Stage 2"; iapItem = iap_unlock_stage2; break;
			case iap_unlock_stage3_android: iapName = "Unlock Stage 3"; iapItem = iap_unlock_stage3; break;
			case iap_unlock_stage4_android: iapName = "Unlock Stage 4"; iapItem = iap_unlock_stage4; break;
			case iap_unlock_stage5_android: iapName = "Unlock Stage 5"; iapItem = iap_unlock_stage5; break;
			case iap_unlock_stage6_android: iapName = "Unlock Stage 6"; iapItem = iap_unlock_stage6; break;
			case iap_unlock_stage7_android: iapName = "Unlock Stage 7"; iapItem = iap_unlock_stage7; break;
			case iap_unlock_stage8_android: iapName = "Unlock Stage 8"; iapItem = iap_unlock_stage8; break;
			case iap_unlock_stage9_android: iapName = "Unlock Stage 9"; iapItem = iap_unlock_stage9; break;
			case iap_unlock_stage10_android: iapName = "Unlock Stage 10"; iapItem = iap_unlock_stage10; break;
			case iap_unlock_stage11_android: iapName = "Unlock Stage 11"; iapItem = iap_unlock_stage11; break;
			case iap_unlock_all_android: iapName = "Unlock All"; iapItem = iap_unlock_all; break;
		}
		
		AndroidInAppPurchaseManager.instance.Purchase(iapItem);
	
		GameEvent evt = new GameEvent("thumbPurchaseAttempt")
		.AddParam("thumbIAPid", productId)
		.AddParam("transactionName", iapName)
		.AddParam("thumbAdvID", game_IDFA)
		.AddParam("transactionType", "PURCHASE");
			
		DDNA.Instance.RecordEvent(evt);
		
	}
	
	/// <summary>
	/// Shows the native preloader while the App Store restore runs. Restored items are handled in
	/// the Restored case of OnTransactionComplete, and OnRestoreComplete reports the overall
	/// outcome and hides the preloader.
	/// </summary>
	public void restorePurchases() {
		
		soundController.SendMessage("playSound", 2);

		IOSInAppPurchaseManager.Instance.RestorePurchases();
		IOSNativeUtility.ShowPreloader();
	}
	
	

	/// <summary>
	/// iOS grant path shared by new purchases and restores. It maps an App Store id to a
	/// uiController command, using the same stage-minus-one argument as the Android path. Unknown
	/// ids are ignored, and the preloader is hidden in every case.
	/// </summary>
	public void UnlockProducts( string productIdentifier) {
		
		switch(productIdentifier) {
		case iap_remove_ads: 
			uiController.SendMessage("removeSPAds");
			break;
		case iap_unlock_stage2: 
			uiController.SendMessage ("buyStage", 1);
			break;
		case iap_unlock_stage3: 
			uiController.SendMessage ("buyStage", 2);
			break;
		case iap_unlock_stage4: 
			uiController.SendMessage ("buyStage", 3);
			break;
		case iap_unlock_stage5: 
			uiController.SendMessage ("buyStage", 4);
			break;
		case iap_unlock_stage6: 
			uiController.SendMessage ("buyStage", 5);
			break;
		case iap_unlock_stage7: 
			uiController.SendMessage ("buyStage", 6);
			break;
		case iap_unlock_stage8: 
			uiController.SendMessage ("buyStage", 7);
			break;
		case iap_unlock_stage9: 
			uiController.SendMessage ("buyStage", 8);
			break;
		case iap_unlock_stage10: 
			uiController.SendMessage ("buyStage", 9);
			break;
		case iap_unlock_stage11: 
			uiController.SendMessage ("buyStage", 10);
			break;
		case iap_unlock_all: 
			uiController.SendMessage ("unlockAll");
			break;
		default: break;

	}

	IOSNativeUtility.HidePreloader();
		
	}
	
	/// <summary>
	/// Handles each App Store transaction update. Purchased grants the item, logs a DeltaDNA
	/// transaction priced from the 199/499/99 table, uploads it and reports a GameAnalytics
	/// business event. Restored only grants the item. Deferred does nothing. Failed shows the
	/// store's error text. The preloader is hidden after the switch whatever the state.
	/// </summary>
	public void OnTransactionComplete(IOSStoreKitResult result) {
	
		string iapName = string.Empty;
		int iapPrice = 0;
	
		switch(result.State) {
		case InAppPurchaseState.Purchased:
			
			UnlockProducts(result.ProductIdentifier);

			if(result.ProductIdentifier == iap_remove_ads) {
				iapName = "Remove Ads";
				iapPrice = 199;
			} else if(result.ProductIdentifier == iap_unlock_all) {
				iapName = "Unlock All";
				iapPrice = 499;
			} else {
				iapName = result.ProductIdentifier;
				iapPrice = 99;
			}
		
			GameEvent evt = new GameEvent("transaction")
			.AddParam("transactionName", "IAP - " + iapName)
			.AddParam("transactionID", result.TransactionIdentifier)
			.AddParam("transactorID", string.Empty)
			.AddParam("productID", result.ProductIdentifier)
			.AddParam("transactionServer", "APPLE")
			.AddParam("transactionReceipt", result.Receipt)
			.AddParam("transactionType", "PURCHASE")
			.AddParam("productsReceived", new Product().AddItem(iapName, "IAP", 1))
			.AddParam("productsSpent", new Product().SetRealCurrency("USD", iapPrice));

		DDNA.Instance.RecordEvent(evt);
		// Sends the queued DeltaDNA events now, including this transaction.
		DDNA.Instance.Upload();
		
		GameAnalytics.NewBusinessEventGooglePlay("EUR",iapPrice,"IAP",iapName,"Remove Ads",result.Receipt,"string signature");
		
		break;


		case InAppPurchaseState.Restored:
			UnlockProducts(result.ProductIdentifier);
		
		break;



		case InAppPurchaseState.Deferred:
			
		break;
		case InAppPurchaseState.Failed:
			IOSNativePopUpManager.showMessage("Transaction Failed", result.Error.Description);
			IOSNativeUtility.HidePreloader();
		break;
		}
	
		
		
		IOSNativeUtility.HidePreloader();
	}
	
	/// <summary>
	/// Reports the overall restore outcome in a native popup, with the store's error description on
	/// failure, then hides the preloader shown by restorePurchases.
	/// </summary>
	private static void OnRestoreComplete(IOSStoreKitRestoreResult res) {
		
		if(res.IsSucceeded) {
		IOSNativePopUpManager.showMessage("Success", "Restore Compleated");
	
		} else {
		IOSNativePopUpManager.showMessage("Restoring Failed", res.Error.Description);
	
		}
		IOSNativeUtility.HidePreloader();
	}
	
	private static void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response) {
	
		IOSNativePopUpManager.showMessage("Verification", "Transaction verification status: " + response.status.ToString());
	
	}
	
	/// <summary>
	/// On success, searches the loaded App Store products for the stage-2 id and, if it is
	/// available, writes its localized price into all ten stage labels. A missing or unavailable
	/// product leaves the labels unchanged.
	/// </summary>
	public void OnStoreKitInitComplete(ISN_Result result) {
	
		if(result.IsSucceeded) {
			
			foreach(IOSProductTemplate tpl in ISN_Singleton<IOSInAppPurchaseManager>.instance.Products) {
				if(tpl.IsAvaliable && tpl.Id == iap_unlock_stage2) {
						stagePrices[0].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
						stagePrices[1].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
						stagePrices[2].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
						stagePrices[3].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
						stagePrices[4].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
						stagePrices[5].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
						stagePrices[6].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
						stagePrices[7].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
						stagePrices[8].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
						stagePrices[9].text = "UNLOCK\n<size=40>" + tpl.LocalizedPrice + "</size>";
				}
			}
		}
	}
	
	#endregion STORE
	#region RATEUS
	
	
	/// <summary>
	/// Shows the Android rate-us popup only when sp_rate_option is empty or "remind". It is empty
	/// when the player never answered or chose Remind. A stored "rated" or "decline" suppresses the
	/// popup.
	/// </summary>
	public void rateGame() {
		
		if(PlayerPrefs.GetString("sp_rate_option") != string.Empty) {
			if(PlayerPrefs.GetString("sp_rate_option") == "remind" || PlayerPrefs.GetString("sp_rate_option") == string.Empty) {
				AndroidRateUsPopUp popup = AndroidRateUsPopUp.Create("Want more Stages and other updates?","Please rate Spiral Splatter to support future updates!", rateUrl);
			
				
				popup.ActionComplete += onAndroidRatePopUpClose;
			}
			
		} else {

			AndroidRateUsPopUp popup = AndroidRateUsPopUp.Create("Want more Stages and other updates?","Please rate Spiral Splatter to support future updates!", rateUrl);
			
				
			popup.ActionComplete += onAndroidRatePopUpClose;
				
		}
		
		
	}
	
	
	/// <summary>
	/// Stores the player's answer. Rated saves "rated" and logs a rateUs event. Remind clears the
	/// option and resets sp_rate_check to 0, which lets rateGame show the prompt again. Declined
	/// saves "decline".
	/// </summary>
	private void onAndroidRatePopUpClose (AndroidDialogResult result) {
			switch(result) {
		case  AndroidDialogResult.RATED:
			PlayerPrefs.SetString("sp_rate_option","rated");
			DDNA.Instance.RecordEvent("rateUs");
			break;
		case  AndroidDialogResult.REMIND:
			PlayerPrefs.SetString("sp_rate_option","");
			PlayerPrefs.SetInt ("sp_rate_check",0);
		
			break;
		case  AndroidDialogResult.DECLINED:
			PlayerPrefs.SetString("sp_rate_option","decline");
			break;
		}	
		
	}

	
	
	/// <summary>
	/// iOS dialog counterpart of onAndroidRatePopUpClose; it writes the same preference values for
	/// each answer.
	/// </summary>
	private void onRatePopUpClose (IOSDialogResult result) {
		switch(result) {
		case  IOSDialogResult.RATED:
			PlayerPrefs.SetString("sp_rate_option","rated");
			DDNA.Instance.RecordEvent("rateUs");
			break;
		case  IOSDialogResult.REMIND:
			PlayerPrefs.SetString("sp_rate_option","");
			PlayerPrefs.SetInt ("sp_rate_check",0);
		
		
			break;
		case  IOSDialogResult.DECLINED:
			PlayerPrefs.SetString("sp_rate_option","decline");
			break;
		}
	}
	#endregion RATEUS
	
	/// <summary>
	/// Opens the store rating page directly without a popup and logs rateUs. It does not change
	/// sp_rate_option, so rateGame may still prompt later.
	/// </summary>
	public void rateGameApp() { 
		
		soundController.SendMessage("playSound", 2);
		
		AndroidNativeUtility.OpenAppRatingPage(rateUrl);
		
		DDNA.Instance.RecordEvent("rateUs");
	}
	
	
	#region GOOGLE_PLAY_BUTTON
	
	/// <summary>
	/// Resets the Google sign-in UI to the signed-out state and subscribes the connection,
	/// advertising-id, saved-game, score and leaderboard callbacks. It connects automatically
	/// unless the player cancelled before, then requests the advertising id and leaderboards.
	/// </summary>
	private void InitGoogleManager() {
		
		gpBtns[3].SetActive (false);
		gpBtns[4].SetActive (true);
		saveRestore.interactable = false;

		gpSettingsText.text = "SIGN IN";
		saveRestore.interactable = false;
		// Subscribed before Connect so the result of this automatic attempt reaches
		// ActionConnectionResultReceived.
		GooglePlayConnection.ActionConnectionResultReceived 	+= ActionConnectionResultReceived;
		if(PlayerPrefs.GetInt ("ss_signin_canceled") != 1) {
			GooglePlayConnection.Instance.Connect();
		}
		GooglePlayUtils.ActionAdvertisingIdLoaded 			+= ActionAdvertisingIdLoaded;
			
		GooglePlayUtils.instance.GetAdvertisingId();
		
		GooglePlaySavedGamesManager.ActionGameSaveLoaded 		+= ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionNewGameSaveRequest 	+= ActionNewGameSaveRequest;
		GooglePlaySavedGamesManager.ActionConflict 				+= ActionConflict;
			
		GooglePlayManager.ActionScoreSubmited							+= AndroidOnScoreSubmited;
		GooglePlayManager.ActionScoresListLoaded 				+= OnScoreUpdated;
	
		GooglePlayManager.ActionLeaderboardsLoaded 				+= ActionLeaderboardsLoaded;

		// Leaderboards are requested even before sign-in completes; a successful connection
		// requests them again.
		GooglePlayManager.instance.LoadLeaderBoards();

	}

	/// <summary>
	/// Toggles sign-in. When signed out it only starts a connection, and the result handler sets
	/// gm_logged_in. When signed in it disconnects, clears the default account and restores the
	/// signed-out label and disabled save button.
	/// </summary>
	public void GooglePlayLogin() {
		if(!gm_logged_in) {
			GooglePlayConnection.Instance.Connect();
		} else {
			GooglePlayConnection.Instance.Disconnect();
			GooglePlusAPI.instance.ClearDefaultAccount();
			gm_logged_in = false;
			gpSettingsText.text = "SIGN IN";
			saveRestore.interactable = false;
			 
		}
	
	}
	
	
	/// <summary>
	/// One-shot handler. On success it replaces the identifier set in Start with the Google
	/// advertising id.
	/// </summary>
	private void ActionAdvertisingIdLoaded(GP_AdvertisingIdLoadResult res) {
		GooglePlayUtils.ActionAdvertisingIdLoaded 	-= ActionAdvertisingIdLoaded;
		if(res.IsSucceeded) {
	
			game_IDFA = res.id;
		}
	}
	
	
	/// <summary>
	/// On success it stores the player, enables saving, clears the cancel flag, reloads
	/// leaderboards and re-submits achievements recorded locally. On failure the label shows the
	/// result code. A CANCELED code sets ss_signin_canceled to 1, which stops the automatic
	/// connects in InitGoogleManager, OnStart and OnApplicationPause until a later sign-in
	/// succeeds.
	/// </summary>
	private void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		if(result.IsSuccess) {
			player_id = GooglePlayManager.instance.player;
			gm_logged_in = true;
		
			gpSettingsText.text = "SIGN OUT";
			saveRestore.interactable = true;
			
			PlayerPrefs.SetInt ("ss_signin_canceled", 0);
			GooglePlayManager.instance.LoadLeaderBoards();

		checkAchievements();
		} else {

			if(result.code.ToString() == "CANCELED") {
				PlayerPrefs.SetInt ("ss_signin_canceled", 1);
			}
			gpSettingsText.text = result.code.ToString();
		
		}
	}
	
	
	/// <summary>
	/// Starts a refresh after any score submission, successful or not. The player-centred score
	/// load is answered through ActionScoresListLoaded in OnScoreUpdated, which reloads all
	/// leaderboards so ActionLeaderboardsLoaded can store new ranks.
	/// </summary>
	private void AndroidOnScoreSubmited(GP_LeaderboardResult result) {

				GooglePlayManager.instance.loadPlayerCenteredScores(android_leaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
			
		if(result.IsSucceeded) {
		}
	}
		
	
	
	private void OnScoreUpdated(GooglePlayResult res) {
		UpdateBoardInfo();
	}
	
	private void UpdateBoardInfo() {
		GooglePlayManager.instance.LoadLeaderBoards();
	}
	
	
	/// <summary>
	/// For each stage board present, reads the player's all-time global rank and stores it under
	/// the Game Center id plus "_rank". A rank of 42 on the stage-3 Google board is saved as
	/// spiral_leaderboard_stage3_rank = 42. Ranks of 0 or below are skipped, so an earlier rank
	/// stays. It reads player_id, which is set on connection.
	/// </summary>
	private void ActionLeaderboardsLoaded(GooglePlayResult result) {
	if(result.IsSucceeded) {

				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage1) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage1);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage1+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage2) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage2);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage2+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage3) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage3);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage3+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage4) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage4);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage4+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage5) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage5);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage5+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage6) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage6);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage6+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage7) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage7);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage7+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage8) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage8);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage8+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage9) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage9);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage9+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage10) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage10);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage10+"_rank", rank);
					}
				}
				if(GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage11) != null) {
					GPLeaderBoard board = GooglePlayManager.instance.GetLeaderBoard (android_leaderboardId_stage11);
					int rank = board.GetScoreByPlayerId(player_id.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).Rank; 
					
					if(rank > 0) {
						PlayerPrefs.SetInt (leaderboardId_stage11+"_rank", rank);
					}
				}

		} else {

			AndroidMessage.Create("Leader-Boards Loaded error: ", result.Message);
		}
	}
		
		
	#endregion GOOGLE_PLAY_BUTTON
	#region GOOGLE_PLAY_SAVE_LOAD
/// <summary>
/// Activates the save/load popup, sets its message and plays the show animation.
/// </summary>
public void showSavePopup(string message) {
		savePopup.SetActive (true);
		saveMessage.text = message;
		savePopupAnim.Play ("showPopup");
	}
	
	/// <summary>
	/// Plays the hide animation; the coroutine deactivates the popup one second later, leaving time
	/// for the animation.
	/// </summary>
	public void hideSavePopup() {
		savePopupAnim.Play ("hidePopup");
		disableSavePopup ();
		StartCoroutine(disableSavePopup());
	}
	
	IEnumerator disableSavePopup() {
		yield return new WaitForSeconds(1);
		savePopup.SetActive (false);
	}
		

	/// <summary>
	/// Passes the chosen cloud save's string payload to loadGame; a failed load changes nothing.
	/// </summary>
	private void ActionGameSaveLoaded(GP_SpanshotLoadResult result) {
		if(result.isSuccess) {
			loadGame(result.Snapshot.stringData.ToString()) ;
		}	
	}
	
	/// <summary>
	/// Parses "stages-levels". Before the '-', colon-separated stage entries: "true" unlocks stage
	/// i+1 with its level 1, anything else locks it. After it, colon-separated levels
	/// "stage|level|unlocked|stars|time"; only entries with five or more fields apply. Example
	/// "true:false-1|2|1|3|12.5" unlocks stage 1, locks stage 2, and sets
	/// ss_stage1_level2_level_unlocked=1, splt_stage_1_2_stars=3 and splt_stage_1_2_time=12.5.
	/// </summary>
	public void loadGame(string gameString) {
		string[] stageLevels = gameString.Split (new char[] {'-'});
		string[] stages = stageLevels[0].Split (new char[] {':'});
		for (int i = 0; i < stages.Length; i++) {
			if(stages [i] == "true") {
				PlayerPrefs.SetInt ("ss_stage_unlocked_" + (i + 1), 1); // set stage unlocked + unlocked level 1.
				PlayerPrefs.SetInt ("ss_stage_" + (i + 1) + "_lvls", 1); // set stage unlocked
				PlayerPrefs.SetInt ("ss_stage" + (i + 1) + "_level1_level_unlocked", 1); // set level 1 unlocked.
			} else {
				PlayerPrefs.SetInt ("ss_stage_unlocked_" + (i + 1), 0); // set stage locked
			}
		}
		
		// A string without '-' has no second part, so indexing [1] throws. Non-numeric unlocked,
		// stars or time fields make Parse throw, leaving earlier writes in place. float.Parse uses
		// the current culture's decimal separator.
		string[] levels = stageLevels [1].Split (new char[] {':'});
		for (int i = 0; i < levels.Length; i++) {
			string[] levelStageStars = levels[i].Split (new char[] {'|'});
			if(levelStageStars.Length > 4) {
				PlayerPrefs.SetInt("ss_stage" + levelStageStars[0] + "_level" + levelStageStars[1] + "_level_unlocked",(int.Parse (levelStageStars[2])));
				PlayerPrefs.SetInt("splt_stage_"+levelStageStars[0]+"_"+levelStageStars[1]+"_stars",(int.Parse (levelStageStars[3])));
				PlayerPrefs.SetFloat("splt_stage_"+levelStageStars[0]+"_"+levelStageStars[1]+"_time",(float.Parse (levelStageStars[4])));
			}
		}
		
		// Re-queries store purchases after loading, so owned stage unlocks are written again over
		// any locks from the save. gc then rechecks stats.
		showSavePopup("GAME LOADED SUCCESFULLY!");
		checkProducts();
		gc.SendMessage("checkStats");
	}

	/// <summary>
	/// Google Play asks for a new save. The snapshot is built in a coroutine because the screenshot
	/// has to wait for the end of the frame.
	/// </summary>
	private void ActionNewGameSaveRequest() {
		StartCoroutine(MakeScreenshotAndSaveGameData());
	}

	/// <summary>
	/// Waits for the end of the frame so ReadPixels copies the fully rendered screen. It then
	/// creates a snapshot named snapshotTemp-N, with N from 1 to 280. The description is the local
	/// time, and the data is the ss_saved_game_stats string that loadGame receives when this save
	/// is loaded.
	/// </summary>
	IEnumerator MakeScreenshotAndSaveGameData () {

		yield return new WaitForEndOfFrame();
	
		int width = Screen.width;
		int height = Screen.height;
		Texture2D Screenshot =  new Texture2D( width, height, TextureFormat.RGB24, false);
		Screenshot.ReadPixels( new Rect(0, 0, width, height), 0, 0);
		Screenshot.Apply();

	
	string currentSaveName = "snapshotTemp-" + UnityEngine.Random.Range (1, 281).ToString();
	string description = "Modified data at: " +  System.DateTime.Now.ToString ("MM/dd/yyyy H:mm:ss");
	string saveString = PlayerPrefs.GetString("ss_saved_game_stats");
			
	GooglePlaySavedGamesManager.ActionGameSaveResult 	+= ActionGameSaveResult;
	GooglePlaySavedGamesManager.instance.CreateNewSnapshot(currentSaveName, description, Screenshot, saveString, 0);
		
	Destroy(Screenshot);
	}

	/// <summary>
	/// One-shot result handler for the save started above. A confirmation popup appears only on
	/// success.
	/// </summary>
	private void ActionGameSaveResult(GP_SpanshotLoadResult result) {
	
		GooglePlaySavedGamesManager.ActionGameSaveResult 	-= ActionGameSaveResult;
	
		if(result.isSuccess) {
			showSavePopup("GAME SAVED!");
		}
	}

	#region CALLBACKS

	/// <summary>
	/// Resolves a saved-game conflict by keeping whichever snapshot has the later
	/// LastModifiedTimestamp; on a tie the first snapshot wins. Only one side is kept; the two are
	/// not combined.
	/// </summary>
	private void ActionConflict (GP_SnapshotConflict result) {
		GP_Snapshot snapshot = result.Snapshot;
		GP_Snapshot conflictSnapshot = result.ConflictingSnapshot;


		GP_Snapshot mergedSnaphot = snapshot;
		if(snapshot.meta.LastModifiedTimestamp < conflictSnapshot.meta.LastModifiedTimestamp) {
			mergedSnaphot = conflictSnapshot;
		}
		
		result.Resolve(mergedSnaphot);
	}
	#endregion

	/// <summary>
	/// Opens the Google Play saved-games screen showing at most five saves.
	/// </summary>
	public void saveLoadGame() {
	int maxNumberToDisplay = 5;
	GooglePlaySavedGamesManager.instance.ShowSavedGamesUI("Spiral Splatter Saved Games", maxNumberToDisplay, true, true);
	}

	#endregion GOOGLE_SAVE_LOAD
	
	#region GAME_CENTER_BUTTON_HANDLER
	
	/// <summary>
	/// Shows gpBtns 0 and 1 and hides 2, then subscribes the Game Center callbacks before Init. It
	/// also keeps this object alive across scene loads.
	/// </summary>
	private void InitGameCenter() {
		
		gpBtns[0].SetActive (true);
		gpBtns[1].SetActive (true);
		gpBtns[2].SetActive (false);
		
		GameCenterManager.OnAchievementsLoaded 					+=  HandleOnAchievementsLoaded;
		GameCenterManager.OnAchievementsProgress 				+=  HandleOnAchievementsProgress;
		GameCenterManager.OnAchievementsReset 					+=  HandleOnAchievementsReset;
		GameCenterManager.OnLeadrboardInfoLoaded 				+= OnLeadrboardInfoLoaded;
		GameCenterManager.OnScoreSubmitted 						+= OnScoreSubmitted;
		GameCenterManager.OnAuthFinished 							+= HandleOnAuthFinished;
		
		
		DontDestroyOnLoad(gameObject);
		GameCenterManager.Init();
		
	}
	#endregion GAME_CENTER_BUTTON_HANDLER
	
	#region COMMON_BUTTONS 
	
	
	/// <summary>
	/// Stores the level number within the current stage. It affects only the names and ids built
	/// later from stage and stage_level.
	/// </summary>
	public void setLevel( int levelNmb) {
	
		stage_level = levelNmb;
	}
	
	/// <summary>
	/// Selects the played stage and its Game Center and Google Play leaderboard ids. Numbers
	/// outside 1 to 11 change nothing and keep the previous stage.
	/// </summary>
	public void setStage( int stageNmb) {
		if(stageNmb == 1) {
			leaderboardId = leaderboardId_stage1;
			android_leaderboardId = android_leaderboardId_stage1;
			stage = 1;
		} else if(stageNmb == 2) {
			leaderboardId = leaderboardId_stage2;
			android_leaderboardId = android_leaderboardId_stage2;
			stage = 2;
		} else if(stageNmb == 3) {
			leaderboardId = leaderboardId_stage3;
			android_leaderboardId = android_leaderboardId_stage3;
			stage = 3;
		} else if(stageNmb == 4) {
			leaderboardId = leaderboardId_stage4;
			android_leaderboardId = android_leaderboardId_stage4;
			stage = 4;
		} else if(stageNmb == 5) {
			leaderboardId = leaderboardId_stage5;
			android_leaderboardId = android_leaderboardId_stage5;
			stage = 5;
		} else if(stageNmb == 6) {
			leaderboardId = leaderboardId_stage6;
			android_leaderboardId = android_leaderboardId_stage6;
			stage = 6;
		} else if(stageNmb == 7) {
			leaderboardId = leaderboardId_stage7;
			android_leaderboardId = android_leaderboardId_stage7;
			stage = 7;
		} else if(stageNmb == 8) {
			leaderboardId = leaderboardId_stage8;
			android_leaderboardId = android_leaderboardId_stage8;
			stage = 8;
		} else if(stageNmb == 9) {
			leaderboardId = leaderboardId_stage9;
			android_leaderboardId = android_leaderboardId_stage9;
			stage = 9;
		} else if(stageNmb == 10) {
			leaderboardId = leaderboardId_stage10;
			android_leaderboardId = android_leaderboardId_stage10;
			stage = 10;
		} else if(stageNmb == 11) {
			leaderboardId = leaderboardId_stage11;
			android_leaderboardId = android_leaderboardId_stage11;
			stage = 11;
		}
	}
	
	/// <summary>
	/// Same mapping for the stage shown in menus. It also overwrites android_leaderboardId, and the
	/// last line copies the Google id into uiLeaderboardId, so stage 4 leaves uiLeaderboardId =
	/// GPGS_LEADERBOARD_STAGE4. Out of range, uiLeaderboardId takes the previous
	/// android_leaderboardId.
	/// </summary>
	public void setUIstage( int stageNmb) {
		if(stageNmb == 1) {
			uiLeaderboardId = leaderboardId_stage1;
			android_leaderboardId = android_leaderboardId_stage1;
			uiStage = 1;
		} else if(stageNmb == 2) {
			uiLeaderboardId = leaderboardId_stage2;
			android_leaderboardId = android_leaderboardId_stage2;
			uiStage = 2;
		} else if(stageNmb == 3) {
			uiLeaderboardId = leaderboardId_stage3;
			android_leaderboardId = android_leaderboardId_stage3;
			uiStage = 3;
		} else if(stageNmb == 4) {
			uiLeaderboardId = leaderboardId_stage4;
			android_leaderboardId = android_leaderboardId_stage4;
			uiStage = 4;
		} else if(stageNmb == 5) {
			uiLeaderboardId = leaderboardId_stage5;
			android_leaderboardId = android_leaderboardId_stage5;
			uiStage = 5;
		} else if(stageNmb == 6) {
			uiLeaderboardId = leaderboardId_stage6;
			android_leaderboardId = android_leaderboardId_stage6;
			uiStage = 6;
		} else if(stageNmb == 7) {
			uiLeaderboardId = leaderboardId_stage7;
			android_leaderboardId = android_leaderboardId_stage7;
			uiStage = 7;
		} else if(stageNmb == 8) {
			uiLeaderboardId = leaderboardId_stage8;
			android_leaderboardId = android_leaderboardId_stage8;
			uiStage = 8;
		} else if(stageNmb == 9) {
			uiLeaderboardId = leaderboardId_stage9;
			android_leaderboardId = android_leaderboardId_stage9;
			uiStage = 9;
		} else if(stageNmb == 10) {
			uiLeaderboardId = leaderboardId_stage10;
			android_leaderboardId = android_leaderboardId_stage10;
			uiStage = 10;
		} else if(stageNmb == 11) {
			uiLeaderboardId = leaderboardId_stage11;
			android_leaderboardId = android_leaderboardId_stage11;
			uiStage = 11;
		}
		uiLeaderboardId = android_leaderboardId;
	}
	
	/// <summary>
	/// Requests Game Center info for the played stage's board; the rank arrives in
	/// OnLeadrboardInfoLoaded.
	/// </summary>
	public void loadScores() {
		GameCenterManager.LoadLeaderboardInfo(leaderboardId);
		
	}
		
	/// <summary>
	/// Converts seconds to an integer score in thousandths, truncating, so 12.3456 becomes 12345.
	/// It submits to the Google board of the played stage, so setStage must run first.
	/// </summary>
	void SubmitScore(float val) {
		int value = (int) (val * 1000);
		
		GooglePlayManager.instance.SubmitScoreById(android_leaderboardId, value);

	}
	
	/// <summary>
	/// Translates an achievement name into its Google Play id, records it locally as completed,
	/// then unlocks it on Google Play. Names not in the table pass through unchanged and get no
	/// local flag.
	/// </summary>
	void SubmitAchievement (string data) {
		if(data == "spiral_achievement_unlockstage2" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE2";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage2_completed", 1);
		} else if(data == "spiral_achievement_unlockstage3" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE3";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage3_completed", 1);
		} else if(data == "spiral_achievement_unlockstage4" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE4";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage4_completed", 1);
		} else if(data == "spiral_achievement_unlockstage5" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE5";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage5_completed", 1);
		} else if(data == "spiral_achievement_unlockstage6" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE6";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage6_completed", 1);
		} else if(data == "spiral_achievement_unlockstage7" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE7";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage7_completed", 1);
		} else if(data == "spiral_achievement_unlockstage8" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE8";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage8_completed", 1);
		} else if(data == "spiral_achievement_unlockstage9" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE9";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage9_completed", 1);
		} else if(data == "spiral_achievement_unlockstage10" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE10";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage10_completed", 1);
		} else if(data == "spiral_achievement_unlockstage11" ) {
			data = "GPGS_ACHIEVEMENT_UNLOCKSTAGE11";
			PlayerPrefs.SetInt("spiral_achievement_unlockstage11_completed", 1);
		} else if(data == "spiral_achievement_completeall" ) {
			data = "GPGS_ACHIEVEMENT_COMPLETEALL";
			PlayerPrefs.SetInt("spiral_achievement_completeall_completed", 1);
		} else if(data == "spiral_achievement_allwith1star" ) {
			data = "GPGS_ACHIEVEMENT_ALLWITH1STAR";
			PlayerPrefs.SetInt("spiral_achievement_allwith1star_completed", 1);
		} else if(data == "spiral_achievement_allwith2star" ) {
			data = "GPGS_ACHIEVEMENT_ALLWITH2STAR";
			PlayerPrefs.SetInt("spiral_achievement_allwith2star_completed", 1);
		} else if(data == "spiral_achievement_allwith3star" ) {
			data = "GPGS_ACHIEVEMENT_ALLWITH3STAR";
			PlayerPrefs.SetInt("spiral_achievement_allwith3star_completed", 1);
		} else if(data == "spiral_achievement_share" ) {
			data = "GPGS_ACHIEVEMENT_SHARE";
			PlayerPrefs.SetInt("spiral_achievement_share_completed", 1);
		} else if(data == "spiral_achievement_splatter50" ) {
			data = "GPGS_ACHIEVEMENT_SPLATTER50";
			PlayerPrefs.SetInt("spiral_achievement_splatter50_completed", 1);
		} else if(data == "spiral_achievement_splatter100" ) {
			data = "GPGS_ACHIEVEMENT_SPLATTER100";
			PlayerPrefs.SetInt("spiral_achievement_splatter100_completed", 1);
		} else if(data == "spiral_achievement_splatter250" ) {
			data = "GPGS_ACHIEVEMENT_SPLATTER250";
			PlayerPrefs.SetInt("spiral_achievement_splatter250_completed", 1);
		} else if(data == "spiral_achievement_splatter500" ) {
			data = "GPGS_ACHIEVEMENT_SPLATTER500";
			PlayerPrefs.SetInt("spiral_achievement_splatter500_completed", 1);
		}
	
		GooglePlayManager.instance.UnlockAchievementById(data);

		
	}
	
	
	/// <summary>
	/// Replays every locally completed achievement to Google Play after sign-in, so achievements
	/// earned while signed out reach the server. Re-submitting rewrites each flag as 1, which
	/// leaves it unchanged.
	/// </summary>
	public void checkAchievements () {
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage2_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage2");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage3_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage3");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage4_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage4");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage5_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage5");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage6_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage6");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage7_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage7");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage8_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage8");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage9_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage9");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage10_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage10");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_unlockstage11_completed") == 1) {
			SubmitAchievement("spiral_achievement_unlockstage11");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_completeall_completed") == 1) {
			SubmitAchievement("spiral_achievement_completeall");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_allwith1star_completed") == 1) {
			SubmitAchievement("spiral_achievement_allwith1star");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_allwith2star_completed") == 1) {
			SubmitAchievement("spiral_achievement_allwith2star");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_allwith3star_completed") == 1) {
			SubmitAchievement("spiral_achievement_allwith3star");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_share_completed") == 1) {
			SubmitAchievement("spiral_achievement_share");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_splatter50_completed") == 1) {
			SubmitAchievement("spiral_achievement_splatter50");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_splatter100_completed") == 1) {
			SubmitAchievement("spiral_achievement_splatter100");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_splatter250_completed") == 1) {
			SubmitAchievement("spiral_achievement_splatter250");
		}
		if(PlayerPrefs.GetInt("spiral_achievement_splatter500_completed") == 1) {
			SubmitAchievement("spiral_achievement_splatter500");
		}
	}
	
	//Analytics Event
	public void trackUnlock(int stage) {
		// Logs a levelUp event for a stage unlocked through play. The parameter hides the stage
		// field, and trackUnlockBuy logs the same event flagged as purchased.
		GameEvent evt = new GameEvent("levelUp")
		.AddParam("levelUpID", stage)
		.AddParam("levelUpName", "Unlock Stage " + stage)
		.AddParam("unlockedByPurchase", false);

		DDNA.Instance.RecordEvent(evt);
	}
	
	public void trackUnlockBuy(int stage) {
		GameEvent evt = new GameEvent("levelUp")
		.AddParam("levelUpID", stage)
		.AddParam("levelUpName", "Unlock Stage " + stage)
		.AddParam("unlockedByPurchase", true);

		DDNA.Instance.RecordEvent(evt);

	}
	#endregion COMMON_BUTTONS
	
	#region GAME_CENTER_CALLBACKS
	
	/// <summary>
	/// The three show methods start a connection when not connected, play the click sound and open
	/// the Google Play UI. This one opens all boards, the next opens achievements, and the third
	/// opens the played stage's board.
	/// </summary>
	public void showLeaderBoard() {
		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {	
			GooglePlayConnection.Instance.Connect();
		}
		GooglePlayManager.Instance.ShowLeaderBoardsUI();
		soundController.SendMessage("playSound", 2);
	}
	
	public void showAchievements() {
		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {	
			GooglePlayConnection.Instance.Connect();
		}
		GooglePlayManager.Instance.ShowAchievementsUI();
		soundController.SendMessage("playSound", 2);
	}
	
	public void showStageLeaderBoard() {
		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {	
			GooglePlayConnection.Instance.Connect();
		}
		GooglePlayManager.Instance.ShowLeaderBoardById(android_leaderboardId);
		soundController.SendMessage("playSound", 2);
	}
	
	
	/// <summary>
	/// Issues a Game Center challenge on the played stage's board with a message naming that stage.
	/// </summary>
	public void challengeFriends() {
		GameCenterManager.IssueLeaderboardChallenge(leaderboardId, "I challenge you to beat my highscore in Stage "+stage+" in Spiral Splatter!");
	}
	
	/// <summary>
	/// Opens the Android share sheet, then marks the share achievement and logs a share event,
	/// whether or not the player completes the share.
	/// </summary>
	public void shareGame() {
		
		AndroidSocialGate.StartShareIntent("Share Spiral Splatter!", "I'm playing Spiral Splatter, come and join me! http://m.onelink.me/ONELINK_ID #spiralsplatter",string.Empty);
		soundController.SendMessage("playSound", 2);
		SubmitAchievement("spiral_achievement_share");
		DDNA.Instance.RecordEvent("share");
	}
		
	//Call back's
	
	void  HandleOnAchievementsLoaded (ISN_Result res) {
	}
	
	
	void HandleOnAchievementsProgress (GK_AchievementProgressResult progress) {
		
	}
	void HandleOnAchievementsReset (ISN_Result res) {
		
	}

	/// <summary>
	/// Stores the current player's all-time global Game Center rank as the board id plus "_rank"
	/// when the rank is positive. OnScoreSubmitted below does the same after a score is sent.
	/// </summary>
	void OnLeadrboardInfoLoaded (GK_LeaderboardResult result)  {
		if(result.IsSucceeded) {
			
			
			GK_Score score = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
			if(score.Rank > 0) {
				PlayerPrefs.SetInt(score.LeaderboardId + "_rank", score.Rank);
			}
		}
		
	}


	void OnScoreSubmitted (GK_LeaderboardResult result)  {
		if(result.IsSucceeded) {
		
			GK_Score score = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
			if(score.Rank > 0) {
				PlayerPrefs.SetInt(score.LeaderboardId + "_rank", score.Rank);
			}
		}
		
	}
	
	void HandleOnAuthFinished (ISN_Result r) {
		
		if(r.IsSucceeded) {
		}
		
	}
	
	#endregion GAME_CENTER_CALLBACKS


	#region GAME_EVERYPLAY

	/// <summary>
	/// Enables the pause screen for the level even if recording is not ready. It records only once
	/// Everyplay is ready, tagging the clip "stage-level", for example "3-4".
	/// </summary>
	public void startRecord() {
		allowPause = true;
		if(recordingReady) {
			Everyplay.StartRecording();
			Everyplay.SetMetadata("level_name", stage + "-" + stage_level );
		}
	}

	/// <summary>
	/// Abandons a level: disables the pause screen and stops an active recording without stars or
	/// time metadata.
	/// </summary>
	public void cancelRecord() {
		allowPause = false;
		if(Everyplay.IsRecording()){
			Everyplay.StopRecording();
		}
	}

	/// <summary>
	/// Must be called before stopRecord for the recording to carry this level's time.
	/// </summary>
	public void completeTime(float timeTaken) {
		levelTime = timeTaken;
	}

	/// <summary>
	/// Ends a completed level: disables the pause screen and, if recording, attaches stars and
	/// levelTime as metadata before stopping.
	/// </summary>
	public void stopRecord(int stars) {
		allowPause = false;
		if (Everyplay.IsRecording()){
			Everyplay.SetMetadata("level_stars", stars);
			Everyplay.SetMetadata("level_time", levelTime);
			Everyplay.StopRecording();
		}
	}

	public void viewRecord() {
		soundController.SendMessage ("playSound",2);
		Everyplay.PlayLastRecording();
	}

	public void showEveryPlay() {
		Everyplay.Show();
		soundController.SendMessage("playSound",2);
	}

	/// <summary>
	/// Only a true value changes state. A false report leaves recordingReady and the record button
	/// as they were.
	/// </summary>
	public void OnReadyForRecording(bool enabled) {
		if (enabled) {
			recordingReady = true;
			wrBtn.SetActive (true);
		}
	}

	/// <summary>
	/// Opens the Everyplay sharing dialog and, like shareGame, marks the share achievement and logs
	/// a share event.
	/// </summary>
	public void shareEveryPlay() {
		soundController.SendMessage("playSound", 2);
		
		Everyplay.ShowSharingModal();
		SubmitAchievement("spiral_achievement_share");
		DDNA.Instance.RecordEvent("share");
		
	}
	#endregion GAME_EVERYPLAY

	#region GAME_ANALYTICS 
	
	/// <summary>
	/// Reports a level start to GameAnalytics as "Level_3-4" for stage 3, level 4. DeltaDNA gets
	/// thumbMissionID = stage * 10 + stage_level, which is 34 in that case.
	/// </summary>
	public void ga_StartLevel() {
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level_" + stage + "-" + stage_level);
		
		GameEvent evt = new GameEvent("missionStarted")
		.AddParam("clientVersion", DDNA.Instance.ClientVersion)
		.AddParam("missionName", "Level: " + stage + "-" + stage_level)
		.AddParam("thumbMissionID", stage * 10 + stage_level)
		.AddParam("isTutorial", false);
		
		DDNA.Instance.RecordEvent(evt);
	}
	
	/// <summary>
	/// Every failure is reported with the termination reason "Level Reset".
	/// </summary>
	public void ga_FailLevel() {
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level_" + stage + "-" + stage_level);
		
		GameEvent evt = new GameEvent("missionFailed")
		.AddParam("missionName", "Level: " + stage + "-" + stage_level)
		.AddParam("isTutorial", false)
		.AddParam("terminationReason", "Level Reset");
		
		DDNA.Instance.RecordEvent(evt);
	}
	
	/// <summary>
	/// Sends the star count to both services: as the progression score to GameAnalytics and as
	/// userScore to DeltaDNA.
	/// </summary>
	public void ga_FinishLevel(int stars) {
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level_" + stage + "-" + stage_level, stars);
		
		GameEvent evt = new GameEvent("missionCompleted")
		.AddParam("missionName",  "Level: " + stage + "-" + stage_level)
		.AddParam("clientVersion", DDNA.Instance.ClientVersion)
		.AddParam("thumbMissionID", stage * 10 + stage_level)
		.AddParam("isTutorial", false)
		.AddParam("userScore", stars);
		
		DDNA.Instance.RecordEvent(evt);
	}
	
	#endregion GAME_ANALYTICS
}
