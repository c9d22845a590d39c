/*
 * One popup serves three alarms. Show switches its child widgets by type and picks the description
 * key. Confirm passes the choice to the ad manager: a reward video for reward, or the quit
 * interstitial for quit. Cancel restores the reward notice. Close hides a house ad when one is up.
 */
using UnityEngine;

public class AlarmPane : UIPopup
{
	public enum alarmType {reward, adHouse, quit};

	private alarmType _type;

	private UILabel _lblRewardVal;
	private UILocalize _localDesc;

	protected override void Awake()
	{
		base.Awake();
		
		string path;
		GameObject go; 
		
		path = "Reward";
		// A missing child makes Find return null, and .gameObject then throws, so these names must
		// exist in the prefab.
		go = base.transform.Find(path).gameObject;
		_lblRewardVal = go.GetComponentInChildren<UILabel>();

		path = "Desc";
		go = base.transform.Find(path).gameObject;
		_localDesc = go.GetComponentInChildren<UILocalize>();
	}


	public void Show(alarmType type, 
		AdManager.eRewardType reward = AdManager.eRewardType.none, 
		int rewardVal = 0)
	{
		_type = type;
		
		// The label is filled for every type, even though it is hidden unless this is a reward
		// alarm.
		_lblRewardVal.text = GameCommon.Make3DigitNumber(rewardVal);

		bool isReward = (_type.Equals(alarmType.reward))?true:false;
		bool isQuit = (_type.Equals(alarmType.quit))?true:false;

		
		GameObject go;

		go = base.transform.Find("Desc").gameObject;
		go.SetActive(isReward || isQuit);

		go = base.transform.Find("Reward").gameObject;
		go.SetActive(isReward);

		

		go = base.transform.Find("AlarmRewardBox").gameObject;
		go.SetActive(isReward);

		go = base.transform.Find("BtnYes").gameObject;
		go.SetActive(isReward || isQuit);

		go = base.transform.Find("BtnNo").gameObject;
		go.SetActive(isReward || isQuit);

		go = base.transform.Find("Bg").gameObject;
		go.SetActive(isReward || isQuit);

		go = base.transform.Find("BtnClose").gameObject;
		// Only adHouse reaches these, which use a close button and the big background instead of
		// yes/no.
		go.SetActive(!isReward && !isQuit);

		go = base.transform.Find("BgBig").gameObject;
		go.SetActive(!isReward && !isQuit);

		if (isQuit)
		{
			_localDesc.key = "alarmQuitDesc";
		}
		else
		{
			_localDesc.key = "alarmAdDesc";
		}


                if (type.Equals(alarmType.adHouse)) {
                        _alternativeY = 640f;
                }
                else {
                        _alternativeY = 0f;
                }


		gameObject.SetActive(true);
		StartCoroutine(LateShow());
	}

	/// <summary>
	/// Confirm this.
	/// </summary>
	public void Confirm()
	{
		switch(_type)
		{
		case alarmType.reward:
			LocalUser.gAdMgr.RunAd (AdManager.eAdType.reward);
			break;
		case alarmType.quit:			
			// The flag is set before RunAd so the popup's close callback quits the app; the ad
			// manager also quits if no ad opens within two seconds.
			LocalUser.gAdMgr._willQuit = true;
			LocalUser.gAdMgr.RunAd (AdManager.eAdType.popup);
			break;
		default:
			break;
		}
		
		Close ();
	}

	/// <summary>
	/// Cancel this.
	/// </summary>
	public void Cancel()
	{
		if (_type == alarmType.reward) {
			// Declining a reward brings the notice box back so the offer can be opened again.
			HudController._notiRewardBox.SetActive(true);
		}
		
		Close ();
	}

	/// <summary>
	/// Close this.
	/// </summary>
	public void Close ()
	{
		if (_type == alarmType.adHouse)
			LocalUser.gAdMgr.CloseAdHouse();
		
		Hide ();
		gameObject.SetActive(false);
	}
}
