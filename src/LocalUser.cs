/*
 * Holds the player's persistent profile and wires up the game scene. On Start it finds each scene
 * manager by object name, then loads the profile from PlayerPrefs or creates and saves a fresh
 * one. Next it shifts layout roots by the screen offset and initializes the managers in a fixed
 * order. Currency, counters, settings and the hero dictionary live here, while wave and reward
 * progress are read into and written from PlayManager's static fields. Each Save method writes one
 * group of PlayerPrefs keys and SaveUser writes them all, so key names must match between the load
 * and save sides.
 */
using UnityEngine;
using System.Collections.Generic;

using System;


public class LocalUser : Singleton<LocalUser>
{
    /// <summary>
    /// These static manager references are null until Start assigns them.
    /// </summary>
    public static PlayManager gPlayMgr;
    public static ControlManager gControlMgr;
    public static UIHeroController gHeroCtrl;
    public static ParticleController gParticleCtrl;
    public static HudController gHudCtrl;
    public static CameraShake gUICameraShake;
    public static SoundManager gSoundMgr;
    public static GPGSManager gGPGSMgr;
    public static AdManager gAdMgr;

    /// <summary>
    /// Usage counters, persisted by SaveAnalysis and read back in LoadUser.
    /// </summary>
    int _cntReset;
    int _cntAdCash;
    int _cntAdInterstitial;
    int _cntShare;
    int _cntShowAchievement;
    int _cntShowLeaderboard;
    int _level;
    int _cash;
    int _medal;
    int _gold;
    int _maxWave;
    /// <summary>
    /// Holds a GameCommon.eLanguage value as an int, while PlayerPrefs keeps it as a language name
    /// string.
    /// </summary>
    int _language;
    bool _googleLogin;
    bool _sound;
    bool _bgm;
    

    /// <summary>
    /// Static, so Heroes, GetHero and SetHero all share one dictionary keyed by hero index. The
    /// Save methods expect keys 0 to Count - 1 with no gaps.
    /// </summary>
    static Dictionary<GameCommon.eHero, GameStruct.HeroData> _heroes = new Dictionary<GameCommon.eHero, GameStruct.HeroData>();

    public static float _screenOffsetY;
    /// <summary>
    /// Reference resolution that Login.ApplyScreenOffset measures the screen's aspect against.
    /// </summary>
    public const float _screenStandardWidth = 720.0f;
    public const float _screenStandardHeight = 1280.0f;

    protected LocalUser()
    {
    }

    void Start()
    {
        // Lookups are by exact scene object name. Find returns null for a missing or inactive
        // object, and the GetComponent call would then throw.
        gPlayMgr = GameObject.Find("PlayManager").GetComponent<PlayManager>();
        gControlMgr = GameObject.Find("ControlManager").GetComponent<ControlManager>();
        gHeroCtrl = GameObject.Find("UIHeroController").GetComponent<UIHeroController>();
        gParticleCtrl = GameObject.Find("ParticleController").GetComponent<ParticleController>();
        gHudCtrl = GameObject.Find("HudController").GetComponent<HudController>();
        gUICameraShake = GameObject.Find("UICamera").GetComponent<CameraShake>();
        gSoundMgr = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        gGPGSMgr = GameObject.Find("GPGSManager").GetComponent<GPGSManager>();
        gAdMgr = GameObject.Find("AdManager").GetComponent<AdManager>();
        
        gUICameraShake.enabled = false;

        // GetInt returns 0 for a missing key, so a first launch takes the CreateUser path, which
        // sets Init to 1 for later launches.
        if (PlayerPrefs.GetInt("Init") > 0)
            LoadUser();
        else
            CreateUser();

        // 깜박이는 것을 방지하기 위해 각 스크립트의 적용여부가 나타나는 시기를 조정한다. !중요
        bool isTop = false;
        // The ad controller is offset as a bottom element (twice the offset, added), and the
        // managers below are offset as top elements.
        GameObject objAdCtrl = GameObject.Find("UIAdController");
        Login.ApplyScreenOffset(objAdCtrl, isTop);

        isTop = true;
        Login.ApplyScreenOffset(gPlayMgr, isTop);
        Login.ApplyScreenOffset(gControlMgr, isTop);
        Login.ApplyScreenOffset(gParticleCtrl, isTop);
        Login.ApplyScreenOffset(gHudCtrl, isTop);

        // Managers are initialized only after the profile is loaded, so they see the restored
        // PlayManager._wave and hero data.
        gParticleCtrl.Init();
        gHudCtrl.Init();

        HudWave.Init();
        gHeroCtrl.Init();

        gPlayMgr.Init();

        gControlMgr.Init();
        gSoundMgr.Init();
        gAdMgr.Init();

        // Mirrors a social session that is already authenticated into GPGSManager.bLogin and
        // GoogleLogin; otherwise both keep their current values.
        if (Social.localUser.authenticated)
        {
            gGPGSMgr.bLogin = true;
            Singleton<LocalUser>.Instance.GoogleLogin = true;
        }

        // Applied last, so Localization uses the language just loaded or chosen in CreateUser.
        SetLanguage();
    }

