using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using GoogleMobileAds.Api;

/// <summary>
/// Manager for AD.
/// </summary>
public class AdManager : MonoBehaviour
{
	// Note. Queue for Task in Main Thread.
	public static readonly ConcurrentQueue<Action> ExecuteOnMainThread =
		new ConcurrentQueue <Action> ();
	// Note. input item as index of array : ad.
	public enum eAdType {reward, popup, resume, banner, house, cnt};
    // Note. input item as index of array: reward.   
	public enum eRewardType {none = -1, cash, medal, gold, cnt};

	// Note. Reward.
	public static readonly int rewardCash = 20;
	// Note. Interval for Ad.
	private static readonly float [] _intervalAd = {180f, 300f, 60f, 45f, 0f};

	#region Test Ad Unit ID
	private const string testDeviceId = "YOUR_TEST_DEVICE_ID";

	#endregion

	private const string adIdReward = "YOUR_ADMOB_REWARD_AD_UNIT_ID";
	private const string adIdPopup = "YOUR_ADMOB_POPUP_AD_UNIT_ID";
	private const string adIdResume = "YOUR_ADMOB_RESUME_AD_UNIT_ID";
	private const string adIdBanner = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
	private const string adIdHouse = "YOUR_ADMOB_HOUSE_AD_UNIT_ID"; 
	
	#region Variables
	// Note. Flag for after popup AD.
	public bool _willQuit = false;
	// Note. Flag. true if Ad for resume is loaded.
	public bool _isAdResumeReady = false;
	// Note. Flag. true if Ad for reward is loaded.
	public bool _isAdRewardReady = false;
	private bool _isWatchingVideo = false;
	// AD
	public RewardBasedVideoAd _adReward;
	public InterstitialAd _adPopup;
	public InterstitialAd _adResume;
	public BannerView _adHouse;
	public BannerView _adBanner;
	// for updating int erval
	private float[] intervals = new float[(int)eAdType.cnt];
	private bool waitInterval = false;

	private bool rewardReceived = true;
	private long loadingStart = 0;

	private bool adShown = false;


	private int lastPaused = 0;
	private int lastVideo = 0;
	#endregion

	// Note. Init this for copy.
	void Start()
	{
		for (int i = 0; i < (int)eAdType.cnt; ++i)
		{
			intervals[i] = _intervalAd[i];
		}
	}

