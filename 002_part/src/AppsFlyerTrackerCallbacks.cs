using UnityEngine;
using System.Collections.Generic;
using ANMiniJSON;

public class AppsFlyerTrackerCallbacks : MonoBehaviour {

	public static string af_campaign = string.Empty;
	public static string af_media_source = string.Empty;

	//AppsFlyer sends the install's conversion data here (adsController.Start asks for it)
	public void didReceiveConversionData(string conversionData) {
		Debug.Log("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);

		Dictionary<string,object> data = (Dictionary<string,object>)Json.Deserialize(conversionData);
		if (data.ContainsKey("campaign")) {
			af_campaign = data["campaign"].ToString();
		}
		if (data.ContainsKey("media_source")) {
			af_media_source = data["media_source"].ToString();
		}
	}

	public void didReceiveConversionDataWithError(string error) {
		Debug.Log("AppsFlyerTrackerCallbacks:: got conversion data error = " + error);
	}

	public void onInAppBillingSuccess() {
		Debug.Log("AppsFlyerTrackerCallbacks:: got onInAppBillingSuccess");
	}

	public void onInAppBillingFailure(string error) {
		Debug.Log("AppsFlyerTrackerCallbacks:: got onInAppBillingFailure = " + error);
	}
}
