/*
 * Calls the game's rules directly, without running the game: number shortening, boss waves and
 * medal buff, damage and cost tables, the bookkeeping of adventure rewards, kill reward rolls,
 * enemy hit points, and movement rates. Private members are reached by reflection, and
 * PlayManager's static fields are assigned directly, so that state is shared with anything else
 * that reads them.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using Upgrade = GameStruct.HeroUpgradeData;

/// <summary>The rules the jobs rest on, called directly.</summary>
public class RuleTests
{
	/// <summary>
	/// Three significant digits are kept by cutting, not rounding (1999999 gives "1.99M"), trailing
	/// zeros after the point are dropped (12045000 gives "12M"), T is the largest suffix (so
	/// "1500T"), and values below 1000, negatives included, pass through unchanged.
	/// </summary>
	[Theory]
	[InlineData(-5L, "-5")]
	[InlineData(999L, "999")]
	[InlineData(1000L, "1K")]
	[InlineData(1050000L, "1.05M")]
	[InlineData(1200000L, "1.2M")]
	[InlineData(1999999L, "1.99M")]
	[InlineData(12345000L, "12.3M")]
	[InlineData(12045000L, "12M")]
	[InlineData(123456789L, "123M")]
	[InlineData(1500000000000000L, "1500T")]
	public void NumbersShortenToThreeDigitsAndASuffix(long value, string text)
	{
		Assert.Equal(text, GameCommon.Make3DigitNumber(value));
	}

	[Fact]
	public void BossWavesAndMedalBuffFollowTheWave()
	{
		// Boss waves are 2, 5 and 8, every third wave from 2. The serial number counts the boss
		// waves reached so far (6 still gives 2). The buff is 0 below wave 30 and for negative
		// waves.
		Assert.Equal(new[] { false, true, false, false, true, false, false, true },
			Enumerable.Range(1, 8).Select(GameCommon.IsBossStage).ToArray());
		Assert.Equal(new[] { 0, 1, 2, 2, 3 }, new[] { 1, 2, 5, 6, 8 }.Select(GameCommon.GetBossSerialNumber).ToArray());
		Assert.Equal(new[] { 0f, 0.5f, 1.5f, 0f }, new[] { 29, 30, 95, -30 }.Select(GameCommon.CalcMedalBuff).ToArray());
	}

	[Fact]
	public void DamageComesFromLevelThenHonorThenRank()
	{
		// A-Force deals 10 per level and level 0 deals the same as level 1, a minion deals 5 per
		// level, and the cnt entry deals nothing.
		Assert.Equal(50, Upgrade.GetDamageLevel(GameCommon.eHeroType.aforce, 5));
		Assert.Equal(10, Upgrade.GetDamageLevel(GameCommon.eHeroType.aforce, 0));
		Assert.Equal(25, Upgrade.GetDamageLevel(GameCommon.eHeroType.minion, 5));
		Assert.Equal(5, Upgrade.GetDamageLevel(GameCommon.eHeroType.minion, 1));
		Assert.Equal(0, Upgrade.GetDamageLevel(GameCommon.eHeroType.cnt, 3));
		Assert.Equal(90, Upgrade.GetDamage(GameCommon.eHeroType.aforce, 5, 2, GameCommon.eHeroRank.b));
		// Negative honor adds nothing, rank a doubles the damage, and no rank leaves it unchanged.
		Assert.Equal(50, Upgrade.GetDamageHonor(50, -1));
		Assert.Equal(20, Upgrade.GetDamageRank(10, GameCommon.eHeroRank.a));
		Assert.Equal(10, Upgrade.GetDamageRank(10, GameCommon.eHeroRank.none));
		Assert.Equal(new[] { 1f, 1f, 1.5f, 2.5f, 4f },
			new[] { GameCommon.eHeroRank.none, GameCommon.eHeroRank.d, GameCommon.eHeroRank.c, GameCommon.eHeroRank.b, GameCommon.eHeroRank.a }.Select(Upgrade.GetAPS).ToArray());
	}

	[Fact]
	public void CostsOfRanksLevelsHonorAndUnlocks()
	{
		// Rank costs give 0 for an index below range and stay at 3 past index 3. Negative levels
		// and honor cost nothing.
		Assert.Equal(new[] { 0, 1, 3, 3 }, new[] { -1, 1, 3, 4 }.Select(Upgrade.GetUpgradeCostRank).ToArray());
		Assert.Equal(new[] { 600, 0 }, new[] { 4, -2 }.Select(Upgrade.GetUpgradeCostLevel).ToArray());
		Assert.Equal(new[] { 5, 20, 0 }, new[] { 0, 3, -2 }.Select(Upgrade.GetUpgradeCostHonor).ToArray());
		// The unlock cost doubles from 50 for indexes 1 to 4; indexes 0 and 5 give -1.
		Assert.Equal(new[] { -1, 50, 100, 200, 400, -1 }, Enumerable.Range(0, 6).Select(Upgrade.GetUnlockCost).ToArray());
	}

	[Fact]
	public void AdventureRewardsPayOncePerWave()
	{
		PlayManager play = new PlayManager();
		int token;
		PlayManager._wave = 30;
		PlayManager._lastCashRewardWave = 0;
		// At wave 30 the first check pays 2 cash, and a second check on the same wave pays 0; wave
		// 31 pays no cash either.
		play.CheckAdventureReward(GameCommon.eToken.cash, out token);
		Assert.Equal(2, token);
		play.CheckAdventureReward(GameCommon.eToken.cash, out token);
		Assert.Equal(0, token);
		PlayManager._wave = 31;
		play.CheckAdventureReward(GameCommon.eToken.cash, out token);
		Assert.Equal(0, token);

		// At wave 5 with a buff of 0.5, the medal reward is 300; once the last medal wave is
		// recorded as 5, the same wave pays 0.
		PlayManager._wave = 5;
		PlayManager._medalBuff = 0.5f;
		PlayManager._lastMedalRewardWave = 0;
		play.CheckAdventureReward(GameCommon.eToken.medal, out token);
		Assert.Equal(300, token);
		PlayManager._lastMedalRewardWave = 5;
		play.CheckAdventureReward(GameCommon.eToken.medal, out token);
		Assert.Equal(0, token);
	}

	[Fact]
	public void KillRewardsRollGoldAndSometimesCash()
	{
		// CheckReward is private and returns through out parameters, so it is invoked by
		// reflection and the gold and cash are read back from slots 1 and 2 of the argument array.
		MethodInfo check = typeof(PlayManager).GetMethod("CheckReward", BindingFlags.Instance | BindingFlags.NonPublic);
		PlayManager play = new PlayManager();
		List<(int gold, int cash)> normal = new List<(int, int)>(), boss = new List<(int, int)>();
		for (int i = 0; i < 3000; ++i)
		{
			foreach (bool isBoss in new[] { false, true })
			{
				object[] args = { isBoss, 0, 0 };
				check.Invoke(play, args);
				(isBoss ? boss : normal).Add(((int)args[1], (int)args[2]));
			}
		}
		// Over 3000 rolls each, normal kills give 1 to 7 gold and at most 1 cash, with at least
		// one cash drop; bosses give 40 to 79 gold, and at least one roll pays 2 cash.
		Assert.All(normal, r => Assert.InRange(r.gold, 1, 7));
		Assert.All(normal, r => Assert.InRange(r.cash, 0, 1));
		Assert.Contains(normal, r => r.cash == 1);
		Assert.All(boss, r => Assert.InRange(r.gold, 40, 79));
		Assert.Contains(boss, r => r.cash == 2);
	}

	[Fact]
	public void EnemyHitPointsGrowWithTheWaveAndTwentyfoldForBosses()
	{
		// _maxHp is private and is read back after SetEnemy has derived it from the wave and the
		// boss flag.
		FieldInfo maxHp = typeof(Enemy).GetField("_maxHp", BindingFlags.Instance | BindingFlags.NonPublic);
		int HitPoints<T>(int wave, bool isBoss) where T : Enemy
		{
			T enemy = new GameObject("enemy").AddComponent<T>();
			enemy.SetEnemy(GameCommon.eEnemyVar.var0, isBoss, wave, 1, 0, 0, 0);
			return (int)maxHp.GetValue(enemy);
		}
		// An ant has 10 hit points at wave 1 and 1170 at wave 25, and as a boss 23400, which is 20
		// × 1170; a mantis has 60 at wave 3.
		Assert.Equal(10, HitPoints<EnemyAnt>(1, false));
		Assert.Equal(1170, HitPoints<EnemyAnt>(25, false));
		Assert.Equal(23400, HitPoints<EnemyAnt>(25, true));
		Assert.Equal(60, HitPoints<EnemyMantis>(3, false));
	}

	[Fact]
	public void FlightsAndMovesKeepTheirSpeedWhateverTheDistance()
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic;
		// _deltaRatio is the share of the path covered per second, that is speed divided by
		// distance.
		float Rate(object o) { return (float)o.GetType().GetField("_deltaRatio", Any).GetValue(o); }
		void Call(object o, string method) { o.GetType().GetMethod(method, Any).Invoke(o, null); }
		T Unit<T>() where T : Hero
		{
			T unit = new GameObject("unit").AddComponent<T>();
			typeof(Unit).GetField("_skeletonAnimation", Any).SetValue(unit, unit.gameObject.AddComponent<Spine.Unity.SkeletonAnimation>());
			return unit;
		}

		// A coin 5 units below the gold counter flies at 1 unit a second: 0.2 of the way a second.
		GetGold gold = new GameObject("gold").AddComponent<GetGold>();
		// The coin's rigidbody field is filled by hand before OnEnterPop runs.
		typeof(GetGold).GetField("rb", Any).SetValue(gold, gold.gameObject.AddComponent<Rigidbody2D>());
		typeof(GetGold).GetField("_elapsedPopTime", Any).SetValue(gold, 1.1f);
		// The counter sits 5 units above the coin at the origin, so 1 unit a second divided by 5
		// gives 0.2.
		TokenGold._posTokenGold = new Vector3(0f, 5f, 0f);
		Call(gold, "OnEnterPop");
		Assert.Equal(0.2f, Rate(gold), 4);

		// The third of six medals pops 0.056 left and 0.14 down at 0.14 units a second.
		GetMedal medal = new GameObject("medal").AddComponent<GetMedal>();
		medal.Init(2, 6, new Vector3(0f, 0f, 0f), 0);
		// The expected rate is the pop speed divided by the length of the pop offset.
		Assert.Equal(0.14f / new Vector3(0.056f, 0.14f, 0f).magnitude, Rate(medal), 4);

		// A-Force steps 0.25 down to an enemy's row at 0.15 units a second.
		Aforce aforce = Unit<Aforce>();
		GameObject enemy = new GameObject("enemy");
		enemy.transform.position = new Vector3(-0.3f, -0.25f, 0f);
		PlayManager._enemy = new List<GameObject> { enemy };
		Call(aforce, "CheckTarget");
		// The enemy is 0.25 below the hero, and 0.15 / 0.25 gives 0.6; the 0.3 horizontal offset
		// does not enter the rate.
		Assert.Equal(0.6f, Rate(aforce), 4);

		// Between stages a hero walks 5 units left and stops there.
		Minion minion = Unit<Minion>();
		minion.transform.position = new Vector3(1f, 0f, 0f);
		minion.PlayNextMove();
		// 2000 move steps are far more than the walk needs; the hero ending at exactly x = -4, 5
		// units left of 1, shows the move stops at its end instead of overshooting.
		for (int i = 0; i < 2000; ++i) typeof(Hero).GetMethod("OnEnterNextMove", Any).Invoke(minion, null);
		Assert.Equal(-4f, minion.transform.position.x, 4);
	}
}