	// Note. Update Variables for answering.
	void Update()
	{
		// Note. Process Task in Main Thread.
		Action task;
		while (ExecuteOnMainThread.TryDequeue(out task))
		{
			// Callbacks from the ad SDK may arrive off the main thread; queued actions run here so
			// Unity objects are touched only from Update.
			task.Invoke ();
		}

		// While an ad is on screen (HaltAd sets waitInterval) every timer freezes; RestartAd
		// clears it again.
		if (!waitInterval)
		{
			float deltaTime = Time.deltaTime;
			// Each slot counts down by frame time; on expiry the interval is added back rather
			// than reset, so overshoot carries over. Example: 180s reward timer at -0.02 becomes
			// 179.98.
			for (int i = 0; i < (int)eAdType.cnt; ++i)
			{
				intervals[i] -= deltaTime;
				if (intervals[i] < 0f)
				{
					switch ((eAdType)i)
					{
						case eAdType.reward:
							// Reward and resume only raise a ready flag here; the resume ad is
							// actually loaded from OnApplicationPause.
							_isAdRewardReady = true;
							break;
						case eAdType.popup:
							// Loading the popup fires CallbackAdPopupLoaded, which shows it, so
							// this is a timed popup every 300s.
							PrepareAd(eAdType.popup);
							break;
						case eAdType.resume:
							_isAdResumeReady = true;
							break;
						case eAdType.banner:
								RefreshAd((eAdType)i);
							PrepareAd((eAdType)i);
							break;
					}
					// The house slot has interval 0, so it stays at or below zero and re-enters
					// this branch every frame without doing anything.
					intervals[i] += _intervalAd[i];
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CallbackKeyBack();
		}		
	}

	/// <summary>
	/// Handle AD on prear time.
	/// </summary>
	/// <returns>The ad.</returns>
	/// <param name="type">ad type</param>
	private IEnumerator UpdateAd(eAdType type)
	{
		// Note. Not use. char state is needed.
		WaitForSeconds waitPeriod = 
			new WaitForSeconds(_intervalAd[(int)type]);
		while (true)
		{
			yield return waitPeriod;
		}
	}

	/// <summary>
	/// Init this.
	/// </summary>
	/// <remarks> 
	/// Define _adReward through "GetInstance ()".
	/// Define _adInterstitial with AdUnitId. 
	/// Set Interstitial events. 
	/// Prepare AD frame. </remarks>
	public void Init()
	{
		AppLovin.InitializeSdk();

		// Create an interstitial.
		_adReward = RewardBasedVideoAd.Instance;
		_adPopup = new InterstitialAd(adIdPopup);
		_adResume = new InterstitialAd(adIdResume);
		// This device model gets a banner at fixed coordinates instead of the bottom anchor.
		if (SystemInfo.deviceModel.Contains("SM-G906"))
			_adBanner = new BannerView(adIdBanner, AdSize.Banner, 20, 590);
		else
			_adBanner = new BannerView(adIdBanner, AdSize.Banner, AdPosition.Bottom);


		// Set Reward events.
		_adReward.OnAdStarted += 
			(sender, e) =>
			{
				Debug.Log("AdManager: Entered OnAdStarted!");
				// Marks a reward as pending until OnAdRewarded sets it back to true.
				rewardReceived = false;
			};
		_adReward.OnAdClosed += (sender, e) => ExecuteOnMainThread.Enqueue(() => CallbackAdRewardClosed(sender, e));
		_adReward.OnAdRewarded += CallbackAdRewardFinished;
		_adReward.OnAdLoaded += 
			(sender, e) => ExecuteOnMainThread.Enqueue(() =>
			{
				if (!rewardReceived)
				{
					// A pending reward reshows the reward notice only if the reload finished
					// within 3 time units of the request.
					if (SoldeFen.Util.UtcTime.Now - loadingStart <= 3)
					{
						HudController._notiRewardBox.SetActive(true);
						rewardReceived = true;
					}
				}
			});
		_adReward.OnAdFailedToLoad += 
			(sender, e) => ExecuteOnMainThread.Enqueue(() =>
			{
				// A failed reward load retries at once, with no delay or retry limit.
				PrepareAd(eAdType.reward);
			});
		
		// Set Interstitial events.
		_adPopup.OnAdClosed += (sender, e) => ExecuteOnMainThread.Enqueue(() => CallbackAdPopupClosed(sender, e));
		_adResume.OnAdClosed += (sender, e) => ExecuteOnMainThread.Enqueue(() => CallbackAdResumeClosed(sender, e));
		_adPopup.OnAdOpening += (sender, e) => { adShown = true; };
		_adPopup.OnAdLoaded += (sender, e) => ExecuteOnMainThread.Enqueue(() => CallbackAdPopupLoaded(sender, e));
		_adResume.OnAdLoaded += (sender, e) => ExecuteOnMainThread.Enqueue(() => CallbackAdResumeLoaded(sender, e));

		// Prepare AD frame.
		PrepareAd(eAdType.reward);
		PrepareAd(eAdType.banner);

		RefreshAd(eAdType.banner);

		
	}


	private void ReloadInterstitialAd()
	{
		// Create an interstitial.
		_adPopup = new InterstitialAd(adIdPopup);
		_adResume = new InterstitialAd(adIdResume);

		// Set Interstitial events.
		_adPopup.OnAdClosed += (sender, e) => ExecuteOnMainThread.Enqueue(() => CallbackAdPopupClosed(sender, e));
		_adResume.OnAdClosed += (sender, e) => ExecuteOnMainThread.Enqueue(() => CallbackAdResumeClosed(sender, e));
		_adPopup.OnAdOpening += (sender, e) => { adShown = true; };
		// This reloaded popup counts as shown as soon as it loads, before it opens.
		_adPopup.OnAdLoaded += (sender, e) => { adShown = true; };
		_adPopup.OnAdLoaded += (sender, e) => ExecuteOnMainThread.Enqueue(() => CallbackAdPopupLoaded(sender, e));
		_adResume.OnAdLoaded += (sender, e) => ExecuteOnMainThread.Enqueue(() => CallbackAdResumeLoaded(sender, e));
	}	
	
	/// <summary>
	/// Prepare AD with ad type.
	/// </summary>
	/// <remarks> May test on Device with code line after 
	/// "Assets.App.Scripts.AdManager.PrepareAd()" : 
	/// builder.AddTestDevice(testDeviceId). 
	/// The insertion of code line is necessary for AD 
	/// when it is false. </remarks>
	/// <param name="type"> ad type</param>
	private void PrepareAd(eAdType type)
	{
		AdRequest adRequest 
			= new AdRequest.Builder().Build();

		
		switch (type){
			case eAdType.reward:
				// Start time for the 3-unit window checked in the OnAdLoaded handler.
				loadingStart = SoldeFen.Util.UtcTime.Now;
				_adReward.LoadAd(adRequest, adIdReward);
				break;

			case eAdType.popup:
				_adPopup.LoadAd(adRequest);
				break;

			case eAdType.resume:
				_adResume.LoadAd(adRequest);
				break;

			case eAdType.banner:
				_adBanner.LoadAd(adRequest);
				break;

			case eAdType.house:
				_adHouse.LoadAd(adRequest);
                // The house banner loads hidden; RefreshAd shows it.
                _adHouse.Hide();
				break;
		}
	}

	/// <summary>
	/// Change BGM 
	/// change for BGM always play. 
	/// </summary>
	private void ProcessPlayAd()
	{
		SoundManager._isSfx = false;
		SoundManager._isBgm = false;
		LocalUser.gSoundMgr.PlayBgm(SoundManager.eBgm.play);
	}

	/// <summary>
	/// Restore BGM binded with local user.
	/// </summary>
	private void ProcessEndAd()
	{
		SoundManager._isSfx = Singleton<LocalUser>.Instance.Sound;
		SoundManager._isBgm = Singleton<LocalUser>.Instance.Bgm;
		LocalUser.gSoundMgr.PlayBgm(SoundManager.eBgm.play);
	}

	/// <summary>
	/// Refresh AD.
	/// </summary>
	private void RefreshAd (eAdType type)
	{
		string adbrix = string.Empty;
		string adbrix2 = string.Empty;

		bool isInterstitial = false;

		switch (type){
			case eAdType.reward:

				// HaltAd freezes all timers and restarts this slot's interval before the ad
				// appears.
				HaltAd(type);
				_isWatchingVideo = true;
				_adReward.Show();

				break;

			case eAdType.popup:

				HaltAd(type);
				_adPopup.Show();

				adbrix = "AD_banner_full1";
				isInterstitial = true;
				// Interstitial count is saved and mapped to a retention event below.
				Singleton<LocalUser>.Instance.CntAdInterstitial += 1;

				break;

			case eAdType.resume:
				HaltAd(type);
				_adResume.Show();

				adbrix = "AD_banner_full1";
				isInterstitial = true;
				Singleton<LocalUser>.Instance.CntAdInterstitial += 1;

				break;

			case eAdType.banner:

				_adBanner.Show();

				break;

			case eAdType.house:

				LocalUser.gHudCtrl.ShowFrameAd();
				_adHouse.Show();

				adbrix = "AD_house";
				adbrix2 = "AD_house";

				break;
		}

		if (isInterstitial)
		{
			Singleton<LocalUser>.Instance.SaveAnalysis();

			// Counts 1 to 9 give numbered events and exactly 10 gives the "10over" event; above 10
			// no retention event is sent.
			switch(Singleton<LocalUser>.Instance.CntAdInterstitial)
			{
				case 1: adbrix2 = "AD_banner_full1"; break;
				case 2: adbrix2 = "AD_banner_full2"; break;
				case 3: adbrix2 = "AD_banner_full3"; break;
				case 4: adbrix2 = "AD_banner_full4"; break;
				case 5: adbrix2 = "AD_banner_full5"; break;
				case 6: adbrix2 = "AD_banner_full6"; break;
				case 7: adbrix2 = "AD_banner_full7"; break;
				case 8: adbrix2 = "AD_banner_full8"; break;
				case 9: adbrix2 = "AD_banner_full9"; break;
				case 10: adbrix2 = "AD_banner_full10over"; break;
			}
		}

		// Empty means no event; banner and reward shows send none here.
		if (adbrix != string.Empty)
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix
				.firstTimeExperience(adbrix);
		}

		if (adbrix2 != string.Empty)
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix
				.retention(adbrix2);
		}
	}

