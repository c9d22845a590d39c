/*
 * Holds static references to HUD objects found by name in the scene, and switches between the
 * menu, adventure, alarm and hero info popups, tracking the current one in _activePopup. Init must
 * run before any of these statics are read. It hides the templates and panes and records screen
 * targets such as _rewardMedalTarPos. Button callbacks route through ShowPopup, which closes the
 * current popup first.
 */
using UnityEngine;

public class HudController : MonoBehaviour {
	/// <summary>
	/// none is -1, so menu starts at 0 and cnt counts the real popups.
	/// </summary>
	public enum ePopup {
		none = -1,
		menu,
		adventure,
		alarm,
		heroInfo,
		cnt
	}
	/// <summary>
	/// Statics shared across the scene and set once by Init. The prefab fields hold scene objects
	/// used as templates, and Init deactivates them.
	/// </summary>
	public static GameObject _prefabHpGauge;
	public static GameObject _prefabDamageVal;
	public static GameObject _prefabGoldVal;
	public static GameObject _notiRewardBox;
	
	public static UIAdventureController _UIAdventureCtrl;
	public static UIMenuController _UIMenuCtrl;
	public static HudSign _hudSign;

	public static UIButton _btnAdventure;
	public static UIButton _btnMenu;
	public static ResetScene _resetScene;
	public static FadeScene _fadeScene;
	public static AlarmPane _alarmPane;
	public static HeroInfoPane _heroInfoPane;

	public static ePopup _activePopup = ePopup.none;
	public static GameCommon.eHero _selectedHero = GameCommon.eHero.none;


	public static UnityEngine.Vector3 _rewardMedalTarPos;
	public static UnityEngine.Vector3 _notiBoxTarPos;



	/// <summary>
	/// Instance access to the static alarm pane.
	/// </summary>
	public AlarmPane alarmPane { get { return _alarmPane; } }

	public void Init() {
		_prefabHpGauge = GameObject.Find("HpGauge");
		_prefabDamageVal = GameObject.Find("HudDamageVal");
		_prefabGoldVal = GameObject.Find("HudGoldVal");
		
		_btnAdventure = GameObject.Find("BtnAdventure").GetComponent<UIButton>();
		_btnMenu = GameObject.Find("BtnMenu").GetComponent<UIButton>();
		_UIAdventureCtrl = GameObject.Find ("UIAdventureController").GetComponent<UIAdventureController>();
		_UIMenuCtrl = GameObject.Find ("UIMenuController").GetComponent<UIMenuController>();
		_alarmPane = GameObject.Find ("AlarmPane").GetComponent<AlarmPane>();
		_heroInfoPane = GameObject.Find ("HeroInfoPane").GetComponent<HeroInfoPane>();
		_hudSign = GameObject.Find ("Sign").GetComponent<HudSign>();

		_notiRewardBox = GameObject.Find ("RewardBox");
		
		_prefabHpGauge.SetActive(false);
		_prefabDamageVal.SetActive(false);
		_prefabGoldVal.SetActive(false);
		_UIAdventureCtrl.gameObject.SetActive(false);
		_UIMenuCtrl.gameObject.SetActive(false);
		_alarmPane.gameObject.SetActive(false);
		_heroInfoPane.gameObject.SetActive(false);
		_hudSign.gameObject.SetActive(false);
		
		_resetScene = GameObject.Find("ResetScene").GetComponent<ResetScene>();
		_resetScene.gameObject.SetActive(false);
		_fadeScene = GameObject.Find("FadeScene").GetComponent<FadeScene>();
		_fadeScene.gameObject.SetActive(false);

		_notiRewardBox.GetComponent<UISpriteAnimation>().framesPerSecond = 6;
		_notiRewardBox.SetActive(false);
		// Reward medals fly to this point; z is set to 0 so their flight stays in that plane.
		_rewardMedalTarPos = _btnAdventure.transform.position;
		_rewardMedalTarPos.z = 0f;
		_notiBoxTarPos = _notiRewardBox.transform.position;
		_notiBoxTarPos.z = 0f;
	}
	/// <summary>
	/// Toggles: requesting the popup that is already open closes it and leaves none. Example: with
	/// the menu open, the menu button just closes it, while the adventure button closes the menu
	/// and refreshes the adventure popup.
	/// </summary>
	private void ShowPopup(ePopup selectedPopup) {
		ePopup prevPopup = _activePopup;
		switch(prevPopup) {
		case ePopup.menu:
			_UIMenuCtrl.CallbackClose();
			break;
		case ePopup.adventure:
			_UIAdventureCtrl.CallbackClose();
			break;
		case ePopup.alarm:
			_alarmPane.Close();
			break;
		case ePopup.heroInfo:
			_heroInfoPane.Close();
			break;
			
		default:
			break;
		}
		
		if(prevPopup.Equals(selectedPopup)) {
			_activePopup = ePopup.none;
			return;
		}
		_activePopup = selectedPopup;
		switch(_activePopup) {
		case ePopup.menu:
			_UIMenuCtrl.Refresh();
			break;
		case ePopup.adventure:
			_UIAdventureCtrl.Refresh();
			break;
		case ePopup.alarm:
			RequestReward();
			break;
		case ePopup.heroInfo:
			ShowInfoPane(_selectedHero);
			break;
			
		default:
			break;
		}
		
	}
	public void CallbackBtnAdventure() {
		ShowPopup(ePopup.adventure);
	}
	public void CallbackBtnMenu() {
		ShowPopup(ePopup.menu);
	}
	
	public void CallbackRewardBox() {
		// The reward notification box is hidden before the alarm opens.
		_notiRewardBox.SetActive(false);
		ShowPopup(ePopup.alarm);
	}

	public void CallbackHeroInfo(GameCommon.eHero selectedHero) {
		// Stored before ShowPopup, which reads _selectedHero when it opens the info pane.
		_selectedHero = selectedHero;
		ShowPopup(ePopup.heroInfo);
	}
	void RequestReward() {
		_activePopup = ePopup.alarm;
		_alarmPane.Show(AlarmPane.alarmType.reward, AdManager.eRewardType.cash, AdManager.rewardCash);
	}
	void ShowInfoPane(GameCommon.eHero selectedHero) {
		_heroInfoPane.Show(selectedHero);
	}

	public void ShowFrameAd() {
		// Closes any other popup first, then records the alarm pane as active.
		ShowPopup(ePopup.none);
		_activePopup = ePopup.alarm;
		_alarmPane.Show(AlarmPane.alarmType.adHouse, AdManager.eRewardType.none, 0);
	}

	public void ShowQuit() {
		// Unlike ShowFrameAd, this leaves any open popup as it is and only overwrites
		// _activePopup.
		_activePopup = ePopup.alarm;
		_alarmPane.Show(AlarmPane.alarmType.quit, AdManager.eRewardType.none, 0);
	}

	public void CloseAlarmPane() {
		// Close hides the pane, which resets _activePopup.
		_alarmPane.Close();
	}
}
