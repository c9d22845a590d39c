// The start's scene builders: the objects of scene 0 (login) and scene 1 (play) that the scripts find by
// name or path, with the components they take from them, placed so that play works and wired as the
// Unity scenes are.
using System;
using UnityEngine;
using Spine.Unity;
using SeventyOneSquared;

public static class Scenes
{
	public static void Build(int index)
	{
		if (index == 0) BuildLogin();
		else BuildPlay();
		Console.WriteLine("scene: " + (index == 0 ? "login" : "play"));
	}

	static GameObject Obj(string name, GameObject parent, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static GameObject Sprite(string name, GameObject parent, string sprite, float x = 0f, float y = 0f)
	{
		GameObject go = Obj(name, parent, x, y);
		Add<UISprite>(go).spriteName = sprite;
		return go;
	}

	static GameObject Label(string name, GameObject parent, string text = "", string key = null)
	{
		GameObject go = Obj(name, parent);
		Add<UILabel>(go).text = text;
		if (key != null) Add<UILocalize>(go).key = key;
		return go;
	}

	static void OnClick(GameObject go, MonoBehaviour target, string method)
	{
		UIButton button = go.GetComponent<UIButton>() ?? Add<UIButton>(go);
		EventDelegate.Add(button.onClick, new EventDelegate(target, method));
	}

	static GameObject Button(string name, GameObject parent, string sprite, MonoBehaviour target, string method, float x = 0f, float y = 0f)
	{
		GameObject go = Sprite(name, parent, sprite, x, y);
		OnClick(go, target, method);
		return go;
	}

	static T Tween<T>(GameObject go, float duration, MonoBehaviour target = null, string method = null) where T : UITweener
	{
		T tween = Add<T>(go);
		tween.duration = duration;
		if (target != null) EventDelegate.Add(tween.onFinished, new EventDelegate(target, method));
		return tween;
	}

	static AudioClip Clip(string name) { return (AudioClip)Resources.Load("_Audio/" + name); }

	static void BuildLogin()
	{
		Add<Login>(Obj("Login", null));
		LoginManager manager = Add<LoginManager>(Obj("LoginManager", null));
		Add<AudioSource>(manager.gameObject).clip = Clip("bgm_init");
		GameObject sound = Obj("SoundManager", null);
		Add<AudioSource>(sound);
		Add<SoundManager>(sound);
		Add<GPGSManager>(Obj("GPGSManager", null));

		GameObject root = Obj("UI Root", null);
		Sprite("Bg", root, "bgCI");
		Add<AudioSource>(Button("LoginGoogle", root, "btn_login_google", manager, "CallbackLoginGoogle", 0f, -400f)).clip = Clip("login");
		Add<AudioSource>(Button("LoginGuest", root, "btn_login_guest", manager, "CallbackLoginGuest", 0f, -500f)).clip = Clip("login");
		Add<AudioSource>(Button("LoginApple", root, "btn_login_apple", manager, "CallbackLoginIOS", 0f, -600f)).clip = Clip("login");
	}

	static void BuildPlay()
	{
		Add<LocalUser>(Obj("LocalUser", null));
		BuildBattle();

		GameObject particles = Obj("ParticleController", null);
		ParticleController particleCtrl = Add<ParticleController>(particles);
		foreach (string fx in new[] { "EffectUpgrade", "EffectXFocus", "EffectWaveClear", "EffectRankReady", "EffectRankUpgrade" })
			Add<PDUnity>(Obj(fx, particles));
		GameObject gold = Obj("EffectGetGold", particles);
		Add<GetGold>(gold);
		Add<Rigidbody2D>(gold).gravityScale = 0.05f;
		Add<GetCash>(Obj("EffectGetCash", particles));
		Add<GetMedal>(Obj("EffectGetMedal", particles));
		Add<GetBox>(Obj("EffectGetBox", particles));

		GameObject sound = Obj("SoundManager", null);
		Add<AudioSource>(sound);
		Add<SoundManager>(sound);
		Add<GPGSManager>(Obj("GPGSManager", null));
		Add<AdManager>(Obj("AdManager", null));
		Add<UIAdController>(Obj("UIAdController", null));

		// NGUI's root scales 1280 pixels of height to 2 world units.
		GameObject root = Obj("UI Root", null);
		root.transform.localScale = new Vector3(2f / 1280f, 2f / 1280f, 1f);
		Add<CameraShake>(Obj("UICamera", root));
		BuildTokens(root);
		BuildHud(root);
		BuildHeroList(root);
	}

	static void BuildBattle()
	{
		GameObject play = Obj("PlayManager", null);
		Add<PlayManager>(play);
		Add<SpriteRenderer>(Obj("env_bg", play)).sprite = (UnityEngine.Sprite)Resources.Load("_Environment/env_0", typeof(UnityEngine.Sprite));
		Add<SkeletonAnimation>(Obj("Wall", play, 0.2f, 0f));

		// Heroes stand right of the enemies' walk (x -0.55 to 0.16) and shoot left; the minions' rows
		// cover the six lanes below y 0.
		GameObject aforce = Obj("Aforce", play, 0.45f, 0f);
		Add<SkeletonAnimation>(aforce);
		Add<Aforce>(aforce);
		GameObject minion = Obj("Minion", play, 0.35f, -0.15f);
		Add<SkeletonAnimation>(minion);
		Add<Minion>(minion);
		GameObject projectile = Obj("Projectile", play);
		Add<SpriteRenderer>(projectile);
		Add<Collider2D>(projectile).size = new Vector2(0.02f, 0.02f);
		Add<Projectile>(projectile);

		EnemyPrefab<EnemyAnt>("EnemyAnt", play);
		EnemyPrefab<EnemyMantis>("EnemyMantis", play);
		EnemyPrefab<EnemyBeetler>("EnemyBeetler", play);
		EnemyPrefab<EnemyDungster>("EnemyDungster", play);

		GameObject fx = Obj("Fx", play);
		Add<Fx>(fx);
		foreach (string name in new[] { "FxEnemyDie", "FxHeal", "FxHealAura" }) Add<PDUnity>(Obj(name, fx));
	}

	static void EnemyPrefab<T>(string name, GameObject parent) where T : Enemy
	{
		// Lane 0 is y 0 and lane 5 is y -0.25; enemies start at the left edge. The collider spans
		// the heights that the shots of a hero in this lane fly at.
		GameObject enemy = Obj(name, parent, -0.6f, 0f);
		enemy.tag = "Enemy";
		Add<SkeletonAnimation>(enemy);
		Collider2D collider = Add<Collider2D>(enemy);
		collider.offset = new Vector2(0f, 0.07f);
		collider.size = new Vector2(0.08f, 0.2f);
		Add<T>(enemy);
	}

	static void BuildTokens(GameObject root)
	{
		GameObject control = Obj("ControlManager", root);
		Add<ControlManager>(control);
		GameObject token = Obj("Token", control, -300f, 600f);
		foreach (string name in new[] { "Cash", "Medal", "Gold" })
		{
			GameObject cell = Sprite(name, token, "bg_token", token.transform.childCount * 150f, 0f);
			Tween<TweenScale>(Label("Val", cell), 0.2f);
			Tween<TweenScale>(Sprite("Icon", cell, "icon_" + name.ToLower()), 0.2f);
			if (name == "Cash") Add<TokenCash>(cell);
			if (name == "Gold") Add<TokenGold>(cell);
		}
		GameObject buff = Sprite("MedalBuff", token, "icon_buff");
		Label("Label", buff);

		GameObject broadcast = Sprite("Broadcast", control, "bg_broadcast");
		Tween<TweenPosition>(Label("Label", broadcast, "", ""), 0.5f);
	}

	static void BuildHud(GameObject root)
	{
		GameObject hud = Obj("HudController", root);
		HudController hudCtrl = Add<HudController>(hud);
		Sprite("HpGauge", hud, "gauge_hp");
		foreach (string name in new[] { "HudDamageVal", "HudGoldVal" })
		{
			GameObject val = Label(name, hud);
			MonoBehaviour listener = name == "HudDamageVal" ? (MonoBehaviour)Add<HudDamageVal>(val) : Add<HudGoldVal>(val);
			Tween<TweenScale>(val, 0.3f);
			Tween<TweenAlpha>(val, 1f, listener, "OnFinish");
		}
		GameObject btnAdventure = Button("BtnAdventure", hud, "btn_purple", hudCtrl, "CallbackBtnAdventure", 300f, 500f);
		Tween<TweenScale>(btnAdventure, 0.2f);
		Add<BtnAdventure>(btnAdventure);
		Button("BtnMenu", hud, "btn_purple", hudCtrl, "CallbackBtnMenu", 300f, 580f);
		Add<UISpriteAnimation>(Button("RewardBox", hud, "icon_box", hudCtrl, "CallbackRewardBox", 250f, 400f));

		GameObject sign = Sprite("Sign", hud, "bg_sign");
		HudSign hudSign = Add<HudSign>(sign);
		Tween<TweenHeight>(sign, 0.2f, hudSign, "OnFinishSignTween");
		Tween<TweenScale>(Label("Type", sign, "", ""), 0.2f, hudSign, "OnFinishTypeTween");
		Tween<TweenScale>(Label("Name", sign, "", ""), 0.2f, hudSign, "OnFinished");

		GameObject wave = Obj("Wave", hud);
		foreach (string name in new[] { "Prev", "Cur", "Next" }) Label("Label", Sprite(name, wave, "wave_not"));
		Label("Label", Sprite("WaveGauge", wave, "gauge_wave"), "", "");

		BuildAdventure(hud);
		BuildMenu(hud);
		BuildAlarm(hud);
		BuildHeroInfo(hud);

		GameObject reset = Sprite("ResetScene", hud, "bg_reset", 1000f, 0f);
		Add<ResetScene>(reset);
		Sprite("progress", reset, "gauge_reset");
		GameObject fade = Sprite("FadeScene", hud, "bg_fade", 1000f, 0f);
		Tween<TweenAlpha>(fade, 0.5f);
		Add<FadeScene>(fade);
		Tween<TweenPosition>(Sprite("illust", fade, "illust_map"), 2f);
	}

	static void BuildAdventure(GameObject hud)
	{
		GameObject pane = Sprite("UIAdventureController", hud, "bg_pane", 1000f, 0f);
		UIAdventureController adventure = Add<UIAdventureController>(pane);
		Label("Label", Sprite("RewardMedal", pane, "icon_medal"));
		Label("Label", Sprite("RewardCash", pane, "icon_cash"));
		Button("Reset", pane, "btn_yellow", adventure, "CallbackReset");
		Button("BtnClose", pane, "btn_close", adventure, "CallbackClose");
		GameObject cell = Sprite("UIClear", Obj("GridClear", pane), "prefab_tile_grey");
		((RectTransform)cell.transform).rect = new Rect(0f, 0f, 600f, 40f);
		Tween<TweenAlpha>(cell, 0f);
		Label("Label", Sprite("Wave", cell, "wave_not"));
		Sprite("Check", cell, "icon_check");
		Label("Cash", cell);
		Label("MedalBuff", cell);
	}

	static void BuildMenu(GameObject hud)
	{
		GameObject pane = Sprite("UIMenuController", hud, "bg_pane", 1000f, 0f);
		UIMenuController menu = Add<UIMenuController>(pane);
		Label("Title", pane, "", "menuTitle");
		Label("Label", Obj("SubtitleCommunity", pane), "", "menuSubCommunity");
		Label("Label", Obj("SubtitleSetting", pane), "", "menuSubSetting");
		Button("BtnClose", pane, "btn_close", menu, "CallbackClose");
		foreach (string category in new[] { "Community", "Setting" })
		{
			GameObject cell = Obj("UIMenuItem_" + category, Obj("Grid" + category, pane));
			((RectTransform)cell.transform).rect = new Rect(0f, 0f, 600f, 100f);
			Label("Label", Obj("Bg", Sprite("Icon", cell, "icon_menu")), "", "");
			Label("Label", Sprite("Select", cell, "btn_yellow"), "", "");
			Add<UIButton>(cell.transform.Find("Select").gameObject);
		}
	}

	static void BuildAlarm(GameObject hud)
	{
		GameObject pane = Obj("AlarmPane", hud, 1000f, 0f);
		AlarmPane alarm = Add<AlarmPane>(pane);
		Sprite("Bg", pane, "bg_alarm");
		Sprite("BgBig", pane, "bg_alarm_big");
		Label("Label", Obj("Desc", pane), "", "alarmAdDesc");
		Label("Label", Sprite("Reward", pane, "icon_cash"));
		Sprite("AlarmRewardBox", pane, "icon_box");
		Button("BtnYes", pane, "btn_yes", alarm, "Confirm");
		Button("BtnNo", pane, "btn_no", alarm, "Cancel");
		Button("BtnClose", pane, "btn_close", alarm, "Close");
	}

	static void BuildHeroInfo(GameObject hud)
	{
		GameObject pane = Sprite("HeroInfoPane", hud, "bg_pane", 1000f, 0f);
		HeroInfoPane info = Add<HeroInfoPane>(pane);
		GameObject fx = Sprite("FxIconRankUpgrade", Sprite("Illust", pane, "portrait_rockaat"), "icon_upgrade");
		Tween<TweenPosition>(fx, 0.5f, Add<FxIconRankUpgrade>(fx), "OnFinishTween");
		for (int i = 0; i < 4; ++i)
		{
			GameObject rank = Obj("UIHeroInfo" + i, pane);
			Label("Label", Obj("RankDamage", rank));
			Label("Label", Obj("RankAPS", rank));
			Sprite("Portrait", rank, "");
		}
		Label("Val", Obj("Honor", pane));
		GameObject effect = Obj("HonorEffect", pane);
		Label("Label", Obj("Honor", effect));
		Label("Label", Obj("Damage", effect));
		GameObject honor = Sprite("BtnUpgradeHonor", pane, "btn_yellow");
		OnClick(honor, Add<UpgradeHonor>(honor), "CallbackUpgradeHonor");
		Label("Label", honor);
		Button("BtnUpgradeRank", pane, "btn_yellow", info, "CallbackBtnUpgradeRank");
		Button("BtnClose", pane, "btn_close", info, "Close");
	}

	static void BuildHeroList(GameObject root)
	{
		GameObject list = Obj("UIHeroController", root);
		Add<UIHeroController>(list);
		GameObject row = Obj("UIHero", Obj("GridUIHero", list), 0f, -250f);
		((RectTransform)row.transform).rect = new Rect(0f, 0f, 700f, 100f);
		Add<UIHero>(row);

		GameObject portrait = Sprite("Portrait", row, "icon_rockaat_0");
		Add<Portrait>(portrait);
		OnClick(portrait, Add<UpgradeRank>(portrait), "CallbackUpgradeRank");
		Label("Label", portrait);
		GameObject level = Sprite("FxIconLevelUpgrade", portrait, "icon_upgrade");
		Tween<TweenPosition>(level, 0.5f, Add<FxIconLevelUpgrade>(level), "OnFinishTween");
		GameObject rank = Sprite("FxIconRankUpgrade", portrait, "icon_upgrade");
		Tween<TweenPosition>(rank, 0.5f, Add<FxIconRankUpgrade>(rank), "OnFinishTween");
		Sprite("Frame", portrait, "frame_rank_0");
		Sprite("Rank", portrait, "icon_rank_0");

		GameObject tooltip = Sprite("Tooltip", row, "bg_speech_grey");
		Tween<TweenAlpha>(tooltip, 0.3f);
		Tween<TweenPosition>(tooltip, 0.3f);
		Label("Label", tooltip, "", "");
		Label("Name", row, "", "");
		Label("Val", Obj("Stat", row));

		GameObject upgrade = Sprite("UpgradeLevel", row, "btn_yellow");
		OnClick(upgrade, Add<UpgradeLevel>(upgrade), "CallbackUpgradeLevel");
		Label("Label", upgrade);
		GameObject heroInfo = Sprite("HeroInfo", row, "btn_info");
		OnClick(heroInfo, Add<BtnHeroInfo>(heroInfo), "CallbackHeroInfo");
		Label("Val", Obj("Level", row));
		Label("Val", Obj("Honor", row));
		GameObject unlock = Sprite("UnlockUnit", row, "btn_yellow");
		OnClick(unlock, Add<UnlockUnit>(unlock), "CallbackUnlockUnit");
		Label("Label", unlock);
	}
}
