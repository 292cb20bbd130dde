/*
 * Takes the install attribution JSON, logs it, and keeps its campaign and media source in static
 * fields; those stay empty until a payload with those keys arrives, and a payload that is not a
 * JSON object fails the cast.
 */
using UnityEngine;
using System.Collections.Generic;
using ANMiniJSON;

public class AppsFlyerTrackerCallbacks : MonoBehaviour {

	public static string af_campaign = string.Empty;
	public static string af_media_source = string.Empty;

	//the install's attribution arrives here (adsController.Start asks for it)
	public void didReceiveConversionData(string conversionData) {
		Debug.Log("Install attribution received: " + conversionData);

		Dictionary<string,object> data = (Dictionary<string,object>)Json.Deserialize(conversionData);
		if (data.ContainsKey("campaign")) {
			af_campaign = data["campaign"].ToString();
		}
		if (data.ContainsKey("media_source")) {
			af_media_source = data["media_source"].ToString();
		}
	}
}
