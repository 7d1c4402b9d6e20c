/*
 * Stands in for the Google Mobile Ads plugin (GoogleMobileAds.Api; Gender is in src): ads load
 * on the frame loop (AdLoaded raised for banners), show, hide and are destroyed; each step is logged.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition
	{
		Bottom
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

		public event EventHandler<EventArgs> AdLoaded;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			Debug.Log("Ads: banner " + adUnitId + " at " + position);
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("Ads: banner " + adUnitId + " loading");
			ServiceLoop.Later(() => {
				Debug.Log("Ads: banner " + adUnitId + " loaded");
				if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
			});
		}

		public void Show()
		{
			Debug.Log("Ads: banner " + adUnitId + " shown");
		}

		public void Hide()
		{
			Debug.Log("Ads: banner " + adUnitId + " hidden");
		}

		public void Destroy()
		{
			Debug.Log("Ads: banner " + adUnitId + " destroyed");
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("Ads: interstitial " + adUnitId + " loading");
			ServiceLoop.Later(() => {
				loaded = true;
				Debug.Log("Ads: interstitial " + adUnitId + " loaded");
			});
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// An interstitial is shown once.
		public void Show()
		{
			Debug.Log("Ads: interstitial " + adUnitId + " shown");
			loaded = false;
		}

		public void Destroy()
		{
			loaded = false;
			Debug.Log("Ads: interstitial " + adUnitId + " destroyed");
		}
	}
}
