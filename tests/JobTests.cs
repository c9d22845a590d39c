/*
 * Each test launches the built game through GameRun.Start with a semicolon-separated script,
 * optionally over a prepared prefs file, then checks the show snapshots, the tagged log lines
 * (signin:, adbrix:, music:, ad:), the one-shot sound counts and the saved prefs. Returning builds
 * a save for a player who has already started, while Row, Setting and Community build the scene
 * paths of cloned list items. Some tests run the game twice on one prefs file to prove what is
 * saved. Outputs are also split on the echoed "> tap" or "> wait" commands so that a log line can
 * be tied to the command it followed.
 */
using Xunit;
using static GameRun;

/// <summary>One short run of the built game per job of the game, as a player would play it.</summary>
public class JobTests
{
	const string Hud = "UI Root/HudController";
	const string Menu = Hud + "/UIMenuController";
	const string Alarm = Hud + "/AlarmPane";
	const string Info = Hud + "/HeroInfoPane";
	const string Adventure = Hud + "/UIAdventureController";

	/// <summary>
	/// The first clone in a grid has no suffix and later ones are numbered from #2, so Row(1) is
	/// the hero saved under Level0/Rank0 and Row(2) the one saved under Rank1.
	/// </summary>
	static string Row(int n) { return "UI Root/UIHeroController/GridUIHero/UIHero(Clone)" + (n > 1 ? "#" + n : ""); }

	static string Token(string name) { return "UI Root/ControlManager/Token/" + name + "/Val"; }

	static string Setting(int n) { return Menu + "/GridSetting/UIMenuItem_Setting(Clone)" + (n > 1 ? "#" + n : "") + "/Select"; }

	static string Community(int n) { return Menu + "/GridCommunity/UIMenuItem_Community(Clone)" + (n > 1 ? "#" + n : "") + "/Select"; }

	/// <summary>
	/// A player already set up at wave 1, with hero 0 at level 1 and rank 0, sound and music on,
	/// and English chosen. Extra entries are written after these defaults, and the tests that pass
	/// a key such as Wave=30 expect that later entry to take effect.
	/// </summary>
	static string Returning(params string[] entries)
	{
		return Prefs(new[] { "Init=1", "Wave=1", "MaxWave=1", "Rank0=0", "Level0=1", "Honor0=0", "Sound=1", "Bgm=1", "Language=English" }.Concat(entries).ToArray());
	}

	[Fact]
	public void StartShowsTheLogoSignsInAndLoadsPlay()
	{
		// One second in, the snapshot still shows the logo background; by three seconds the log
		// must hold the sign-in, then the login event, then the scene change, in that order, with
		// any lines between them.
		GameRun run = Start("wait 1;show;wait 2");
		Assert.Equal("[bgCI]", At(run.Show(0), "UI Root/Bg"));
		Assert.Matches("signin: signed in\n(.*\n)*adbrix: retention Login\n(.*\n)*scene: play", run.Output);

		// The extra "--signin fail" arguments make sign-in refuse; the game must still reach play,
		// and the login sound plays exactly once.
		GameRun guest = Start("wait 3", null, "en_US.UTF-8", "--signin", "fail");
		Assert.Matches("signin: refused\n(.*\n)*scene: play", guest.Output);
		Assert.Equal(1, guest.Sounds("login"));
	}

