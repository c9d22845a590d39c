// Stand-in for the AdMob plug-in (GoogleMobileAds.Api): loads answer OnAdLoaded on a later frame, shows
// raise the ad's events in turn, and each prints what it shows. It never fails on its own.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public class RewardBasedVideoAd
	{
		static readonly RewardBasedVideoAd _instance = new RewardBasedVideoAd();
		bool _loaded;

		public static RewardBasedVideoAd Instance { get { return _instance; } }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<EventArgs> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Engine.Later(() =>
			{
				_loaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded() { return _loaded; }

		public void Show()
		{
			if (!_loaded) return;
			_loaded = false;
			Console.WriteLine("ad: rewarded video shown");
			if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
			if (OnAdRewarded != null) OnAdRewarded(this, EventArgs.Empty);
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class InterstitialAd
	{
		readonly string _adUnitId;
		bool _loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { _adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			Engine.Later(() =>
			{
				_loaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public void Show()
		{
			if (!_loaded) return;
			_loaded = false;
			Console.WriteLine("ad: interstitial shown (" + _adUnitId + ")");
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public BannerView(string adUnitId, AdSize adSize, int x, int y) { }

		public void LoadAd(AdRequest request) { }

		public void Show() { Console.WriteLine("ad: banner shown"); }

		public void Hide() { Console.WriteLine("ad: banner hidden"); }

		public void Destroy() { }
	}
}
