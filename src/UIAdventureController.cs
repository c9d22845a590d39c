/*
 * Runs the adventure popup, which lists wave milestones and performs a game reset. Awake hides the
 * UIClear template and caches the reward labels and the Reset button. Refresh activates the popup;
 * after one fixed update it shows it and clones the template 30 times into GridClear. Each clone
 * marks a multiple of WAVE_PER_GATE with its cash reward, medal buff and reached state.
 * CallbackClose destroys those clones, so each Refresh builds a fresh set. CallbackReset starts
 * the reset animation, holds the wave and closes the popup. About 2.5 seconds later, RequestReset
 * banks the rewards, updates the best wave, zeroes progress, hero ranks and levels, and reports
 * analytics by reset count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using IgaworksUnityAOS;

public class UIAdventureController : UIPopup {

	const int offsetX = 1000;
	const int offsetY = 0;
	
	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();
		
		m_prefabUIClear = GameObject.Find("UIClear");
		_gridClear = GameObject.Find("GridClear");
		m_prefabUIClear.SetActive(false);
		
		InitUI();
	}
	
	// New UI
	public GameObject m_prefabUIClear;
	/// <summary>
	/// Static, so the grid and the cell array are shared by all instances of this popup.
	/// </summary>
	private static GameObject _gridClear;
	private static GameObject[] _cellClear;
	
	private static RectTransform UIClearRect;
	private UIButton _btnReset;
	private UILabel _rewardMedal;
	private UILabel _rewardCash;

	private const float _cellMarginY = 1f;
	/// <summary>
	/// Number of milestone cells built. Together they cover waves from WAVE_PER_GATE up to 30 times
	/// WAVE_PER_GATE.
	/// </summary>
	private const int _cellCnt = 30;
	
	public void Refresh()
	{
		// Start coroutine for shorting time on Inspector
		gameObject.SetActive(true);
		StartCoroutine(SafeRefresh());
	}
	
	private IEnumerator SafeRefresh()
	{
		WaitForFixedUpdate waitPeriod = new WaitForFixedUpdate();
		
		// Showing and filling wait for the next fixed update after activation.
		yield return waitPeriod;
	
		Show();
		
		RefreshUI();
	}
	
	private void InitUI()
	{
		string strObj = "RewardMedal";
		_rewardMedal = GameObject.Find(strObj).GetComponentInChildren<UILabel>();
		
		strObj = "RewardCash";
		_rewardCash = GameObject.Find(strObj).GetComponentInChildren<UILabel>();
		
		strObj = "Reset";
		_btnReset = GameObject.Find(strObj).GetComponent<UIButton>();
		
		_cellClear = new GameObject[_cellCnt];
	}
	
	private void RefreshUI()
	{
		// Reset is enabled when any medal reward is pending, or when at least one full gate of
		// waves has been reached.
		_btnReset.isEnabled = (PlayManager._rewardMedal>0)?true:false;
		if(PlayManager._wave>=GameCommon.WAVE_PER_GATE){
			_btnReset.isEnabled = true;
		}
		
		_rewardMedal.text = GameCommon.Make3DigitNumber(PlayManager._rewardMedal);
		_rewardCash.text = string.Format( "{0:d}", PlayManager._rewardCash);
		
		HudController._btnAdventure.normalSprite = "btn_purple_over";
		
		// Set cell contents
		UIClearRect = m_prefabUIClear.GetComponent<RectTransform>();
		for(int i=0; i<_cellCnt; i++){
			_cellClear[i] = Instantiate(m_prefabUIClear, m_prefabUIClear.transform.localPosition, Quaternion.identity);
			// Reparenting with worldPositionStays false keeps the local position set below
			// relative to GridClear.
			_cellClear[i].transform.SetParent(_gridClear.transform, false);
			Vector3 newPosition = m_prefabUIClear.transform.localPosition;
			// Each cell sits one cell height plus a 1-unit margin below the one before it. For
			// example, with a height of 40, cell 2 sits 82 units below the template.
			newPosition.y -= (i*(UIClearRect.rect.height+_cellMarginY));
			_cellClear[i].transform.localPosition = newPosition;
			
			_cellClear[i].SetActive(true);
			
			// Cell i stands for wave (i+1)*WAVE_PER_GATE. For example, if that constant were 10,
			// cell 0 would be wave 10 and cell 29 wave 300.
			int waveNum = (i+1)*GameCommon.WAVE_PER_GATE;
			bool isEndStage = (PlayManager._wave>=waveNum)?true:false;
			bool isBase = (i%2).Equals(0)?true:false;
			
			UISprite baseSprite = _cellClear[i].GetComponent<UISprite>();
			string strSprite = isBase?"prefab_tile_grey":"prefab_tile_black";
			baseSprite.spriteName = strSprite;
	
			TweenAlpha tweenAlpha = _cellClear[i].transform.GetComponent<TweenAlpha>();
			// Because from and to are equal, reached milestones stay fully opaque and the others
			// stay at 0.3 alpha.
			if(isEndStage){
				tweenAlpha.from = 1f;
				tweenAlpha.to = 1f;
				tweenAlpha.ResetToBeginning();
			}else {
				tweenAlpha.from = 0.3f;
				tweenAlpha.to = 0.3f;
				tweenAlpha.PlayForward();
			}
			
			string strWave = "Wave";
			GameObject goWave = _cellClear[i].transform.Find(strWave).gameObject;
			UILabel lbWave = goWave.GetComponentInChildren<UILabel>();
			lbWave.text = string.Format( "{0:d}", waveNum);
			// baseSprite now refers to the Wave child, which receives the wave_not or wave_cur
			// sprite below.
			baseSprite = goWave.GetComponent<UISprite>();
			
			strWave = "Check";
			GameObject goCheck = _cellClear[i].transform.Find(strWave).gameObject;
			int checkWave = (i+1)*GameCommon.WAVE_PER_GATE;
			// Check shows if either the best wave reached (one past MaxWave, the best cleared) or
			// the current wave has reached the milestone.
			if(checkWave>Singleton<LocalUser>.Instance.MaxWave + 1 && checkWave>PlayManager._wave){
				goCheck.SetActive(false);
				strSprite = "wave_not";
			} else {
				goCheck.SetActive(true);
				strSprite = "wave_cur";
			}
			baseSprite.spriteName = strSprite;
		
			strWave = "Cash";
			GameObject goCash = _cellClear[i].transform.Find(strWave).gameObject;
			UILabel lbCash = goCash.GetComponent<UILabel>();
			lbCash.text = "+"+string.Format("{0:d}", GameCommon.ADVENTURE_REWARD_CASH);
				
			strWave = "MedalBuff";
			GameObject goBuff = _cellClear[i].transform.Find(strWave).gameObject;
			UILabel lbBuff = goBuff.GetComponent<UILabel>();
			float medalBuffRate = GameCommon.CalcMedalBuff(waveNum);
			lbBuff.text = string.Format("{0:F1}", medalBuffRate) + "X";
		}
	}
	
	public void CallbackClose()
	{
		for(int i=0; i<_cellCnt; i++){
			Destroy(_cellClear[i]);
		}
		
		Hide();
		gameObject.SetActive(false);
		HudController._btnAdventure.normalSprite = "btn_purple";
		HudController._selectedHero = GameCommon.eHero.none;
	}
	
	public void CallbackReset()
	{
		HudController._resetScene.GetComponent<ResetScene>().Run();
		LocalUser.gPlayMgr.HoldWave();
		CallbackClose();
		// Invoke calls RequestReset by name after 2.5 seconds, while the ResetScene bar started
		// above is still filling.
		Invoke("RequestReset", 2.5f);
	}
	
	// Reset Game
	public void RequestReset()
	{
		// The wave before the current one counts as the best cleared. For example, at wave 42 with
		// MaxWave 40, MaxWave becomes 41.
		if(PlayManager._wave - 1 > Singleton<LocalUser>.Instance.MaxWave){
			Singleton<LocalUser>.Instance.MaxWave = PlayManager._wave - 1;
		}
		
		// New reset
		Singleton<LocalUser>.Instance.Cash += PlayManager._rewardCash;
		Singleton<LocalUser>.Instance.Medal += PlayManager._rewardMedal;
		Singleton<LocalUser>.Instance.Gold = 0;
		
		// The buff is computed from the reached wave, so it must come before _wave is zeroed
		// below.
		PlayManager._medalBuff = GameCommon.CalcMedalBuff(PlayManager._wave);
		
		PlayManager._lastCashRewardWave = 0;
		PlayManager._lastMedalRewardWave = 0;
		PlayManager._rewardCash = 0;
		PlayManager._rewardMedal = 0;
		
		PlayManager._wave = 0;
		
		// New reset
		int heroCnt = Singleton<LocalUser>.Instance.Heroes.Count;
		// Visits each hero enum value from aforce whose integer is below the number of owned
		// heroes. Each one gets rank d and level 1, and its rank timer is cleared.
		for(GameCommon.eHero hero=GameCommon.eHero.aforce; (int)hero<heroCnt; ++hero){
			GameStruct.HeroData unHero = LocalUser.GetHero(hero);
			unHero.Rank = GameCommon.eHeroRank.d;
			unHero.Level = 1;
			
			LocalUser.SetHero(hero, unHero);
			LocalUser.gHeroCtrl._rankTimer[(int)hero] = 0f;
			LocalUser.gPlayMgr.OnChangedHero(hero, false);
		}
		LocalUser.gControlMgr.OnChangedHero();
		LocalUser.gControlMgr.OnChangedBuff();
		LocalUser.gPlayMgr.ResetWave();

		// Analysis
		Singleton<LocalUser>.Instance.CntReset++;
		Singleton<LocalUser>.Instance.SaveAnalysis();
		
		string strAd = string.Empty;
		string strRe = string.Empty;
		string strGp = string.Empty;
		// Resets 1 to 10 each send a retention tag, the tenth as Reset10over. The first reset also
		// sends a first-time event and the achievement. From the eleventh reset on, nothing is
		// sent.
		switch(Singleton<LocalUser>.Instance.CntReset){
		case 1:
			strGp = "ACHIEVEMENT_ID_PLACEHOLDER";
			strAd = "Reset1";
			strRe = "Reset1";
			break;
		case 2:
			strRe = "Reset2"; break;
		case 3:
			strRe = "Reset3"; break;
		case 4: 
			strRe = "Reset4"; break;
		case 5:
			strRe = "Reset5"; break;
		case 6:		
			strRe = "Reset6"; break;
		case 7:		
			strRe = "Reset7"; break;
		case 8:		
			strRe = "Reset8"; break;
		case 9:		
			strRe = "Reset9"; break;
		case 10:
			strRe = "Reset10over"; break;
		default: break;
		}
		
		// Ad analysis
		if(strAd!=string.Empty){
			IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(strAd);
		}
		
		// Re analysis
		if(strRe!=string.Empty){
			IgaworksUnityPluginAOS.Adbrix.retention(strRe);
		}
		
		// Google Achievement
		if(strGp!=string.Empty){
			// Reports the achievement as fully complete; the callback ignores whether the report
			// succeeded.
			Social.ReportProgress(strGp, 100.0f, (bool isSuccess) => {
			});
		}
		
	}
	
}