	[Fact]
	public void NewPlayerStartsFreshAndReturnsToWhatWasSaved()
	{
		// A fresh save under a Korean locale: 10 cash, no medals or gold, wave 1, the first hero
		// at level 1 dealing 10, a level-up cost of 150, rank 0 and a cost of 50 to unlock the
		// second row.
		GameRun first = Start("wait 3;show;wait 60;show", null, "ko_KR.UTF-8");
		string show = first.Show(0);
		Assert.Equal("\"10\"", At(show, Token("Cash")));
		Assert.Equal("\"0\"", At(show, Token("Medal")));
		Assert.Equal("\"0\"", At(show, Token("Gold")));
		Assert.Equal("\"1\"", At(show, Hud + "/Wave/Cur/Label"));
		Assert.Equal("\"1\"", At(show, Row(1) + "/Level/Val"));
		Assert.Equal("\"10\"", At(show, Row(1) + "/Stat/Val"));
		Assert.Equal("\"150\"", At(show, Row(1) + "/UpgradeLevel/Label"));
		Assert.Equal("[icon_rank_0]", At(show, Row(1) + "/Portrait/Rank"));
		Assert.Equal("\"50\"", At(show, Row(2) + "/UnlockUnit/Label"));
		Assert.Equal("\"에이포스\"", At(show, Row(1) + "/Name"));
		Assert.True(first.Sounds("hit_0") > 0);

		string last = first.Show();
		// The same prefs file under an English locale must bring back the counters from the first
		// run's last snapshot, and the Korean hero name shows that the saved language wins over
		// the locale.
		GameRun second = Start("wait 3;show", first.PrefsFile, "en_US.UTF-8");
		foreach (string path in new[] { Token("Cash"), Token("Gold"), Hud + "/Wave/Prev/Label", Row(1) + "/Level/Val" })
			Assert.Equal(At(last, path), At(second.Show(), path));
		Assert.Equal("\"에이포스\"", At(second.Show(), Row(1) + "/Name"));
	}

	[Fact]
	public void BattleClearsTheFirstWaveAndMovesOn()
	{
		// After 80 seconds a new player has cleared wave 1: the Stage1 event is logged, the
		// previous-wave label reads 1, the current wave shows the elite icon, and at least 20
		// enemies bled and died.
		GameRun run = Start("wait 80;show");
		Assert.Contains("adbrix: retention Stage1", run.Output);
		Assert.Equal("\"1\"", At(run.Show(), Hud + "/Wave/Prev/Label"));
		Assert.Equal("[wave_elite]", At(run.Show(), Hud + "/Wave/Cur"));
		Assert.True(run.Sounds("bleed") >= 20);
		Assert.True(run.Sounds("die") >= 20);
	}

	[Fact]
	public void GoldFromKillsIsCreditedCoinByCoin()
	{
		GameRun run = Start("wait 30;show");
		int coins = run.Sounds("gold");
		Assert.True(coins > 0);
		// Each gold sound credits 100 gold, shown in the short format; for example, 5 coins give
		// "500".
		Assert.Equal("\"" + GameCommon.Make3DigitNumber(coins * 100) + "\"", At(run.Show(), Token("Gold")));
	}

	[Fact]
	public void ThirtiethWaveAddsCashToTheAdventureRewardsAndTheBuffShows()
	{
		// Reaching wave 30 for the first time (MaxWave 29) adds 2 cash to the adventure rewards,
		// the saved medal buff 1.5 reads "1.5X", and the reset button is enabled; at wave 29 it is
		// disabled.
		GameRun run = Start("wait 3;tap " + Hud + "/BtnAdventure;wait 0.1;show", Returning("Wave=30", "MaxWave=29", "MedalBuff=1.5"));
		Assert.Equal("\"2\"", At(run.Show(), Adventure + "/RewardCash/Label"));
		Assert.Equal("\"1.5X\"", At(run.Show(), "UI Root/ControlManager/Token/MedalBuff/Label"));
		Assert.Equal("[btn_yellow]", At(run.Show(), Adventure + "/Reset"));

		GameRun early = Start("wait 3;tap " + Hud + "/BtnAdventure;wait 0.1;show", Returning("Wave=29", "MaxWave=29"));
		Assert.Equal("[btn_yellow] (disabled)", At(early.Show(), Adventure + "/Reset"));
	}

	[Fact]
	public void KilledBossGivesMedalsAndANewMap()
	{
		// Wave 2 is a boss wave, and a rank 3, level 500 hero kills the boss inside 60 seconds,
		// which logs Stage2, moves the map once and banks 100 medals.
		GameRun run = Start("wait 60;tap " + Hud + "/BtnAdventure;wait 0.1;show",
			Returning("Wave=2", "Rank0=3", "RankTimer0=5000", "Level0=500"));
		Assert.Contains("adbrix: retention Stage2", run.Output);
		Assert.Equal(1, run.Sounds("movemap"));
		Assert.True(run.Sounds("hud") > 0);
		Assert.Equal("\"100\"", At(run.Show(), Adventure + "/RewardMedal/Label"));
	}

