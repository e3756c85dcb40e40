// Stand-in for the Google Mobile Ads plugin's interstitial API (no ad network here: a load completes at once).
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class InterstitialAd
	{
		bool loaded, destroyed;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) => loaded = !destroyed;

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("Ad: interstitial shown");
		}

		public void Destroy() { destroyed = true; loaded = false; }
	}
}
