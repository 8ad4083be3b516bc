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

// Ready from the frame after LoadAd until it is shown; Show before that shows nothing.
public class InterstitialAd {
	string m_id;
	int m_readyFrame;
	public InterstitialAd (string adUnitId) { m_id = adUnitId; }
	public void LoadAd (AdRequest request) { m_readyFrame = UnityEngine.Time.frameCount + 1; }
	public bool IsLoaded () { return m_readyFrame > 0 && UnityEngine.Time.frameCount >= m_readyFrame; }
	public void Show () {
		if (IsLoaded ()) {
			Console.WriteLine ("ad: interstitial " + m_id);
			m_readyFrame = 0;
		}
	}
	public void Destroy () { m_readyFrame = 0; }
}
}