	[Fact]
	public void EscapedBossRetriesTheWave()
	{
		// Wave 5 is a boss wave that a level-1 hero cannot clear, so snapshots are taken every 10
		// seconds to catch it.
		GameRun run = Start(string.Concat(Enumerable.Repeat("wait 10;show;", 20)), Returning("Wave=5", "MaxWave=5"));
		string[] shows = Enumerable.Range(0, 20).Select(i => run.Show(i)).ToArray();
		// The red gauge marks the boss fight; a later snapshot with the plain gauge (the trailing
		// space excludes "_red") and the elite icon shows that the wave restarted rather than
		// advanced.
		int boss = Array.FindIndex(shows, s => At(s, Hud + "/Wave/WaveGauge").StartsWith("[gauge_wave_red"));
		Assert.True(boss >= 0);
		Assert.Contains(shows.Skip(boss + 1), s => At(s, Hud + "/Wave/WaveGauge").StartsWith("[gauge_wave ") && At(s, Hud + "/Wave/Cur") == "[wave_elite]");
		Assert.True(run.Sounds("heal") > 0);
		Assert.DoesNotContain("Stage5", run.Output);
	}

	[Fact]
	public void UnlockingBuysTheNextMinionOrShowsTheBroadcast()
	{
		// Unlocking the second row takes 50 of the 100 cash, gives the minion 5 damage, prices the
		// third row at 100 and saves Rank1 as 0.
		GameRun run = Start("wait 3;tap " + Row(2) + "/UnlockUnit;wait 1;show", Returning("Cash=100"));
		Assert.Contains("adbrix: firstTimeExperience Unit1_add", run.Output);
		Assert.Equal("\"50\"", At(run.Show(), Token("Cash")));
		Assert.Equal("\"5\"", At(run.Show(), Row(2) + "/Stat/Val"));
		Assert.Equal("\"100\"", At(run.Show(), Row(3) + "/UnlockUnit/Label"));
		Assert.Equal("0", run.PrefsValue("Rank1"));

		// With 10 cash the unlock only broadcasts a message and leaves the cash unchanged.
		GameRun poor = Start("wait 3;tap " + Row(2) + "/UnlockUnit;wait 1;show", Returning("Cash=10"));
		Assert.Equal("\"Not enough cash\"", At(poor.Show(), "UI Root/ControlManager/Broadcast/Label"));
		Assert.Equal("\"10\"", At(poor.Show(), Token("Cash")));
	}

	[Fact]
	public void LevellingPaysGoldAndRaisesTheDamageDealt()
	{
		// One level-up costs 150 of the 2000 gold, which leaves 1850 shown as "1.85K", and doubles
		// the damage from 10 to 20. The 15 one-second snapshots let hits land, and every damage
		// number must already read 20.
		GameRun run = Start("wait 3;tap " + Row(1) + "/UpgradeLevel;show;" + string.Concat(Enumerable.Repeat("wait 1;show;", 15)), Returning("Gold=2000"));
		Assert.Equal("\"2\"", At(run.Show(0), Row(1) + "/Level/Val"));
		Assert.Equal("\"1.85K\"", At(run.Show(0), Token("Gold")));
		Assert.Equal("\"20\"", At(run.Show(0), Row(1) + "/Stat/Val"));
		Assert.Equal(1, run.Sounds("levelup"));
		Assert.Contains("HudDamageVal(Clone) \"20\"", run.Output);
		Assert.DoesNotContain("HudDamageVal(Clone) \"10\"", run.Output);

		// With 100 gold, below the cost of 150, the upgrade button is disabled, so the tap is
		// refused.
		GameRun poor = Start("wait 3;tap " + Row(1) + "/UpgradeLevel", Returning("Gold=100"));
		Assert.Contains("is disabled", poor.Output);
	}

