/*
 * Shows a popup for one hero: portrait and rank icons, per-rank bonus damage and attack speed,
 * current honor, the damage bonus from honor, and the honor upgrade button with its medal cost.
 * Awake looks up child labels by fixed path once. Show stores the selected hero, then calls
 * Refresh, which reads that hero from LocalUser. OnChangedHonor redraws only the honor parts.
 */
using UnityEngine;
using System;

public class HeroInfoPane : UIPopup
{
	UILabel _honorVal;
	UILabel _honorEffectVal;
	UILabel _damageBonus;
	UILabel _costUpgradeHonor;
	UIButton _btnUpgradeHonor;
	UISprite _illust;
	Transform _trFxHonorUpgrade;
	
	GameCommon.eHero _selectedHero = GameCommon.eHero.none;
	
	protected override void Awake() {
		base.Awake();
		
		string path = "Illust";
		GameObject obj = transform.Find(path).gameObject;
		_illust = obj.GetComponent<UISprite>();

		path = "FxIconRankUpgrade";
		// Looked up under the Illust object, not under the pane itself.
		_trFxHonorUpgrade = obj.transform.Find(path);
		
		
		
		
		string rankDamagePath = "RankDamage";
		string rankAPSPath = "RankAPS";
		// 권한별 추가데미지와 APS 세팅
		for(int i=0 ; i<(int)GameCommon.eHeroRank.cnt ; ++i ) {
			// The rank labels depend only on rank tables, not on the selected hero, so they are
			// filled once here; child UIHeroInfo i matches rank i.
			string rankPath = "UIHeroInfo"+i;
			GameObject rankObj = transform.Find(rankPath).gameObject;
			
			UILabel rankDamageVal = rankObj.transform.Find(rankDamagePath).gameObject.GetComponentInChildren<UILabel>();
			UILabel rankAPSVal = rankObj.transform.Find(rankAPSPath).gameObject.GetComponentInChildren<UILabel>();
			
			float rankBonusDamage = 0f;
			float rankAPS = GameStruct.HeroUpgradeData.GetAPS((GameCommon.eHeroRank)i);
			switch((GameCommon.eHeroRank)i) {
			case GameCommon.eHeroRank.d:
				rankBonusDamage = GameStruct.HeroUpgradeData._add_percent_damage_rank_d;
				break;
			case GameCommon.eHeroRank.c:
				rankBonusDamage = GameStruct.HeroUpgradeData._add_percent_damage_rank_c;
				break;
			case GameCommon.eHeroRank.b:
				rankBonusDamage = GameStruct.HeroUpgradeData._add_percent_damage_rank_b;
				break;
			case GameCommon.eHeroRank.a:
				rankBonusDamage = GameStruct.HeroUpgradeData._add_percent_damage_rank_a;
				break;
			default:
				break;
			}
			// The cast truncates: a bonus of 0.255 gives 25.5, which shows as +25%.
			int percent = (int)(rankBonusDamage*100);
			rankDamageVal.text = "+"+percent.ToString()+"%";
			rankAPSVal.text = "X"+rankAPS.ToString();
		}

		
		//명예	
		_honorVal = transform.Find("Honor").transform.Find("Val").gameObject.GetComponent<UILabel>();
		_honorEffectVal = transform.Find("HonorEffect").transform.Find("Honor").gameObject.GetComponentInChildren<UILabel>();
		_damageBonus = transform.Find("HonorEffect").transform.Find("Damage").gameObject.GetComponentInChildren<UILabel>();
		
		_costUpgradeHonor = transform.Find("BtnUpgradeHonor").gameObject.GetComponentInChildren<UILabel>();
		_btnUpgradeHonor = transform.Find("BtnUpgradeHonor").gameObject.GetComponentInChildren<UIButton>();
	}
	public void Show(GameCommon.eHero selectedHero) {
		_selectedHero = selectedHero;
		Show();
	}
	protected override void Show() {
		base.Show();
		gameObject.SetActive(true);
		
		Refresh();
	}
	
	private void Refresh() {
		GameStruct.HeroData data = LocalUser.GetHero(_selectedHero);
		
		string iconName = "icon_";
		string portraitName = string.Empty;
		
		// Index 0 selects the rockaat art and any other index the minion art. Rank icons are named
		// like icon_minion_2 for rank 2.
		if(data.Index.Equals(0)) {
			portraitName = "portrait_rockaat";
			iconName += "rockaat_";
		}
		else {
			portraitName = "portrait_minion";
			iconName += "minion_";
		}

		_illust.spriteName = portraitName;
		for(int i=0 ; i<(int)GameCommon.eHeroRank.cnt ; ++i ) {
			string rankPath = "UIHeroInfo"+i;
			GameObject rankObj = transform.Find(rankPath).gameObject;
			
			UISprite sprRank = rankObj.transform.Find("Portrait").gameObject.GetComponentInChildren<UISprite>();
			sprRank.spriteName = iconName+i;
		}

		RefreshHonor(data);
		RefreshHonorEffect(data);
	}

	public void OnChangedHonor() {
		GameStruct.HeroData data = LocalUser.GetHero(_selectedHero);
		RefreshHonor(data);
		RefreshHonorEffect(data);
	}

	void RefreshHonor(GameStruct.HeroData pData) {
		int medalCost = GameStruct.HeroUpgradeData.GetUpgradeCostHonor(pData.Honor);
		
		bool canUpgrade = true;
		UIButtonColor.State state = UIButtonColor.State.Normal;
		// The button is disabled only when the cost exceeds the medal count; an equal count can
		// still upgrade.
		if(medalCost > LocalUser.Instance.Medal) {
			state = UIButtonColor.State.Disabled;
			canUpgrade = false;
		}
		
		_honorVal.text = pData.Honor.ToString();
		
		// Both the visual state and isEnabled are set, so the button looks disabled and also
		// ignores presses.
		_btnUpgradeHonor.SetState(state, true);
		_btnUpgradeHonor.isEnabled = canUpgrade;
		
		_costUpgradeHonor.text = GameCommon.Make3DigitNumber(medalCost);
	}
	
	void RefreshHonorEffect(GameStruct.HeroData pData) {
		_honorEffectVal.text = pData.Honor.ToString();
		
		// Example: a per-honor rate of 0.01 with honor 5 gives +5%.
		int percent = (int)(GameStruct.HeroUpgradeData._add_percent_damage*pData.Honor*100);
		_damageBonus.text = "+"+percent.ToString()+"%";
	}	
	
	public void Close() {
		// Hides the popup through the base class first, then deactivates the object that Show
		// activated.
		Hide();
		gameObject.SetActive(false);
	}

	public void CallbackBtnUpgradeRank() {
		LocalUser.gHeroCtrl.OnGuidedRankup(_selectedHero);
		// Close hides the pane, which resets HudController's _activePopup.
		Close();
	}
	public void RunFxHonorUpgrade() {
		// Resetting before playing restarts the effect from its start on every call, even while
		// one is still running.
		_trFxHonorUpgrade.gameObject.SetActive(true);
		TweenPosition tween = _trFxHonorUpgrade.GetComponent<TweenPosition>();
		tween.ResetToBeginning();
		tween.PlayForward();
	}
}
