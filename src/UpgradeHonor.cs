/*
 * Upgrades the selected hero's honor with medals. Holding the button starts KeepUpgrade, which
 * adds 0.05 s per tick and, once 0.2 s has built up, upgrades on every tick and keeps the button
 * drawn pressed. Release stops it, refreshes the medal display and resets the timer.
 */
using UnityEngine;
using System.Collections;

public class UpgradeHonor : MonoBehaviour
{
	private UIButton	_btn;
	
	private float _acumTime = 0.0f;
	private float _holdTime = 0.2f;
	private float _fsmTime = 0.05f;

	void Start()
	{	
		_btn = GetComponent<UIButton>();
	}

	void OnPress(bool isDown)
	{
		if(isDown)
		{
			// Started and stopped by name, since Unity's StopCoroutine with a string stops only
			// coroutines started by that name.
			StartCoroutine("KeepUpgrade");
		}
		else
		{
			StopCoroutine("KeepUpgrade");
			LocalUser.gHeroCtrl.OnChangedToken(GameCommon.eToken.medal);
			_acumTime = 0.0f;
		}
	}

	private IEnumerator KeepUpgrade()
	{
		WaitForSeconds waitPeriod = new WaitForSeconds(_fsmTime);
		
		while (true) 
		{
			_acumTime += _fsmTime;
			if(_acumTime >= _holdTime)
			{
				CallbackUpgradeHonor(null, null);
				_btn.SetState(UIButtonColor.State.Pressed, true);
			}
			yield return waitPeriod;
		}
	}

	public void CallbackUpgradeHonor(GameObject obj, UIButton btn)
	{			
		GameStruct.HeroData data = LocalUser.GetHero(HudController._selectedHero);
		
		int cost = GameStruct.HeroUpgradeData.GetUpgradeCostHonor(data.Honor);
		// With too few medals the upgrade ends silently, so held ticks change nothing.
		if(cost > Singleton<LocalUser>.Instance.Medal)	return;

		Singleton<LocalUser>.Instance.Medal -= cost;
		data.Honor++;
		LocalUser.SetHero((GameCommon.eHero)data.Index, data);
		LocalUser.gControlMgr.OnChangedToken(GameCommon.eToken.medal);
		LocalUser.gPlayMgr.OnChangedHeroStat((GameCommon.eHero)data.Index);
		LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.honorup);
		
		HudController._heroInfoPane.RunFxHonorUpgrade();
		HudController._heroInfoPane.OnChangedHonor();
	}
}