	[Fact]
	public void RankingUpPaysCashStartsTheTimerAndDropsAtZero()
	{
		string portrait = Row(1) + "/Portrait";
		// Starting with 3 cash, the first rank-up leaves the cash at 3, the second takes 1 and the
		// third takes the remaining 2; the fourth tap, at 0 cash, changes only the tooltip. Each
		// wait of 4.5 seconds lets the previous rank timer settle before the next tap.
		GameRun run = Start("wait 3;tap " + portrait + ";wait 0.5;show;wait 4;show;tap " + portrait + ";wait 4.5;show;tap " + portrait + ";wait 4.5;show;tap " + portrait + ";wait 1;show",
			Returning("Cash=3"));
		Assert.Equal("[icon_rank_1]", At(run.Show(0), portrait + "/Rank"));
		Assert.Equal("\"Rank C reached!\"", At(run.Show(0), Row(1) + "/Tooltip/Label"));
		Assert.Equal("\"3\"", At(run.Show(1), Token("Cash")));
		// The portrait counts down the rank timer; the range of 114 to 117 allows for frame timing
		// around the 4.5 seconds that have passed.
		Assert.InRange(int.Parse(At(run.Show(1), portrait + "/Label").Trim('"')), 114, 117);
		Assert.Equal("[icon_rank_2]", At(run.Show(2), portrait + "/Rank"));
		Assert.Equal("\"2\"", At(run.Show(2), Token("Cash")));
		Assert.Equal("[icon_rockaat_2]", At(run.Show(2), portrait));
		Assert.Equal("[icon_rank_3]", At(run.Show(3), portrait + "/Rank"));
		Assert.Equal("\"0\"", At(run.Show(3), Token("Cash")));
		Assert.Equal("\"Get cash to rank up\"", At(run.Show(4), Row(1) + "/Tooltip/Label"));
		Assert.Equal("[icon_rank_3]", At(run.Show(4), portrait + "/Rank"));
		Assert.Equal(3, run.Sounds("rankup"));

		// A rank 2 save with 12 seconds left shows the ready effect at 4 seconds; by 14 seconds
		// the timer has run out, the rank has dropped to 1 and no effect remains.
		GameRun timed = Start("wait 4;show;wait 10;show", Returning("Cash=5", "Rank0=2", "RankTimer0=12"));
		Assert.Contains("effects: EffectRankReady(Clone)", timed.Show(0));
		Assert.Equal("[icon_rank_1]", At(timed.Show(), Row(1) + "/Portrait/Rank"));
		Assert.DoesNotContain("effects:", timed.Show());
	}

	[Fact]
	public void HonorIsBoughtWithMedalsByTapOrHold()
	{
		string button = Info + "/BtnUpgradeHonor";
		// Opening the hero info pane, one tap on honor costs 5 medals and adds 1 damage (10 to
		// 11); the rank button then closes the pane and leaves a tooltip.
		GameRun run = Start("wait 3;tap " + Row(1) + "/HeroInfo;wait 0.1;show;tap " + button + ";show;press " + button + ";wait 1;release " + button + ";show;tap " + Info + "/BtnUpgradeRank;wait 0.1;show",
			Returning("Medal=1000", "Cash=10"));
		Assert.Equal("\"0\"", At(run.Show(0), Info + "/Honor/Val"));
		Assert.Equal("\"5\"", At(run.Show(0), button + "/Label"));
		Assert.Equal("\"1\"", At(run.Show(1), Info + "/Honor/Val"));
		Assert.Equal("\"995\"", At(run.Show(1), Token("Medal")));
		Assert.Equal("\"11\"", At(run.Show(1), Row(1) + "/Stat/Val"));
		// The tap, fifteen repeats in the one-second hold, and the release's click.
		Assert.Equal("\"17\"", At(run.Show(2), Info + "/Honor/Val"));
		Assert.Null(At(run.Show(3), Info));
		Assert.Equal("\"Rank up with cash!\"", At(run.Show(3), Row(1) + "/Tooltip/Label"));
	}

