/*
 * Unlocks the parent UIHero's hero for cash. A cost above the balance, or a negative one, only
 * shows a tooltip; otherwise the cash is deducted, the unlock recorded, the cash display notified
 * and an effect played.
 */
using UnityEngine;

public class UnlockUnit : MonoBehaviour
{
	public void CallbackUnlockUnit(GameObject obj, UIButton btn)
	{	
		GameStruct.HeroData data = GetComponentInParent<UIHero>().ObjData;
		
		int cost = GameStruct.HeroUpgradeData.GetUnlockCost(data.Index);
		if(cost > Singleton<LocalUser>.Instance.Cash || cost < 0)
		{
			string tooltipTxt = Localization.Get("tooltipLackUnlock");
			LocalUser.gControlMgr.ShowBroadcast(tooltipTxt);
			return;
		}			
		Singleton<LocalUser>.Instance.Cash -= cost;
		Singleton<LocalUser>.Instance.OnUnlockUnit(data);
		LocalUser.gControlMgr.OnChangedToken(GameCommon.eToken.cash);
		
		LocalUser.gHeroCtrl.RunFxRankUpgrade(data.Index);
	}
}
