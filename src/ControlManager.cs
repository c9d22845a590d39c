/*
 * Keeps the HUD's cash, medal and gold labels and the medal-buff badge in step with LocalUser, and
 * shows a timed broadcast banner. Start finds the UI root and the banner, then hides the banner.
 * Init must run before any refresh, because it binds the label array that RefreshTokens writes to.
 * Every token or buff change goes through RefreshTokens. OnChangedToken also tells the hero
 * controller and saves tokens on each call.
 */
using UnityEngine;
using SoldeFen.Util;

public class ControlManager : MonoBehaviour
{
	public static GameObject _UIRoot;

	public static UILabel[] _cellToken = null;

	public static GameObject[] _objBuff = null;
	
	public static GameObject _broadcast;

	private TweenPosition _tpBroadcast;


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		_UIRoot = GameObject.Find("UI Root");

		_broadcast = GameObject.Find ("Broadcast");
		_tpBroadcast 
			= _broadcast.GetComponentInChildren<TweenPosition>();
		// The tween is looked up before hiding, since GetComponentInChildren skips inactive
		// objects by default.
		_broadcast.SetActive(false);
	}

	public void Init ()
	{
		InitTokens();
		RefreshTokens();
	}

	public void ShowBroadcast(string msg)
	{
		_broadcast.SetActive(true);

		UILocalize localize 
			= _broadcast.GetComponentInChildren<UILocalize>();
		// Clearing the key makes the label show msg as given rather than a localized lookup.
		localize.key = string.Empty;
		localize.value = msg;
		
		_tpBroadcast.ResetToBeginning();
		_tpBroadcast.PlayForward();
		
		// A newer message drops the older one's timer, so each shows for its full time.
		CancelInvoke ("TimerBroadcast");
		// A newer message drops the older one's pending timer, so each message shows for its full
		// ten seconds.
		Invoke ("TimerBroadcast", 10f);
	}

	private void TimerBroadcast()
	{
		_broadcast.SetActive(false);
	}

	public void OnChangedToken(GameCommon.eToken token)
	{
		switch(token)
		{
			case GameCommon.eToken.gold:
				RefreshTokens();
				break;
			
			case GameCommon.eToken.medal:
				RefreshTokens();
				break;
			
			case GameCommon.eToken.cash:
				RefreshTokens();
				break;

			default:
				break;
		}

		// This runs for every token, including those the switch ignores.
		LocalUser.gHeroCtrl.OnChangedToken(token);

		Singleton<LocalUser>.Instance.SaveToken();
	}

	public void OnChangedBuff()
	{
		RefreshTokens();
	}

	public void OnChangedHero()
	{
		LocalUser.gHeroCtrl.OnChangedHero();
	}

	

	private void InitTokens()
	{
		GameObject goToken = GameObject.Find("Token");

		// Sized by cnt_hud, so the cash, medal and gold indexes must fall below it.
		_cellToken = new UILabel[(int)GameCommon.eToken.cnt_hud];
		
		Transform[] trChilds 
			= base.gameObject.GetComponentsInChildren<Transform>();
		// This scans this object and its whole subtree by exact name; a later duplicate overwrites
		// an earlier one, and a name that is never found leaves a null slot that RefreshTokens
		// would throw on.
		foreach(Transform child in trChilds)
		{
			switch(child.name)
			{
				case "Cash":
					_cellToken[(int)GameCommon.eToken.cash] = child.GetComponentInChildren<UILabel>();
					break;
				case "Medal":
					_cellToken[(int)GameCommon.eToken.medal] = child.GetComponentInChildren<UILabel>();
					break;
				case "Gold":
					_cellToken[(int)GameCommon.eToken.gold] = child.GetComponentInChildren<UILabel>();
					break;
			}
		}
		
		_objBuff = new GameObject[(int)GameCommon.eBuff.cnt];
		// The badge is looked up under the scene-wide "Token" object, not under this component.
		_objBuff[(int)GameCommon.eBuff.medalBuff] = goToken.transform.Find("MedalBuff").gameObject;
	}

	/// <summary>
	/// Refreshs the tokens.
	/// </summary>
	/// <remarks>
	/// 		enum eToken {cash, medal, gold, cnt};
	/// </remarks>
	private void RefreshTokens()
	{
		_cellToken[(int)GameCommon.eToken.cash].text = 
			string.Format("{0:d}",
			              Singleton<LocalUser>.Instance.Cash);
		_cellToken[(int)GameCommon.eToken.medal].text = 
				GameCommon.Make3DigitNumber(Singleton<LocalUser>.Instance.Medal);
		_cellToken[(int)GameCommon.eToken.gold].text = 
				GameCommon.Make3DigitNumber(Singleton<LocalUser>.Instance.Gold);

		if (PlayManager._medalBuff > 0f)
		{
			_objBuff[(int)GameCommon.eBuff.medalBuff].SetActive(true);
			// For example, a buff of 1.5 shows "1.5X" and a buff of 2 shows "2.0X".
			_objBuff[(int)GameCommon.eBuff.medalBuff].GetComponentInChildren<UILabel>().text 
				= string.Format("{0:f1}", 
						PlayManager._medalBuff) + "X";
		}
		else
		{
			_objBuff[(int)GameCommon.eBuff.medalBuff].SetActive(false);
		}
	}
}