	[Fact]
	public void AdventureResetBanksRewardsAndStartsOver()
	{
		GameRun run = Start("wait 3;tap " + Hud + "/BtnAdventure;wait 0.1;show;tap " + Adventure + "/Reset;wait 1;show;wait 3;show",
			Returning("Cash=100", "Gold=2000", "Medal=50", "Wave=31", "MaxWave=40", "RewardMedal=300", "RewardCash=4", "Rank0=2", "Level0=5", "RankTimer0=50"));
		Assert.Equal("\"300\"", At(run.Show(0), Adventure + "/RewardMedal/Label"));
		Assert.Equal("[icon_check]", At(run.Show(0), Adventure + "/GridClear/UIClear(Clone)/Check"));
		Assert.Null(At(run.Show(0), Adventure + "/GridClear/UIClear(Clone)#2/Check"));
		Assert.StartsWith("[gauge_reset", At(run.Show(1), Hud + "/ResetScene/progress"));
		string after = run.Show(2);
		Assert.Equal("\"104\"", At(after, Token("Cash")));
		Assert.Equal("\"350\"", At(after, Token("Medal")));
		Assert.Equal("\"0\"", At(after, Token("Gold")));
		Assert.Equal("\"0.5X\"", At(after, "UI Root/ControlManager/Token/MedalBuff/Label"));
		Assert.Equal("\"1\"", At(after, Row(1) + "/Level/Val"));
		Assert.Equal("[icon_rank_0]", At(after, Row(1) + "/Portrait/Rank"));
		Assert.Equal("\"1\"", At(after, Hud + "/Wave/Cur/Label"));
		Assert.Contains("adbrix: retention Reset1", run.Output);
	}

	[Fact]
	public void MenuSettingsSwitchSoundMusicAndLanguageAndAreKept()
	{
		// Setting(1) to Setting(3) are tapped in turn; after the split, index 3 is the output that
		// followed the tap on Setting(2), where the music stops. The label turning Korean and the
		// menu title show the language switch, and no firing sound plays after the sound is
		// switched off.
		GameRun run = Start("wait 3;tap " + Hud + "/BtnMenu;wait 0.1;show;tap " + Setting(1) + ";tap " + Setting(2) + ";tap " + Setting(3) + ";wait 5;show");
		Assert.Equal("[btn_yellow]", At(run.Show(0), Setting(3)));
		Assert.Contains("music: stop", run.Output.Split("> tap")[3]);
		Assert.Equal("\"꺼짐\"", At(run.Show(), Setting(1) + "/Label"));
		Assert.Equal("\"메뉴\"", At(run.Show(), Menu + "/Title"));
		Assert.Equal(0, run.Sounds("fire_0"));

		// The second run on the same prefs must keep the music off and the Korean names.
		GameRun again = Start("wait 3;show", run.PrefsFile);
		Assert.DoesNotContain("music: play bgm_play", again.Output);
		Assert.Equal("\"에이포스\"", At(again.Show(), Row(1) + "/Name"));
	}

	[Fact]
	public void MenuCommunityLinksGoogleAndShowsItsPanes()
	{
		// The player starts signed in. Skip(2) drops the text before the taps and the menu tap, so
		// taps[0] is the first Community(4) tap, which signs out, and taps[1] is Community(2)
		// while signed out, which does nothing. Signing back in lets achievements, the leaderboard
		// and sharing go through.
		GameRun run = Start("wait 3;tap " + Hud + "/BtnMenu;wait 0.1;tap " + Community(4) + ";show;tap " + Community(2) + ";tap " + Community(4) + ";tap " + Community(2) + ";tap " + Community(3) + ";tap " + Community(1));
		Assert.Equal("\"Link\"", At(run.Show(), Community(4) + "/Label"));
		string[] taps = run.Output.Split("> tap").Skip(2).ToArray();
		Assert.Contains("signin: signed out", taps[0]);
		Assert.DoesNotContain("signin:", taps[1]);
		Assert.Contains("signin: signed in", taps[2]);
		Assert.Contains("signin: show achievements", taps[3]);
		Assert.Contains("adbrix: retention Achievement", taps[3]);
		Assert.Contains("signin: show leaderboard", taps[4]);
		Assert.Contains("share: Insect Defence", taps[5]);
		Assert.Contains("adbrix: retention Share1", taps[5]);
	}