    public int CntReset
    {
        get { return _cntReset; }
        set { _cntReset = value; }
    }

    public int CntAdCash
    {
        get { return _cntAdCash; }
        set { _cntAdCash = value; }
    }

    public int CntAdInterstitial
    {
        get { return _cntAdInterstitial; }
        set { _cntAdInterstitial = value; }
    }

    public int CntShare
    {
        get { return _cntShare; }
        set { _cntShare = value; }
    }

    public int CntShowAchievement
    {
        get { return _cntShowAchievement; }
        set { _cntShowAchievement = value; }
    }

    public int CntShowLeaderboard
    {
        get { return _cntShowLeaderboard; }
        set { _cntShowLeaderboard = value; }
    }

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    public int Cash
    {
        get { return _cash; }
        set { _cash = value; }
    }

    public int Medal
    {
        get { return _medal; }
        set { _medal = value; }
    }

    public int Gold
    {
        get { return _gold; }
        set { _gold = value; }
    }

    public int MaxWave
    {
        get { return _maxWave; }
        set { _maxWave = value; }
    }

    public bool GoogleLogin
    {
        get { return _googleLogin; }
        set { _googleLogin = value; }
    }

    public bool Sound
    {
        get { return _sound; }
        set { _sound = value; }
    }

    public bool Bgm
    {
        get { return _bgm; }
        set { _bgm = value; }
    }

    public int Language
    {
        get { return _language; }
        set { _language = value; }
    }

    /// <summary>
    /// Exposes the static dictionary itself; setting it replaces the dictionary for every caller.
    /// </summary>
    public Dictionary<GameCommon.eHero, GameStruct.HeroData> Heroes
    {
        get { return _heroes; }
        set { _heroes = value; }
    }

    public static GameStruct.HeroData GetHero(GameCommon.eHero index)
    {
        // The indexer throws KeyNotFoundException when the hero is not in the dictionary.
        return _heroes[index];
    }

    public static void SetHero(GameCommon.eHero index, GameStruct.HeroData hero)
    {
        // Adds the hero or replaces an existing entry, unlike the Add in OnUnlockUnit.
        _heroes[index] = hero;
    }

    void SetUser(int level, int cash, int medal, int gold, Dictionary<GameCommon.eHero, GameStruct.HeroData> heroes)
    {
        _level = level;
        _cash = cash;
        _medal = medal;
        _gold = gold;
        // Keeps the given dictionary reference, not a copy.
        _heroes = heroes;
    }

