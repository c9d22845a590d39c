using UnityEngine;

public class UpgradeLevel : MonoBehaviour
{
	/// <summary>
	/// Buys one level of the row's hero for gold; RefreshUI disables the button when gold is short.
	/// </summary>
	public void CallbackUpgradeLevel(GameObject obj, UIButton btn)
	{
		GameCommon.eHero index = (GameCommon.eHero)GetComponentInParent<UIHero>().ObjData.Index;
		GameStruct.HeroData data = LocalUser.GetHero(index);

		int cost = GameStruct.HeroUpgradeData.GetUpgradeCostLevel(data.Level);
		if(cost > Singleton<LocalUser>.Instance.Gold)	return;

		Singleton<LocalUser>.Instance.Gold -= cost;
		data.Level++;
		LocalUser.SetHero(index, data);
		LocalUser.gControlMgr.OnChangedToken(GameCommon.eToken.gold);
		LocalUser.gPlayMgr.OnChangedHeroStat(index);
		LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.levelup);

		LocalUser.gHeroCtrl.RunFxLevelUpgrade((int)index);
	}
}
