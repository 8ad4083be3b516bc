// Stand-in for the Google Mobile Ads plug-in (an ad service, not rebuilt): it shows no ad and
// prints one line where an ad would appear.
using System;

namespace GoogleMobileAds.Api {

public class AdSize {
	public static readonly AdSize Banner = new AdSize ();
}

public class AdRequest {
	public class Builder {
		public AdRequest Build () { return new AdRequest (); }
	}
}

public class AdFailedToLoadEventArgs : EventArgs {
}

public class BannerView {
	string m_id;
	AdPosition m_position;
	public BannerView (string adUnitId, AdSize adSize, AdPosition position) {
		m_id = adUnitId;
		m_position = position;
	}
	public void LoadAd (AdRequest request) { }
	public void Show () { Console.WriteLine ("ad: banner " + m_id + " at " + m_position); }
	public void Destroy () { }
}

// Loaded from LoadAd until it is shown.
public class InterstitialAd {
	string m_id;
	bool m_loaded;
	public InterstitialAd (string adUnitId) { m_id = adUnitId; }
	public void LoadAd (AdRequest request) { m_loaded = true; }
	public bool IsLoaded () { return m_loaded; }
	public void Show () {
		if (m_loaded) {
			Console.WriteLine ("ad: interstitial " + m_id);
			m_loaded = false;
		}
	}
	public void Destroy () { m_loaded = false; }
}
}