    /// <summary>
    /// First-launch defaults: both audio flags on, language from the device (Korean stays Korean,
    /// anything else becomes English), 10 cash, wave 1 and zeroed rewards.
    /// </summary>
    void CreateUser()
    {
        _sound = _bgm = true;

        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                _language = (int)GameCommon.eLanguage.english;
                break;
            case SystemLanguage.Korean:
                _language = (int)GameCommon.eLanguage.korean;
                break;
            default:
                _language = (int)GameCommon.eLanguage.english;
                break;
        }

        _cash = 10;
        _medal = 0;
        _gold = 0;
        _maxWave = 0;
        PlayManager._wave = 1;
        PlayManager._rewardCash = 0;
        PlayManager._rewardMedal = 0;
        PlayManager._lastCashRewardWave = 0;
        PlayManager._lastMedalRewardWave = 0;
        PlayManager._elapsedWaveTime = 50;
        PlayManager._medalBuff = 0;

        {
            // Only the first hero is created, from fixed DbHero values, and it is keyed by its own
            // Index.
            GameStruct.HeroData hero = new GameStruct.HeroData();
            DataStruct.DbHero dbHero = new DataStruct.DbHero();
            dbHero.Indata(0, 0, 0, 1, 0, 0.0f);
            
            hero.LoadFromDb(dbHero);
            _heroes.Add((GameCommon.eHero)hero.Index, hero);
        }