	[Fact]
	public void RewardBoxDropsAndTheVideoPaysCash()
	{
		// After 200 seconds a box has dropped. Declining keeps it; accepting the video adds the 20
		// cash offered and removes the box.
		GameRun run = Start("wait 200;show;tap " + Hud + "/RewardBox;wait 0.1;show;tap " + Alarm + "/BtnNo;show;tap " + Hud + "/RewardBox;wait 0.1;tap " + Alarm + "/BtnYes;wait 0.1;show",
			Returning("Rank0=3", "RankTimer0=5000", "Level0=500"));
		Assert.Equal("[icon_box]", At(run.Show(0), Hud + "/RewardBox"));
		Assert.Equal("\"20\"", At(run.Show(1), Alarm + "/Reward/Label"));
		Assert.Equal("[icon_box]", At(run.Show(2), Hud + "/RewardBox"));
		Assert.Equal(int.Parse(At(run.Show(0), Token("Cash")).Trim('"')) + 20, int.Parse(At(run.Show(3), Token("Cash")).Trim('"')));
		Assert.Null(At(run.Show(3), Hud + "/RewardBox"));
		Assert.Contains("adbrix: retention AD_video_diamond1", run.Output);
	}

	[Fact]
	public void TimedAdsShowOnTheirIntervalsAndOnResume()
	{
		GameRun run = Start("wait 3;pause;resume;wait 0.1;wait 296;wait 5");
		// A pause and resume shows the resume interstitial before the long wait. Up to 299.1
		// seconds no popup ad appears, but one does within the next 5 seconds.
		Assert.Contains("interstitial shown (YOUR_ADMOB_RESUME_AD_UNIT_ID)", run.Output.Split("> resume")[1].Split("> wait 296")[0]);
		string[] parts = run.Output.Split("> wait 5");
		Assert.DoesNotContain("POPUP", parts[0]);
		Assert.Contains("interstitial shown (YOUR_ADMOB_POPUP_AD_UNIT_ID)", parts[1]);
		// The banner shows at start and then every 45 seconds: 300/45 is 6 in integer division, so
		// 7 banners appear before the last wait.
		Assert.Equal(1 + 300 / 45, parts[0].Split("ad: banner shown").Length - 1);
	}

	[Fact]
	public void BackKeyClosesPanesThenAsksToQuit()
	{
		// The first back press closes the menu and the second asks to quit; No dismisses the
		// question, and after Yes the process ends, so the game never echoes the following "wait
		// 1".
		GameRun run = Start("wait 3;tap " + Hud + "/BtnMenu;wait 0.1;back;show;back;wait 0.1;show;tap " + Alarm + "/BtnNo;back;tap " + Alarm + "/BtnYes;wait 0.1;wait 1;show");
		Assert.Null(At(run.Show(0), Menu));
		Assert.Equal("\"Quit the game?\"", At(run.Show(1), Alarm + "/Desc/Label"));
		Assert.Contains("application: quit", run.Output);
		Assert.DoesNotContain("> wait 1", run.Output);
	}

	[Fact]
	public void MilestonesAreReportedOnFirstReach()
	{
		// Reaching wave 30 for the first time reports the achievement as complete and logs
		// Stage30.
		GameRun run = Start("wait 40", Returning("Wave=30", "MaxWave=29", "Rank0=3", "RankTimer0=5000", "Level0=500"));
		Assert.Contains("signin: report progress ACHIEVEMENT_ID_STAGE30 100", run.Output);
		Assert.Contains("adbrix: retention Stage30", run.Output);

		// Starting at wave 901 with a best of 899, the Stage900 milestone is still reported within
		// 3 seconds.
		GameRun last = Start("wait 3", Returning("Wave=901", "MaxWave=899"));
		Assert.Contains("adbrix: retention Stage900", last.Output);
	}
}
