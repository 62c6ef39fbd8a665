// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): no ad is ever filled, so banners stay empty and interstitials never load.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class BannerView
	{
		readonly string adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			UnityEngine.Debug.Log("AdMob: no banner filled for " + adUnitId);
		}

		public void Show()
		{
		}

		public void Hide()
		{
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;

		/// <summary>
		/// Never raised here, since Show does nothing; the real plugin raises it when a shown
		/// interstitial is closed.
		/// </summary>
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			UnityEngine.Debug.Log("AdMob: no interstitial filled for " + adUnitId);
		}

		public bool IsLoaded()
		{
			return false;
		}

		public void Show()
		{
		}
	}
}