        // The flag is written before saving, so the next Start takes the LoadUser path.
        PlayerPrefs.SetInt("Init", 1);
        // true skips gHeroCtrl.OnSaveHero inside SaveHeroRank, because in Start this runs before
        // gHeroCtrl.Init.
        SaveUser(true);
    }

    /// <summary>
    /// Restores the profile from PlayerPrefs, the inverse of SaveUser. Missing keys read as 0 or
    /// 0f, so a missing Sound or Bgm loads as off.
    /// </summary>
    void LoadUser()
    {
        _sound = PlayerPrefs.GetInt("Sound").Equals(0) ? false : true;
        _bgm = PlayerPrefs.GetInt("Bgm").Equals(0) ? false : true;
        {
            string str = PlayerPrefs.GetString("Language");
            // Language is stored as a name; unknown names fall back to English, which matches the
            // mapping in SaveSetting.
            switch (str)
            {
                case "English":
                    _language = (int)GameCommon.eLanguage.english;
                    break;
                case "Korean":
                    _language = (int)GameCommon.eLanguage.korean;
                    break;
                default:
                    _language = (int)GameCommon.eLanguage.english;
                    break;
            }
        }

        _cntReset = PlayerPrefs.GetInt("CntReset");
        _cntAdCash = PlayerPrefs.GetInt("CntAdCash");
        _cntAdInterstitial = PlayerPrefs.GetInt("CntAdInterstitial");
        _cntShare = PlayerPrefs.GetInt("CntShare");
        _cntShowAchievement = PlayerPrefs.GetInt("CntShowAchievement");
        _cntShowLeaderboard = PlayerPrefs.GetInt("CntShowLeaderboard");

        _cash = PlayerPrefs.GetInt("Cash");
        _medal = PlayerPrefs.GetInt("Medal");
        _gold = PlayerPrefs.GetInt("Gold");

        PlayManager._medalBuff = PlayerPrefs.GetFloat("MedalBuff");

        _maxWave = PlayerPrefs.GetInt("MaxWave");
        PlayManager._wave = PlayerPrefs.GetInt("Wave");

        PlayManager._rewardCash = PlayerPrefs.GetInt("RewardCash");
        PlayManager._rewardMedal = PlayerPrefs.GetInt("RewardMedal");
        PlayManager._lastCashRewardWave = PlayerPrefs.GetInt("LastCashRewardWave");
        PlayManager._lastMedalRewardWave = PlayerPrefs.GetInt("LastMedalRewardWave");
        PlayManager._elapsedWaveTime = PlayerPrefs.GetFloat("ElapsedWaveTime");

        // Hero 0 is always loaded, with 0 for any missing key; other heroes load only when their
        // Rank key exists.
        GameStruct.HeroData hero = new GameStruct.HeroData();
        DataStruct.DbHero dbHero = new DataStruct.DbHero();
        dbHero.Indata(0, 0, PlayerPrefs.GetInt("Rank0"), PlayerPrefs.GetInt("Level0"), PlayerPrefs.GetInt("Honor0"), PlayerPrefs.GetFloat("RankTimer0"));
        hero.LoadFromDb(dbHero);
        _heroes.Add((GameCommon.eHero)hero.Index, hero);

        // Keys are Rank, Level, Honor and RankTimer with the hero index appended, e.g. Rank2, the
        // same scheme the Save methods write.
        for (int i = 1; i < (int)GameCommon.eHero.cnt; i++)
        {
            if (PlayerPrefs.HasKey("Rank" + i.ToString()))
            {
                dbHero.Indata(i, 1, PlayerPrefs.GetInt("Rank" + i.ToString()), PlayerPrefs.GetInt("Level" + i.ToString()), PlayerPrefs.GetInt("Honor" + i.ToString()), PlayerPrefs.GetFloat("RankTimer" + i.ToString()));
                hero.LoadFromDb(dbHero);
                _heroes.Add((GameCommon.eHero)i, hero);
            }
        }
    }

    /// <summary>
    /// Writes every group; isCreatedUser affects only SaveHeroRank.
    /// </summary>
    public void SaveUser(bool isCreatedUser = false)
    {
        SaveToken();
        SaveWave();
        SaveHeroHonor();
        SaveHeroLevel();
        SaveHeroRank(isCreatedUser);
        SaveSetting();
        SaveAnalysis();
    }

    /// <summary>
    /// Bools are stored as 1 or 0 and the language as a name string, as LoadUser expects.
    /// </summary>
    public void SaveSetting()
    {
        int sound, bgm;
        string language = string.Empty;

        sound = _sound ? 1 : 0;
        bgm = _bgm ? 1 : 0;
        
        switch (_language)
        {
            case (int)GameCommon.eLanguage.english:
                language = "English";
                break;
            case (int)GameCommon.eLanguage.korean:
                language = "Korean";
                break;
            default:
                language = "English";
                break;
        }

        PlayerPrefs.SetInt("Sound", sound);
        PlayerPrefs.SetInt("Bgm", bgm);
        PlayerPrefs.SetString("Language", language);
    }

    public void SaveAnalysis()
    {
        PlayerPrefs.SetInt("CntReset", _cntReset);
        PlayerPrefs.SetInt("CntAdCash", _cntAdCash);
        PlayerPrefs.SetInt("CntAdInterstitial", _cntAdInterstitial);
        PlayerPrefs.SetInt("CntShare", _cntShare);
        PlayerPrefs.SetInt("CntShowAchievement", _cntShowAchievement);
        PlayerPrefs.SetInt("CntShowLeaderboard", _cntShowLeaderboard);
    }

    public void SaveToken()
    {
        PlayerPrefs.SetInt("Cash", _cash);
        PlayerPrefs.SetInt("Medal", _medal);
        PlayerPrefs.SetInt("Gold", _gold);
        PlayerPrefs.SetFloat("MedalBuff", PlayManager._medalBuff);
    }

    /// <summary>
    /// Each hero i is read with GetHero, so indices 0 to Count - 1 must all be present. With three
    /// heroes this writes Rank0 to Rank2 and RankTimer0 to RankTimer2, calling OnSaveHero between
    /// the two writes unless isCreatedUser is set.
    /// </summary>
    public void SaveHeroRank(bool isCreatedUser = false)
    {
        for (int i = 0; i < _heroes.Count; ++i)
        {
            PlayerPrefs.SetInt("Rank" + i.ToString(), (int)GetHero((GameCommon.eHero)i).Rank);

            if (!isCreatedUser)
                gHeroCtrl.OnSaveHero((GameCommon.eHero)i);

            PlayerPrefs.SetFloat("RankTimer" + i.ToString(), GetHero((GameCommon.eHero)i).RankTimer);
        }
    }

    /// <summary>
    /// Same index walk as SaveHeroRank, writing Level0, Level1 and so on.
    /// </summary>
    public void SaveHeroLevel()
    {
        for (int i = 0; i < _heroes.Count; ++i)
        {
            PlayerPrefs.SetInt("Level" + i.ToString(), GetHero((GameCommon.eHero)i).Level);
        }
    }

    public void SaveHeroHonor()
    {
        for (int i = 0; i < _heroes.Count; ++i)
        {
            PlayerPrefs.SetInt("Honor" + i.ToString(), GetHero((GameCommon.eHero)i).Honor);
        }
    }

    /// <summary>
    /// Wave progress lives in PlayManager's static fields; these key names match LoadUser.
    /// </summary>
    public void SaveWave()
    {
        PlayerPrefs.SetInt("MaxWave", _maxWave);
        PlayerPrefs.SetInt("Wave", PlayManager._wave);
        PlayerPrefs.SetInt("RewardCash", PlayManager._rewardCash);
        PlayerPrefs.SetInt("RewardMedal", PlayManager._rewardMedal);
        PlayerPrefs.SetInt("LastCashRewardWave", PlayManager._lastCashRewardWave);
        PlayerPrefs.SetInt("LastMedalRewardWave", PlayManager._lastMedalRewardWave);
        PlayerPrefs.SetFloat("ElapsedWaveTime", PlayManager._elapsedWaveTime);
    }

    public void OnUnlockUnit(GameStruct.HeroData pData)
    {
        // Dictionary.Add throws ArgumentException if the hero is already present, so each hero can
        // be unlocked only once.
        _heroes.Add((GameCommon.eHero)pData.Index, pData);

        // The managers are notified after the entry exists, so they can look the hero up through
        // GetHero.
        gPlayMgr.OnUnlockHero((GameCommon.eHero)pData.Index);
        gHeroCtrl.OnUnlockHero((GameCommon.eHero)pData.Index);
        gControlMgr.OnChangedHero();

        string eventKey = string.Empty;

        // Only minion_0 to minion_3 map to analytics event names, Unit1_add to Unit4_add.
        switch ((GameCommon.eHero)pData.Index)
        {
            case GameCommon.eHero.minion_0:
                eventKey = "Unit1_add";
                break;
            case GameCommon.eHero.minion_1:
                eventKey = "Unit2_add";
                break;
            case GameCommon.eHero.minion_2:
                eventKey = "Unit3_add";
                break;
            case GameCommon.eHero.minion_3:
                eventKey = "Unit4_add";
                break;
        }

        // 이벤트 수집
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(eventKey);
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(eventKey);

        // false keeps the OnSaveHero callback for each hero.
        SaveUser(false);
    }
    
    /// <summary>
    /// Maps the stored int to Localization's language name, using English for any unknown value.
    /// </summary>
    public void SetLanguage()
    {
        switch (Instance.Language)
        {
            case (int)GameCommon.eLanguage.english:
                Localization.language = "English";
                break;
            case (int)GameCommon.eLanguage.korean:
                Localization.language = "Korean";
                break;
            default:
                Localization.language = "English";
                break;
        }
    }

    /// <summary>
    /// Toggles each label off and on, which runs its disable and enable handlers. Only labels
    /// active under this object are found, because GetComponentsInChildren skips inactive ones by
    /// default.
    /// </summary>
    public static void RefreshDynamicFontLabels()
    {
        UILabel[] labels = Instance.GetComponentsInChildren<UILabel>();

        for (int i = 0; i < labels.Length; ++i)
        {
            labels[i].gameObject.SetActive(false);
            labels[i].gameObject.SetActive(true);
        }
    }
}
