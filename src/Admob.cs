using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
public class Admob : MonoBehaviour
{
	public static Admob instance;
	private InterstitialAd interstitial;
	private bool shown = false;
		
	void Start () 
	{
		instance = this;
		#if UNITY_ANDROID
		string appId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		#elif UNITY_IPHONE
		string appId = "ca-app-pub-YYYYYYYYYYYYYYYY/YYYYYYYYYY";
		#else
		string appId = "unexpected_platform";
		#endif

		GoogleMobileAds.Api.MobileAds.Initialize (appId);
	}

	public void RequestInterstitialAds()
	{
		#if UNITY_ANDROID
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-YYYYYYYYYYYYYYYY/ZZZZZZZZZZ";
		#else
		string adUnitId = "unexpected_platform";
		#endif
		if(interstitial != null)
			interstitial.Destroy();
		interstitial = new InterstitialAd (adUnitId);
		AdRequest adRequest = new AdRequest.Builder ().Build ();
		interstitial.LoadAd (adRequest);
			
	}

	public IEnumerator ShowInterstitial(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		if (interstitial.IsLoaded ()) {
			interstitial.Show ();
		}
	}
}
