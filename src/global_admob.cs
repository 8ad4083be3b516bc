/*
 * Holds the ads statically: InitAd creates one banner and one interstitial from the IDs set
 * beforehand, ShowCy shows or reloads the interstitial, and UnInitAd destroys both.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class global_admob : MonoBehaviour {

	static bool g_bInit = false;
	static BannerView g_bannerView;
	static InterstitialAd g_interstitial;
	public static string g_strHFID = string.Empty;
	public static string g_strCYID = string.Empty;

	public static void InitAd()
	{
		// This guard makes repeated calls harmless; only UnInitAd clears the flag so the ads can
		// be created again.
		if (g_bInit) {
			return;
		}
		RequestBanner ();
		RequestInterstitial ();
		g_bInit = true;
	}

	public static void RequestBanner()
	{
		g_bannerView = new BannerView (g_strHFID, AdSize.Banner, AdPosition.Top);
		AdRequest request = new AdRequest.Builder().Build();
		g_bannerView.LoadAd(request);
		g_bannerView.Show();
	}

	public static void RequestInterstitial()
	{
		g_interstitial = new InterstitialAd (g_strCYID);
		AdRequest request = new AdRequest.Builder ().Build ();
		g_interstitial.LoadAd (request);
		g_interstitial.Show ();
	}

	public static void ShowCy()
	{
		if (g_bInit == false) {
			return;
		}
		// If the ad is not loaded yet, a new request starts instead, so it can show on a later
		// call.
		if (g_interstitial.IsLoaded()) {
			g_interstitial.Show();
		}
		else {
			AdRequest request = new AdRequest.Builder().Build();
			g_interstitial.LoadAd(request);
		}
	}
	public static void UnInitAd()
	{
		if (g_bInit == false) {
			return;
		}
		g_bannerView.Destroy();
		g_interstitial.Destroy ();
		g_bInit = false;
	}
}
