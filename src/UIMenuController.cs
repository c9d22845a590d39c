/*
 * Builds and drives a popup menu with two lists of cells, four community actions and three
 * settings, cloned from template objects found in the scene. Awake finds the templates and grids,
 * hides the templates and allocates the cell arrays. Refresh activates the popup and waits one
 * fixed update; RefreshUI then destroys and rebuilds every cell, and Show slides the pane in. Each
 * cell's button is wired to CallbackSelect with a select index read from one of the _sel fields
 * and with the button's UILocalize, so a click runs the action, reads the new state from the
 * LocalUser singleton and relabels and recolors that one button. The cell arrays, grids and row
 * rect are static, so every instance shares them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;

public class UIMenuController : UIPopup
{
	/// <summary>
	/// Templates for a community cell and a setting cell, indexed by eCategory. Awake replaces
	/// whatever the inspector held with the two objects it finds by name.
	/// </summary>
	public GameObject[] m_prefabUIMenu;
	/// <summary>
	/// Parent grid for each eCategory that new cells are attached to.
	/// </summary>
	private static GameObject[] _gridMenu;
	/// <summary>
	/// One cloned cell per eCommunity value, rebuilt by RefreshUI and emptied by Clear.
	/// CallbackSelect reaches a button through its index here.
	/// </summary>
	private static GameObject[] _cellMenuCommunity;
	/// <summary>
	/// One cloned cell per eSetting value, kept the same way as the community cells.
	/// </summary>
	private static GameObject[] _cellMenuSetting;
	/// <summary>
	/// Rect of the community template. Its height sets the row step for both lists.
	/// </summary>
	private static RectTransform _rectUIMenu;

	/// <summary>
	/// Vertical gap added between consecutive cells.
	/// </summary>
	private const float _cellMarginY = 10.0f;

	/// <summary>
	/// Read through EventDelegate.Parameter.field by reflection, not by code. Each value equals the
	/// eSelect member of the same order, e.g. _sel4 is setting_sound, and arrives as
	/// CallbackSelect's selectedVal.
	/// </summary>
	public const int _sel0 = 0;
	public const int _sel1 = 1;
	public const int _sel2 = 2;
	public const int _sel3 = 3;
	public const int _sel4 = 4;
	public const int _sel5 = 5;
	public const int _sel6 = 6;

	/// <summary>
	/// eng and kor take the values 0 and 1 of the int LocalUser.Language, which is why it is cast
	/// straight to and from that int.
	/// </summary>
	private enum eBtnState
	{
		none = -1,
		eng,
		kor
	};

	/// <summary>
	/// off and on equal 0 and 1, so a bool becomes a state through ?1:0, as CallbackSelect does.
	/// </summary>
	private enum eBtnToggleState
	{
		none = -1,
		off,
		on
	};

	/// <summary>
	/// Picks the button color: toggle follows on or off, while serial and mono always get the same
	/// yellow sprite.
	/// </summary>
	private enum eBtnType
	{
		none = -1,
		toggle,
		serial,
		mono
	};

	/// <summary>
	/// cnt is the member count, not a category, and sizes the arrays; eCommunity and eSetting end
	/// the same way, giving 4 and 3 cells.
	/// </summary>
	private enum eCategory
	{
		community,
		setting,
		cnt
	};

	/// <summary>
	/// Row order of the community list; RefreshUI casts its loop index i to this.
	/// </summary>
	private enum eCommunity
	{
		share,
		achievement,
		leaderboard,
		linkGoogle,
		cnt
	};

	/// <summary>
	/// Keys for GetLabel (l prefix) and GetSprite (s prefix) in one enum. Each method handles only
	/// its own half and logs for the rest.
	/// </summary>
	private enum eResource
	{
		lTitle,
		lSubCommunity,
		lLinkGoogleDesc,
		lLinkGoogleBtn,
		sLinkGoogleIcon,
		lShareDesc,
		lShareBtn,
		sShareIcon,
		lAchievementDesc,
		lAchievementBtn,
		sAchievementIcon,
		lLeaderboardDesc,
		lLeaderboardBtn,
		sLeaderboardIcon,
		lSubSetting,
		lSoundDesc,
		lSoundBtn,
		sSoundIcon,
		lBgmDesc,
		lBgmBtn,
		sBgmIcon,
		lLanguageDesc,
		lLanguageBtn,
		sLanguageIcon
	};

	/// <summary>
	/// Order must match the _sel constants, since CallbackSelect casts the reflected int to this
	/// type.
	/// </summary>
	private enum eSelect
	{
		community_share,
		community_achievement,
		community_leaderboard,
		community_linkGoogle,
		setting_sound,
		setting_bgm,
		setting_language
	};

	private enum eSetting
	{
		sound,
		bgm,
		language,
		cnt
	};

	/// <summary>
	/// Passes -1, which is not off, so a toggle label resolves to its On or Kor key.
	/// </summary>
	private string GetLabel(eResource label)
	{
		int state = -1;
		return GetLabel(label,state);
	}

	private string GetLabel(eResource label, eBtnToggleState toggleState)
	{
		return GetLabel(label,(int)toggleState);
	}

	private string GetLabel(eResource label, eBtnState state)
	{
		return GetLabel(label,(int)state);
	}

	/// <summary>
	/// Maps a resource to a localization key, not to display text. The state picks a variant only
	/// for the four button labels: lSoundBtn with 0 (off) gives menuSoundBtnOff, any other value
	/// gives menuSoundBtnOn. Unmatched entries, including every sprite entry, log and return an
	/// empty key.
	/// </summary>
	private string GetLabel(eResource label, int state = -1)
	{
		string locKey = string.Empty;
		switch (label)
		{
			case eResource.lTitle: 
				locKey = "menuTitle"; 
				break;
			case eResource.lSubCommunity: 
				locKey = "menuSubCommunity"; 
				break;
			case eResource.lLinkGoogleDesc: 
				locKey = "menuLinkGoogleDesc"; 
				break;
			case eResource.lLinkGoogleBtn: 
				if(state.Equals((int)eBtnToggleState.off)) 	locKey = "menuLinkGoogleBtnOff"; 
				else 										locKey = "menuLinkGoogleBtnOn"; 
				break;
			case eResource.lShareDesc: 
				locKey = "menuShareDesc"; 
				break;
			case eResource.lShareBtn: 
				locKey = "menuShareBtn"; 
				break;
			case eResource.lAchievementDesc: 
				locKey = "menuAchievementDesc"; 
				break;
			case eResource.lAchievementBtn: 
				locKey = "menuAchievementBtn"; 
				break;
			case eResource.lLeaderboardDesc: 
				locKey = "menuLeaderboardDesc"; 
				break;
			case eResource.lLeaderboardBtn: 
				locKey = "menuLeaderboardBtn"; 
				break;
			case eResource.lSubSetting: 
				locKey = "menuSubSetting"; 
				break;
			case eResource.lSoundDesc: 
				locKey = "menuSoundDesc"; 
				break;
			case eResource.lSoundBtn: 
				if(state.Equals((int)eBtnToggleState.off)) 	locKey = "menuSoundBtnOff"; 
				else 										locKey = "menuSoundBtnOn";	
				break;
			case eResource.lBgmDesc: 
				locKey = "menuBgmDesc"; 
				break;
			case eResource.lBgmBtn: 
				if(state.Equals((int)eBtnToggleState.off)) 	locKey = "menuBgmBtnOff"; 
				else 										locKey = "menuBgmBtnOn";	
				break;
			case eResource.lLanguageDesc: 
				locKey = "menuLanguageDesc"; 
				break;
			case eResource.lLanguageBtn: 
				// The check is against off's int 0, which equals eBtnState.eng, so Language 0
				// gives the Eng key and 1 gives Kor.
				if(state.Equals((int)eBtnToggleState.off)) 	locKey = "menuLanguageBtnEng"; 
				else 										locKey = "menuLanguageBtnKor"; 
				break;
			default:
				Debug.Log("Not matched label with the given eLabel value.");
				break;
		}

		return locKey;
	}

	/// <summary>
	/// Only the four icon entries map to a sprite name; any other value logs and returns empty.
	/// </summary>
	private string GetSprite(eResource eSprite)
	{
		string spr = string.Empty;
		switch (eSprite)
		{
			case eResource.sLinkGoogleIcon: 
				spr = "icon_google"; 
				break;
			case eResource.sSoundIcon: 
				spr = "icon_sound"; 
				break;
			case eResource.sBgmIcon: 
				spr = "icon_bgm"; 
				break;
			case eResource.sLanguageIcon: 
				spr = "icon_language"; 
				break;
			default:
				Debug.Log("Not matched sprite with the given eSprite value.");
				break;
		}

		return spr;
	}

	/// <summary>
	/// Toggle buttons are sky blue when selected and purple otherwise, and serial and mono share
	/// yellow. RefreshSelect appends _over to the result for the hover and pressed states.
	/// </summary>
	private string GetBtnSprite(eBtnType btnType, bool isSelected = false)
	{
		string spr = string.Empty;
		switch(btnType)
		{
			case eBtnType.toggle:
				if(isSelected) 	spr = "btn_skyblue";
				else			spr = "btn_purple";
				break;
			case eBtnType.serial:
			case eBtnType.mono:
				spr = "btn_yellow";
				break;
			default:
			Debug.Log("Not matched sprite with the given eBtnType value.");
			break;
		}
		
		return spr;
	}

	/// <summary>
	/// base.Awake must run first, because it records the pane rect and x offset that Show and Hide
	/// use. The templates are hidden so only clones appear. InitUI then allocates the cell arrays
	/// that Clear and RefreshUI index.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_prefabUIMenu = new GameObject[(int)eCategory.cnt];
		_gridMenu = new GameObject[(int)eCategory.cnt];
		m_prefabUIMenu[(int)eCategory.community] = GameObject.Find("UIMenuItem_Community");
		m_prefabUIMenu[(int)eCategory.setting] = GameObject.Find("UIMenuItem_Setting");
		_gridMenu[(int)eCategory.community] = GameObject.Find("GridCommunity");
		_gridMenu[(int)eCategory.setting] = GameObject.Find("GridSetting");
		// The row height for both lists is measured from this template.
		_rectUIMenu = m_prefabUIMenu[(int)eCategory.community].GetComponent<RectTransform>();
		m_prefabUIMenu[(int)eCategory.community].SetActive(false);
		m_prefabUIMenu[(int)eCategory.setting].SetActive(false);

		InitUI();
	}

	/// <summary>
	/// Sets the title and subtitle texts and sizes the cell arrays from the enum counts, 4 and 3.
	/// </summary>
	private void InitUI()
	{
		Transform txtTitle 		= gameObject.transform.Find("Title");
		txtTitle.					GetComponent<UILabel>().text = GetLabel(eResource.lTitle);
		Transform subCommunity 	= gameObject.transform.Find("SubtitleCommunity");
		Transform subSetting 	= gameObject.transform.Find("SubtitleSetting");
		subCommunity	.Find("Label").	GetComponent<UILabel>().text = GetLabel(eResource.lSubCommunity);
		subSetting		.Find("Label").	GetComponent<UILabel>().text = GetLabel(eResource.lSubSetting);

		_cellMenuCommunity = new GameObject[(int)eCommunity.cnt];
		_cellMenuSetting = new GameObject[(int)eSetting.cnt];
	}

	/// <summary>
	/// Activation comes first, because Unity cannot start a coroutine on an inactive object.
	/// </summary>
	public void Refresh()
	{
		gameObject.SetActive(true);
		StartCoroutine(SafeRefresh());
	}
	
	/// <summary>
	/// Waits one fixed update after activation, then rebuilds the cells before Show, so the pane
	/// appears with its new cells.
	/// </summary>
	private IEnumerator SafeRefresh()
	{
		WaitForFixedUpdate waitPeriod = new WaitForFixedUpdate();
		yield return waitPeriod;		
		
		RefreshUI();
		Show();
	}

	/// <summary>
	/// Clearing first keeps repeated calls, such as the one from ResponseGoogleLogin, from stacking
	/// duplicate cells. The HUD menu button keeps its over sprite while the menu is open.
	/// </summary>
	private void RefreshUI()
	{
		Clear();

		HudController._btnMenu.normalSprite = "btn_purple_over";
		
		int eCtg = (int)eCategory.community;
		for(int i=0; i<_cellMenuCommunity.GetLength(0); ++i)
		{
			eBtnToggleState eToggle = eBtnToggleState.none;
			eBtnType eCvtType = eBtnType.none;

			// 1. Create cell object.
			_cellMenuCommunity[i] = Instantiate(m_prefabUIMenu[eCtg],m_prefabUIMenu[eCtg].transform.localPosition,Quaternion.identity);
			_cellMenuCommunity[i].transform.SetParent(_gridMenu[eCtg].transform,false);

			// 2. Set the cell's position.
			Vector3 cellPos = m_prefabUIMenu[eCtg].transform.localPosition;
			// Rows step down by the template height plus the margin; with a height of 80, cell 2
			// sits 2*(80+10)=180 below the template.
			cellPos.y -= i * (_rectUIMenu.rect.height + _cellMarginY);
			_cellMenuCommunity[i].transform.localPosition = cellPos;

			// 3. Set the cell's contents.
			_cellMenuCommunity[i].SetActive(true);

			// obj plus field makes the delegate read _selN from this component when the click
			// fires, giving CallbackSelect its first argument.
			EventDelegate.Parameter param_indicater = new EventDelegate.Parameter();
			param_indicater.obj = GetComponent<UIMenuController>();

			// Filled below with the button's UILocalize, which becomes CallbackSelect's second
			// argument.
			EventDelegate.Parameter param_localize = new EventDelegate.Parameter();

			string descLocKey = string.Empty;
			string buttonLocKey = string.Empty;
			switch((eCommunity)i)
			{
				case eCommunity.share:
				{
					eCvtType = eBtnType.mono;
					param_indicater.field = "_sel0";
					descLocKey = GetLabel(eResource.lShareDesc);
					buttonLocKey = GetLabel(eResource.lShareBtn);
					break;
				}
				case eCommunity.achievement:
				{
					eCvtType = eBtnType.mono;
					param_indicater.field = "_sel1";
					descLocKey = GetLabel(eResource.lAchievementDesc);
					// Without a Google login the button shows the link-off label. The click still
					// goes to CallbackAchievement, which opens the view only when the login
					// manager reports a login.
					if(Singleton<LocalUser>.Instance.GoogleLogin)	buttonLocKey = GetLabel(eResource.lAchievementBtn);
					else											buttonLocKey = GetLabel(eResource.lLinkGoogleBtn,eBtnToggleState.off);
					break;
				}
				case eCommunity.leaderboard:
				{
					eCvtType = eBtnType.mono;
					param_indicater.field = "_sel2";
					descLocKey = GetLabel(eResource.lLeaderboardDesc);
					if(Singleton<LocalUser>.Instance.GoogleLogin)	buttonLocKey = GetLabel(eResource.lLeaderboardBtn);
					else											buttonLocKey = GetLabel(eResource.lLinkGoogleBtn,eBtnToggleState.off);
					break;
				}
				case eCommunity.linkGoogle:
				{
					eCvtType = eBtnType.toggle;
					param_indicater.field = "_sel3";
					// The initial link state comes from the platform's authenticated flag at build
					// time.
					if(Social.localUser.authenticated)	eToggle = eBtnToggleState.on;
					else 								eToggle = eBtnToggleState.off;
					descLocKey = GetLabel(eResource.lLinkGoogleDesc);
					buttonLocKey = GetLabel(eResource.lLinkGoogleBtn,eToggle);
					break;
				}
			}

			var txtComDesc = 	_cellMenuCommunity[i].transform.Find("Icon").Find("Bg");
			UILocalize comDesc =txtComDesc.GetComponentInChildren<UILocalize>();
			// Only the key is set here, whereas CallbackSelect also writes value.
			comDesc.key = descLocKey;
			
			var txtComButton = 	_cellMenuCommunity[i].transform.Find("Select");
			UILocalize comButton = txtComButton.GetComponentInChildren<UILocalize>();
			comButton.key = buttonLocKey;
			param_localize.obj = comButton;

			var btnCommunity = _cellMenuCommunity[i].transform.Find("Select").GetComponentInChildren<UIButton>();
			
			// Colors the button from its type and toggle state before the click is wired.
			RefreshSelect(btnCommunity,eCvtType,eToggle);		
			// The delegate finds CallbackSelect by name, and its two parameter slots are filled by
			// position. Each rebuild creates fresh cells, so handlers don't pile up on one button.
			EventDelegate onClick = new EventDelegate(gameObject.GetComponent<UIMenuController>(), "CallbackSelect");
			onClick.parameters[0] = param_indicater;
			onClick.parameters[1] = param_localize;
			EventDelegate.Add(btnCommunity.onClick, onClick);
		}

		// Builds the setting list the same way as the community list, reusing the community row
		// step.
		eCtg = (int)eCategory.setting;
		for(int i=0; i<_cellMenuSetting.GetLength(0); ++i)
		{
			eBtnToggleState eToggle = eBtnToggleState.none;
			eBtnState eSel = eBtnState.none;
			eBtnType eCvtType = eBtnType.none;

			// 1. Create cell object.
			_cellMenuSetting[i] = Instantiate(m_prefabUIMenu[eCtg],m_prefabUIMenu[eCtg].transform.localPosition,Quaternion.identity);
			_cellMenuSetting[i].transform.SetParent(_gridMenu[eCtg].transform,false);

			// 2. Set the cell's position.
			Vector3 cellPos = m_prefabUIMenu[eCtg].transform.localPosition;
			cellPos.y -= i * (_rectUIMenu.rect.height + _cellMarginY);
			_cellMenuSetting[i].transform.localPosition = cellPos;

			// 3. Set the cell's contents.
			_cellMenuSetting[i].SetActive(true);

			EventDelegate.Parameter param_indicater = new EventDelegate.Parameter();
			param_indicater.obj = GetComponent<UIMenuController>();

			EventDelegate.Parameter param_localize = new EventDelegate.Parameter();

			string descLocKey = string.Empty;
			string buttonLocKey = string.Empty;
			switch((eSetting)i)
			{
				case eSetting.sound:
				{
					eCvtType = eBtnType.toggle;
					param_indicater.field = "_sel4";
					if(Singleton<LocalUser>.Instance.Sound)		eToggle = eBtnToggleState.on;
					else 										eToggle = eBtnToggleState.off;
					descLocKey = GetLabel(eResource.lSoundDesc);
					buttonLocKey = GetLabel(eResource.lSoundBtn,eToggle);
					break;
				}
				case eSetting.bgm:
				{
					eCvtType = eBtnType.toggle;
					param_indicater.field = "_sel5";
					if(Singleton<LocalUser>.Instance.Bgm)		eToggle = eBtnToggleState.on;
					else 										eToggle = eBtnToggleState.off;
					descLocKey = GetLabel(eResource.lBgmDesc);
					buttonLocKey = GetLabel(eResource.lBgmBtn,eToggle);
					break;
				}
				case eSetting.language:
				{
					eCvtType = eBtnType.serial;
					param_indicater.field = "_sel6";
					// The stored int is cast straight to eBtnState, so 0 is eng and 1 is kor.
					eSel = (eBtnState)Singleton<LocalUser>.Instance.Language;
					descLocKey = GetLabel(eResource.lLanguageDesc);
					buttonLocKey = GetLabel(eResource.lLanguageBtn,eSel);
					break;
				}
			}

			Transform txtSetDesc	=  _cellMenuSetting[i].transform.Find("Icon").Find("Bg");
			UILocalize setDesc =   	txtSetDesc.GetComponentInChildren<UILocalize>();
			setDesc.key = descLocKey;

			Transform txtSetButton = _cellMenuSetting[i].transform.Find("Select");
			UILocalize setButton = txtSetButton.GetComponentInChildren<UILocalize>();
			setButton.key = buttonLocKey;
			
			param_localize.obj = setButton;

			var btnSetting = _cellMenuSetting[i].transform.Find("Select").GetComponentInChildren<UIButton>();
			
			// Language is the serial (yellow) type, as its click keeps it.
			RefreshSelect(btnSetting,eCvtType,eToggle);		
			EventDelegate onClick = new EventDelegate(gameObject.GetComponent<UIMenuController>(), "CallbackSelect");
			onClick.parameters[0] = param_indicater;
			onClick.parameters[1] = param_localize;
			EventDelegate.Add(btnSetting.onClick, onClick);
		}
	}

	/// <summary>
	/// Destroys every cell and nulls its slot, while the arrays keep their length for RefreshUI to
	/// refill. Relies on InitUI having allocated them.
	/// </summary>
	public void Clear()
	{
		for(int i= 0; i < _cellMenuCommunity.GetLength(0); ++i)
		{
			Destroy(_cellMenuCommunity[i]);
			_cellMenuCommunity[i] = null;
		}

		for(int i= 0; i < _cellMenuSetting.GetLength(0); ++i)
		{
			Destroy(_cellMenuSetting[i]);
			_cellMenuSetting[i] = null;
		}
	}
	
	/// <summary>
	/// Undoes the opening: removes the cells, slides the pane out, deactivates it, restores the HUD
	/// menu button sprite and clears the HUD's selected hero.
	/// </summary>
	public void CallbackClose()
	{
		Clear();
		Hide();
		gameObject.SetActive(false);
		HudController._btnMenu.normalSprite = "btn_purple";
		HudController._selectedHero = GameCommon.eHero.none;
	}

	/// <summary>
	/// Runs the action for the clicked row first and only then reads the resulting state from
	/// LocalUser, so the label and color show the new state. For example, clicking sound while it
	/// is on calls ToggleSound, Sound becomes false, the cast gives off, the key becomes
	/// menuSoundBtnOff and the button turns purple. Unknown indices return before anything changes.
	/// </summary>
	public void CallbackSelect(int selectedVal, UILocalize objLocalize)
	{
		eBtnToggleState eToggle = eBtnToggleState.none;
		eBtnState eSel = eBtnState.none;
		eBtnType eCvtType = eBtnType.none;
		GameObject obj;
		string locKey = string.Empty;
		
		switch((eSelect)selectedVal)
		{
			case eSelect.community_linkGoogle: 
				eCvtType = eBtnType.toggle;
				ToggleGoogleLogin();	
				// GoogleLogin is written by ResponseGoogleLogin, which also rebuilds the whole
				// menu.
				eToggle = (eBtnToggleState)(Singleton<LocalUser>.Instance.GoogleLogin ? 1 : 0);
				locKey = GetLabel(eResource.lLinkGoogleBtn,eToggle);
				obj = _cellMenuCommunity[(int)eCommunity.linkGoogle];
				break;
			case eSelect.community_share: 
				eCvtType = eBtnType.mono;
				CallbackShare();	
				locKey = GetLabel(eResource.lShareBtn);
				obj = _cellMenuCommunity[(int)eCommunity.share];
				break;
			case eSelect.community_achievement: 
				eCvtType = eBtnType.mono;
				CallbackAchievement();	

				if(Singleton<LocalUser>.Instance.GoogleLogin)	locKey = GetLabel(eResource.lAchievementBtn);
				else											locKey = GetLabel(eResource.lLinkGoogleBtn,eBtnToggleState.off);

				obj = _cellMenuCommunity[(int)eCommunity.achievement];
				break;
			case eSelect.community_leaderboard: 
				eCvtType = eBtnType.mono;
				CallbackLeaderboard();	

				if(Singleton<LocalUser>.Instance.GoogleLogin)	locKey = GetLabel(eResource.lLeaderboardBtn);
				else											locKey = GetLabel(eResource.lLinkGoogleBtn,eBtnToggleState.off);

				obj = _cellMenuCommunity[(int)eCommunity.leaderboard];
				break;
			case eSelect.setting_sound: 
				eCvtType = eBtnType.toggle;
				ToggleSound();	
				eToggle = (eBtnToggleState)(Singleton<LocalUser>.Instance.Sound ? 1 : 0);
				locKey = GetLabel(eResource.lSoundBtn,eToggle);
				obj = _cellMenuSetting[(int)eSetting.sound];
				break;
			case eSelect.setting_bgm: 
				eCvtType = eBtnType.toggle;
				ToggleBgm();	
				eToggle = (eBtnToggleState)(Singleton<LocalUser>.Instance.Bgm ? 1 : 0);
				locKey = GetLabel(eResource.lBgmBtn,eToggle);
				obj = _cellMenuSetting[(int)eSetting.bgm];
				break;
			case eSelect.setting_language: 
				eCvtType = eBtnType.serial;
				ChangeLanguage();	
				eSel = (eBtnState)Singleton<LocalUser>.Instance.Language;
				locKey = GetLabel(eResource.lLanguageBtn,eSel);
				obj = _cellMenuSetting[(int)eSetting.language];
				break;
			default: 
				return;
		}
		
		// Writing value as well as key updates the visible label text now, from the localization
		// table.
		objLocalize.key = locKey;
		objLocalize.value = Localization.Get(objLocalize.key);
		
		// obj was chosen by row, so the recolor targets the same cell that was clicked.
		UIButton btnSel = obj.transform.Find("Select").GetComponentInChildren<UIButton>();
		RefreshSelect(btnSel,eCvtType,eToggle);		
	}
	
	/// <summary>
	/// The normal sprite gets the base name, and hover and pressed get base plus _over; a toggle
	/// that is on gets btn_skyblue and btn_skyblue_over. A toggle with state none matches neither
	/// branch and keeps an empty base name.
	/// </summary>
	private void RefreshSelect(UIButton btnSelect, eBtnType type, eBtnToggleState toggleState)

	{
		string spr = string.Empty;
		if(type == eBtnType.toggle)
		{
			if(toggleState.Equals(eBtnToggleState.on)) 		spr = GetBtnSprite(type,true);
			else if(toggleState.Equals(eBtnToggleState.off)) 	spr = GetBtnSprite(type,false);
		}
		else
		{
			spr = GetBtnSprite(type);
		}
		string spr_over = spr + "_over";
		
		btnSelect.normalSprite  	= spr; 
		btnSelect.hoverSprite		= spr_over;
		btnSelect.pressedSprite	= spr_over;
	}

	/// <summary>
	/// Logs out when the login manager reports a login; otherwise it initializes the manager and
	/// starts a login. LocalUser.GoogleLogin is not changed here.
	/// </summary>
	private void ToggleGoogleLogin()
	{
		if(LocalUser.gGPGSMgr.bLogin)		LocalUser.gGPGSMgr.LogoutGPGSFromMenu();
		else
		{
			LocalUser.gGPGSMgr.InitializeGPGS();
			LocalUser.gGPGSMgr.LoginGPGSFromMenu();
		}
	}

	/// <summary>
	/// Copies the manager's login flag into LocalUser and rebuilds every cell, which updates the
	/// achievement, leaderboard and link labels together.
	/// </summary>
	public void ResponseGoogleLogin()
	{
		Singleton<LocalUser>.Instance.GoogleLogin = LocalUser.gGPGSMgr.bLogin;
		
		RefreshUI();
		
	}
	
	/// <summary>
	/// Flips the saved flag, mirrors it into SoundManager's effect switch and persists it.
	/// </summary>
	private void ToggleSound()
	{
		Singleton<LocalUser>.Instance.Sound = !Singleton<LocalUser>.Instance.Sound;
		SoundManager._isSfx = Singleton<LocalUser>.Instance.Sound;
		Singleton<LocalUser>.Instance.SaveSetting();
	}
	
	/// <summary>
	/// Same as ToggleSound but for music, with a PlayBgm call after the flag is updated.
	/// </summary>
	private void ToggleBgm()
	{
		Singleton<LocalUser>.Instance.Bgm = !Singleton<LocalUser>.Instance.Bgm;
		SoundManager._isBgm = Singleton<LocalUser>.Instance.Bgm;
		LocalUser.gSoundMgr.PlayBgm(SoundManager.eBgm.play);	
		Singleton<LocalUser>.Instance.SaveSetting();
	}
	
	/// <summary>
	/// Swaps eng and kor. Any other stored value is left as it is, but it is still saved and
	/// SetLanguage still runs.
	/// </summary>
	public static void ChangeLanguage()
	{
		switch(Singleton<LocalUser>.Instance.Language)
		{
			case (int)eBtnState.eng: 	Singleton<LocalUser>.Instance.Language = (int)eBtnState.kor;	break;
			case (int)eBtnState.kor:  	Singleton<LocalUser>.Instance.Language = (int)eBtnState.eng;	break;
		}
		Singleton<LocalUser>.Instance.SaveSetting();
		Singleton<LocalUser>.Instance.SetLanguage();   
	}
	
	/// <summary>
	/// Shares a localized title and URL, counts the share and reports it. The first share sends a
	/// first-time event and a retention event, shares 2 to 9 send ShareN, the tenth sends
	/// Share10over, and from the eleventh on no event is sent.
	/// </summary>
	private void CallbackShare()
	{
		string shareTitle 	= Localization.Get("shareTitle");
		string shareUrl 	= Localization.Get("shareURL");

		GeneralShare share = new GeneralShare();
		share.shareText(shareTitle,shareUrl);
		
		//Analysis
		++Singleton<LocalUser>.Instance.CntShare;
		Singleton<LocalUser>.Instance.SaveAnalysis();
		
		string fte = string.Empty;
		string retention = string.Empty;
		switch(Singleton<LocalUser>.Instance.CntShare)
		{
		case 1:		
			fte = "Share1";	
			retention = "Share1";
			break;
		case 2:		retention = "Share2";	break;
		case 3:		retention = "Share3";	break;
		case 4:		retention = "Share4";	break;
		case 5:		retention = "Share5";	break;
		case 6:		retention = "Share6";	break;
		case 7:		retention = "Share7";	break;
		case 8:		retention = "Share8";	break;
		case 9:		retention = "Share9";	break;
		case 10:		retention = "Share10over";	break;	
		}
		if(fte!=string.Empty)
		{IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(fte);
		}
		if(retention!=string.Empty)
		{IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(retention);
		}
	}

	/// <summary>
	/// Opens the achievements view only while the login manager reports a login, then counts the
	/// view. The retention event goes out only when the count equals 1, on the first view.
	/// </summary>
	private void CallbackAchievement()
	{
		if(LocalUser.gGPGSMgr.bLogin)
		{
			Social.ShowAchievementsUI();

			//Analysis
			++Singleton<LocalUser>.Instance.CntShowAchievement;
			Singleton<LocalUser>.Instance.SaveAnalysis();
		
			string retention = string.Empty;
			if(Singleton<LocalUser>.Instance.CntShowAchievement.Equals(1))	retention = "Achievement";
			if(retention!=string.Empty)
			{IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(retention);
			}
		}
		else
		{
			//Do nothing
		}
	}

	/// <summary>
	/// Works like CallbackAchievement for the leaderboard, reporting Ranking on the first view.
	/// </summary>
	private void CallbackLeaderboard()
	{
		if(LocalUser.gGPGSMgr.bLogin)
		{	
			Social.ShowLeaderboardUI();

			//Analysis
			++Singleton<LocalUser>.Instance.CntShowLeaderboard;
			Singleton<LocalUser>.Instance.SaveAnalysis();

			string retention = string.Empty;
			if(Singleton<LocalUser>.Instance.CntShowLeaderboard.Equals(1))	retention = "Ranking";
			if(retention!=string.Empty)
			{IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(retention);
			}
		}
		else
		{
			//Do nothing		
		}
	}
}