	/// <summary>
	/// Callback reward ending.
	/// </summary>
	public void CallbackAdRewardClosed(object sender, EventArgs args)
	{
		Debug.Log("AdManager: Entered CallbackAdRewardClosed!");

		lastVideo = SoldeFen.Util.UtcTime.Now;
		_isWatchingVideo = false;
		_isAdRewardReady = false;	

		// Closed while a loaded ad remains and no reward was granted: the notice returns so the
		// user can try again and the timers run on; otherwise timers restart and a new reward ad
		// loads.
		if (_adReward.IsLoaded() && !rewardReceived)
		{
			HudController._notiRewardBox.SetActive(true);
			waitInterval = false;
		}
		else
		{
			RestartAd(eAdType.reward);
		}
	}

	public void CallbackAdRewardFinished(object sender, EventArgs args)
	{
		Debug.Log ("AdManager: Did GiveReward!");
		rewardReceived = true;

        // Granting runs on the main thread because it changes UI and saved data.
        ExecuteOnMainThread.Enqueue(() =>
        {
            GiveReward(eRewardType.cash, rewardCash);
        });
	}

	/// <summary>
	/// Callback Interstitial. When finish AD this function is called.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="args">Arguments.</param>
	/// <remarks> 
	/// "args" is only meant for that in API. </remarks>
	public void CallbackAdPopupClosed(object sender, EventArgs args)
	{
		lastVideo = SoldeFen.Util.UtcTime.Now;

		// The quit flow shows the popup first, then ends the analytics session and exits when it
		// closes.
		if (_willQuit)
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
			Application.Quit();
		}
		else
			RestartAd(eAdType.popup);
	}

	public void CallbackAdResumeClosed(object sender, EventArgs args)
	{
		lastVideo = SoldeFen.Util.UtcTime.Now;

		_isAdResumeReady = false;
		RestartAd(eAdType.resume);
	}

	/// <summary>
	/// Callback AD load.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="args">Arguments.</param>
	/// <remarks> 
	/// "args" is only meant for that in API. </remarks>
	public void CallbackAdPopupLoaded(object sender, EventArgs args)
	{
		adShown = true;
		RefreshAd(eAdType.popup);
	}

	public void CallbackAdResumeLoaded(object sender, EventArgs args)
	{
		RefreshAd(eAdType.resume);
	}

	/// <summary>
	/// Callback for closing house AD.
	/// </summary>
	public void CallbackAdHouseClosed(object sender, EventArgs args)
	{
		if (_adHouse != null)
			_adHouse.Destroy();
	}

	public void CallbackAdHouseLoaded(object sender, EventArgs args)
	{
		Debug.Log("CallbackAdHouseLoaded!");
		RefreshAd(eAdType.house);
	}
	
	public void CallbackAdHouseFailedToLoad(object sender, EventArgs args)
	{
		Debug.Log("CallbackAdHouseFailedToLoad!");
	}	

	/// <summary>
	/// Close house AD.
	/// </summary>
	public void CloseAdHouse()
	{
		_adHouse.Hide();
	}

	/// <summary>
	/// Halt active ad.
	/// </summary>
	/// <param name="activeAd"> ad type</param>
	private void HaltAd(eAdType activeAd)
	{
		// wait for interval Ad
		if (activeAd.Equals (eAdType.reward) ||
		    activeAd.Equals(eAdType.popup))
			_isAdResumeReady = false;

		waitInterval = true;
		// Restarting the interval while waitInterval is set keeps this slot from firing right
		// after the ad.
		intervals[(int)activeAd] = _intervalAd[(int)activeAd];

	}

	/// <summary>
	/// Restarts the AD.
	/// </summary>
	/// <param name="activeAd"> ad type</param>
	private void RestartAd(eAdType activeAd)
	{
		if (activeAd.Equals(eAdType.reward))
		{
			PrepareAd(eAdType.reward);
		}

		waitInterval = false;
		intervals[(int)activeAd] = _intervalAd[(int)activeAd];
	}

	/// <summary>
	/// Callback for key back.
	/// 
	/// WindowPane > SlateHero > CloseButton >
	/// SlateQuit > ButtonYes > AlarmPane > 
	/// ButtonYes
	/// </summary>
	private void CallbackKeyBack()
	{
		// Back key closes the topmost open pane in this order; with none open it asks to quit.
		if (LocalUser.gHudCtrl.alarmPane.isActiveAndEnabled)
		{
			LocalUser.gHudCtrl.alarmPane.Cancel();
		}
		else if (HudController._UIMenuCtrl.isActiveAndEnabled)
		{
			HudController._UIMenuCtrl.CallbackClose();
		}
		else if (HudController._UIAdventureCtrl.isActiveAndEnabled)
		{
			HudController._UIAdventureCtrl.CallbackClose();
		}
		else if (HudController._heroInfoPane.isActiveAndEnabled)
		{
			HudController._heroInfoPane.Close();
		}
		else
		{
			LocalUser.gHudCtrl.ShowQuit();
		}
	}

	public void RunAd(eAdType type)
	{
		if (type == eAdType.popup)
		{
			// Quit fallback: if no popup opens within 2 seconds the app quits anyway.
			adShown = false;
			StartCoroutine(WaitQuit());
			PrepareAd(type);
		}		
		else if (type.Equals(eAdType.reward))
		{
			if (_adReward.IsLoaded())
			{
				RefreshAd(type);
			}
			else
			{
				PrepareAd(eAdType.reward);
			}
		}
		else
		{
			PrepareAd(type);
		}
	}

	private IEnumerator WaitQuit()
	{
		yield return new WaitForSeconds(2);
		// adShown is set on popup opening or loading, either of which cancels the fallback quit.
		if (!adShown) 
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
			Application.Quit();
			yield break;
		}
		yield break;
	}

    public void OnApplicationPause(bool paused)
	{
		if (!_willQuit)
		{
			int nowTime = SoldeFen.Util.UtcTime.Now;
			
			// A resume ad loads only on return from pause, not during a video, at least 10 after
			// the last ad closed and 60 after the last resume ad, in UtcTime.Now units.
			if (!_isWatchingVideo && !paused
                && lastVideo + 10 < nowTime
				&& lastPaused + 60 < nowTime)
			{
				lastPaused = nowTime;
				PrepareAd(eAdType.resume);
			}
		}

		if (paused)
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
		else
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
	}

	private void GiveReward(eRewardType type, int rewardVal) {

		Debug.Log("AdManager: Did GiveReward! 1");
		switch(type) {
			case (eRewardType.cash):
				Singleton<LocalUser>.Instance.Cash += rewardVal;
				HudController._notiRewardBox.SetActive(false);
				break;

			case (eRewardType.medal):
				Singleton<LocalUser>.Instance.Medal += rewardVal;
				break;

			case (eRewardType.gold):
				Singleton<LocalUser>.Instance.Gold += rewardVal;
				break;

			default:
				break;
		}

		// Tokens are saved and flushed before counters and HUD update, so the grant is kept even
		// if later steps fail.
		Singleton<LocalUser>.Instance.SaveToken();
		PlayerPrefs.Save();
		LocalUser.gControlMgr.OnChangedToken(GameCommon.eToken.cash);

		LocalUser.gHeroCtrl.OnIncreasedCash();

		Debug.Log("AdManager: Did GiveReward! 2");

		Singleton<LocalUser>.Instance.CntAdCash++;
		Singleton<LocalUser>.Instance.SaveAnalysis();

		Debug.Log("AdManager: Did GiveReward! 3");

		string adbrix = string.Empty;
		string adbrix2 = string.Empty;

		// The first reward also sends a first-time event; counts above 10 send nothing.
		switch(Singleton<LocalUser>.Instance.CntAdCash)
		{
			case 1: 
				adbrix = "AD_video_diamond1";
				adbrix2 = "AD_video_diamond1";
			break;
				case 2: adbrix2 = "AD_video_diamond2"; break;
				case 3: adbrix2 = "AD_video_diamond3"; break;
				case 4: adbrix2 = "AD_video_diamond4"; break;
				case 5: adbrix2 = "AD_video_diamond5"; break;
				case 6: adbrix2 = "AD_video_diamond6"; break;
				case 7: adbrix2 = "AD_video_diamond7"; break;
				case 8: adbrix2 = "AD_video_diamond8"; break;
				case 9: adbrix2 = "AD_video_diamond9"; break;
				case 10: adbrix2 = "AD_video_diamond10over"; break;
		}

		Debug.Log("AdManager: Did GiveReward! 4");

		if (adbrix != string.Empty)
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix
				.firstTimeExperience(adbrix);
		}
		
		Debug.Log("AdManager: Did GiveReward! 5");

		if (adbrix2 != string.Empty)
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix
				.retention(adbrix2);
		}

		Debug.Log("AdManager: Did GiveReward! 6");
	}
}
