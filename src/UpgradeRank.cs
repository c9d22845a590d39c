using UnityEngine;

public class UpgradeRank : MonoBehaviour
{
	// Seconds a bought rank lasts; above the 90 s that the tooltips count as long.
	private const float _rankTime = 120f;

	/// <summary>
	/// Buys the next rank of the row's hero for cash, or renews rank a, at the current rank's price
	/// (d 0, c 1, b 2, a 3). The cash flies from the portrait to the counter and is taken at once.
	/// </summary>
	public void CallbackUpgradeRank(GameObject obj, UIButton btn)
	{
		GameCommon.eHero index = (GameCommon.eHero)GetComponentInParent<UIHero>().ObjData.Index;
		GameStruct.HeroData data = LocalUser.GetHero(index);

		int cost = GameStruct.HeroUpgradeData.GetUpgradeCostRank((int)data.Rank);
		if(cost > Singleton<LocalUser>.Instance.Cash)
		{
			LocalUser.gHeroCtrl.OnGuidedRankup(index);
			return;
		}

		GameObject objCash = Instantiate(PlayManager._prefabCash);
		objCash.transform.SetParent(LocalUser.gParticleCtrl.transform, false);
		objCash.GetComponent<GetCash>().Init(transform.position, TokenCash._posTokenCash, cost, false);

		GameCommon.eHeroRank prevRank = data.Rank;
		if(data.Rank < GameCommon.eHeroRank.a)	data.Rank++;

		LocalUser.gHeroCtrl._rankTimer[(int)index] = _rankTime;
		data.RankTimer = _rankTime;
		LocalUser.SetHero(index, data);

		LocalUser.gPlayMgr.OnChangedHero(index);
		LocalUser.gPlayMgr.OnChangedRank(index);
		LocalUser.gControlMgr.OnChangedHero();
		LocalUser.gHeroCtrl.OnChangedRank(index, prevRank);

		LocalUser.gHeroCtrl.RunFxRankUpgrade((int)index);
		LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.rankup);
	}

	/// <summary>
	/// Shows whether the cash held pays the next rank. The button stays enabled, so a tap without
	/// the cash brings up the guidance tooltip.
	/// </summary>
	public void Refresh()
	{
		GameStruct.HeroData data = GetComponentInParent<UIHero>().ObjData;
		int cost = GameStruct.HeroUpgradeData.GetUpgradeCostRank((int)data.Rank);

		UIButtonColor.State state = (cost > Singleton<LocalUser>.Instance.Cash) ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal;
		GetComponent<UIButton>().SetState(state, true);
	}
}
