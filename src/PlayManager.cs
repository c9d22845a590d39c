/*
 * Runs the wave-based lane battle as a static state machine. A coroutine ticks every _fsmTime
 * seconds and calls the handler for the current _state. Init does the scene setup. After that,
 * play starts a wave and normal spawns enemies until enough kills. A plain wave then goes next →
 * nextBg, and a boss wave goes boss → nextMap → nextBg; nextBg resets the heroes and returns to
 * play. Timed steps park the machine in invoke and resume through Invoke callbacks, so handlers
 * never overlap. _cntKill and _bossAlive are only reset or set true here, so some other code must
 * change them for any wave to end.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Spine.Unity;

public class PlayManager : MonoBehaviour
{
    /// <summary>
    /// Only play, fail, normal, boss, next, nextMap and nextBg have a case in FSM. In init, begin,
    /// end and invoke the coroutine just waits until Init or an Invoke callback changes _state.
    /// </summary>
    private enum eState
    {
        init = 0, begin, play, fail, normal, boss, next, nextMap, nextBg, end, invoke
    }

    /// <summary>
    /// Filled by CreateHero. Dictionary.Add throws if a slot is already present, so each hero slot
    /// can be created only once while this dictionary lives.
    /// </summary>
    public static Dictionary<GameCommon.eHero, GameObject> _objHeroes = new Dictionary<GameCommon.eHero, GameObject>();

    /// <summary>
    /// Scene templates located by name in the Init methods and then deactivated. Clones are made
    /// from them, so they must stay in the scene.
    /// </summary>
    public static GameObject _prefabWall;
    public static GameObject _prefabAforce;
    public static GameObject _prefabMinion;

    /// <summary>
    /// _enemyType picks one of these four templates for both normal spawns and the boss.
    /// </summary>
    public static GameObject _prefabEnemyAnt;
    public static GameObject _prefabEnemyMantis;
    public static GameObject _prefabEnemyBeetler;
    public static GameObject _prefabEnemyDungster;
    public static GameObject _prefabProjectile;

    public static GameObject _prefabGold;
    public static GameObject _prefabCash;
    public static GameObject _prefabMedal;
    public static GameObject _prefabBox;

    /// <summary>
    /// Holds _wallCnt clones made by InitWalls. OnEnterNext and OnEnterNextBg animate all of them
    /// together.
    /// </summary>
    public static GameObject[] _walls;
    public static GameObject _fx;

    private const int _wallCnt = 7;
    /// <summary>
    /// Spawn points built in InitEnemies. Each lane sits 0.05 lower than the one before it and gets
    /// a smaller z: lane 0 has z 6 and lane 5 has z 1.
    /// </summary>
    public Vector3[] _lane;
    private const int _laneCnt = 6;

    /// <summary>
    /// Seconds between spawns for the current wave, picked in OnEnterPlay from how long the
    /// previous wave took.
    /// </summary>
    private float _timerGenEnemy = 2.0f;
    /// <summary>
    /// Not reset between waves, so a leftover fraction carries into the next wave's first spawn.
    /// </summary>
    private float _elapsedTimeGenEnemy;

    /// <summary>
    /// Counted in _fsmTime steps while in normal state only, so time spent fighting a boss is not
    /// included. OnEnterPlay reads it before zeroing it.
    /// </summary>
    public static float _elapsedWaveTime = 0.0f;

    /// <summary>
    /// Spawns made in the current wave; CheckGenEnemy stops at _maxGenEnemy.
    /// </summary>
    private int _cntGenEnemy = 0;
    public static int _cntKill = 0;
    private const int _maxGenEnemy = 20;

    /// <summary>
    /// Kill goal that ends the normal phase; its default equals _maxGenEnemy (20).
    /// </summary>
    public static int _killForClear = 20;

    /// <summary>
    /// Set true by GenBoss. OnEnterBoss waits each tick for it to become false.
    /// </summary>
    public static bool _bossAlive = false;
    public static bool _bossStage = false;
    /// <summary>
    /// OnEnterBegin subtracts one so that the first OnEnterPlay increment lands back on whatever
    /// value _wave held when Init ran.
    /// </summary>
    public static int _wave = 0;

    public static int _rewardMedal = 0;
    public static int _rewardCash = 0;
    /// <summary>
    /// Highest waves already paid; CheckAdventureReward compares them so the same wave does not pay
    /// cash twice.
    /// </summary>
    public static int _lastCashRewardWave = 0;
    public static int _lastMedalRewardWave = 0;

    /// <summary>
    /// Fraction added to the medal reward; for example, 0.5 adds half of the base amount.
    /// </summary>
    public static float _medalBuff = 0.0f;

    private SpriteRenderer _envBg;
    private Sprite _envSprite;
    /// <summary>
    /// Starting background position, restored when the map changes and in ResetWave.
    /// </summary>
    private static Vector3 _originalPos;

    /// <summary>
    /// Spawned enemies of the current wave. OnEnterPlay and OnEnterFail empty the list without
    /// touching the objects; only ResetWave calls ClearObject on each one first.
    /// </summary>
    public static List<GameObject> _enemy;

    /// <summary>
    /// FSM builds its WaitForSeconds once at start, so changing this later alters the timer
    /// increments but not the real tick rate.
    /// </summary>
    public static float _fsmTime = 0.1f;
    /// <summary>
    /// Static, so FailBoss and every instance share a single machine.
    /// </summary>
    private static eState _state = eState.init;

    private static Action<bool> wa;
    private static Action<bool> wb;

    /// <summary>
    /// Indexed by Projectile.eProjectile and filled in InitFx; Projectile.Start reads its sprite
    /// from here.
    /// </summary>
    public static Sprite[] projSprites;



    /// <summary>
    /// Caches the background and its start position, then starts the loop. The loop idles in init
    /// until Init is called.
    /// </summary>
    void Start()
    {
        _envBg = GameObject.Find("env_bg").GetComponent<SpriteRenderer>();
        _originalPos = _envBg.transform.position;

        StartCoroutine(FSM());
    }

    /// <summary>
    /// GameObject.Find returns only active objects, and the setup methods deactivate the templates
    /// they find. A second call would therefore find nothing, so Init is meant to run once.
    /// </summary>
    public void Init()
    {
        _state = eState.begin;
        OnEnterBegin();
    }

    /// <summary>
    /// Polls _state once per tick. Handlers chain by assigning the next state, and a state without
    /// a case simply waits.
    /// </summary>
    IEnumerator FSM()
    {
        WaitForSeconds waitSec = new WaitForSeconds(_fsmTime);
        while (true)
        {
            switch (_state)
            {
                case eState.play:
                    OnEnterPlay();
                    break;
                case eState.fail:
                    OnEnterFail();
                    break;
                case eState.normal:
                    OnEnterNormal();
                    break;
                case eState.boss:
                    OnEnterBoss();
                    break;
                case eState.next:
                    OnEnterNext();
                    break;
                case eState.nextMap:
                    OnEnterNextMap();
                    break;
                case eState.nextBg:
                    OnEnterNextBg();
                    break;
            }

            yield return waitSec;
        }
    }

    void OnEnterBegin()
    {
        InitWalls();
        InitHeroes();
        InitEnemies();
        InitFx();

        // Cancels the increment that OnEnterPlay performs on the next tick, so the loaded wave is
        // replayed rather than skipped.
        _wave -= 1;
        _state = eState.play;
    }

    /// <summary>
    /// Restarts the same wave after a boss failure: _wave, _bossStage and _timerGenEnemy are kept.
    /// Reaching the kill goal again therefore leads back to the boss. The list is emptied, but no
    /// enemy object is removed here.
    /// </summary>
    void OnEnterFail()
    {
        _cntGenEnemy = 0;
        _cntKill = 0;

        _enemy.Clear();

        string waveName;
        string waveNameKey;
        HudWave.Refresh(false, out waveName, out waveNameKey);

        _elapsedWaveTime = 0.0f;
        _state = eState.normal;
    }

    /// <summary>
    /// Step one of a plain clear: all walls play "die", heroes move after 0.5 s, and EnterNextBg
    /// follows 2.5 s after that, about 3 s in total.
    /// </summary>
    void OnEnterNext()
    {
        _state = eState.invoke;

        for (int cnt = 0; cnt < _wallCnt; ++cnt)
        {
            SkeletonAnimation wallSkeleton = _walls[cnt].GetComponent<SkeletonAnimation>();
            wallSkeleton.state.SetAnimation(0, "die", false).timeScale = 1f;
        }
        Invoke("EnterNextHeroMove", 0.5f);
    }

    void EnterNextHeroMove()
    {
        // Walks slots from aforce up to the hero count. This assumes owned heroes occupy
        // consecutive eHero values starting at aforce.
        for (GameCommon.eHero eachHero = GameCommon.eHero.aforce; eachHero < (GameCommon.eHero)Singleton<LocalUser>.Instance.Heroes.Count; ++eachHero)
        {
            _objHeroes[eachHero].GetComponent<Hero>().PlayNextMove();
        }
        Invoke("EnterNextBg", 2.5f);
    }

    /// <summary>
    /// After a boss: the background is reset and the fade starts, ChangeMap runs at 2.5 s while the
    /// screen is covered, and EnterNextBg closes the fade at 3.5 s.
    /// </summary>
    void OnEnterNextMap()
    {
        _state = eState.invoke;

        _envBg.transform.position = _originalPos;

        HudController._fadeScene.Run();

        Invoke("ChangeMap", 2.5f);
        Invoke("EnterNextBg", 3.5f);
    }

    void ChangeMap()
    {
        // Next(0, 6) yields 0 to 5, so one of env_0 to env_5 is loaded from
        // Resources/_Environment. The as-cast gives null if the asset is missing.
        System.Random rnd = new System.Random();
        int mapIndex = rnd.Next(0, 6);
        string strEnvSprite = "env_" + mapIndex;
        _envSprite = Resources.Load("_Environment/" + strEnvSprite, typeof(Sprite)) as Sprite;
        _envBg.sprite = _envSprite;
    }

    /// <summary>
    /// Shared end of both clear paths and of ResetWave. It rebuilds walls and heroes, saves hero
    /// ranks, and resumes play, which starts the next wave.
    /// </summary>
    void OnEnterNextBg()
    {
        _state = eState.invoke;

        // _bossStage still describes the wave just cleared, because OnEnterPlay only updates it
        // afterwards. After a boss the background has already been reset for the new map, so it is
        // not scrolled.
        if (_bossStage == false)
        {
            Vector2 posEnvBg = _envBg.transform.localPosition;
            posEnvBg.x += 400.0f;
            _envBg.transform.localPosition = posEnvBg;
        }

        for (int cnt = 0; cnt < _wallCnt; ++cnt)
        {
            SkeletonAnimation wallSkeleton = _walls[cnt].GetComponent<SkeletonAnimation>();
            wallSkeleton.state.SetAnimation(0, "rd", false).timeScale = 1f;
        }

        for (GameCommon.eHero eachHero = GameCommon.eHero.aforce; eachHero < (GameCommon.eHero)Singleton<LocalUser>.Instance.Heroes.Count; ++eachHero)
        {
            _objHeroes[eachHero].transform.position = _objHeroes[eachHero].GetComponent<Hero>()._originalPosition;
            _objHeroes[eachHero].GetComponent<Hero>().InitHero(_objHeroes[eachHero], false);
            _objHeroes[eachHero].GetComponent<Hero>().InitState();
        }

        Singleton<LocalUser>.Instance.SaveHeroRank(false);

        _state = eState.play;
    }

    void EnterNext()
    {
        _state = eState.next;
    }

    void EnterNextMap()
    {
        _state = eState.nextMap;
    }

    void EnterNextBg()
    {
        // The fade runs only on the nextMap path, so on a plain clear there is nothing to close.
        if (HudController._fadeScene.isActiveAndEnabled)
        {
            HudController._fadeScene.Close();
        }

        _state = eState.nextBg;
    }

    /// <summary>
    /// Starts a wave: advances and caps _wave, reports first-time milestones, pays gate cash,
    /// saves, resets counters, and picks the spawn interval.
    /// </summary>
    void OnEnterPlay()
    {
        bool maxWaveAchieved = false;

        _wave += 1; // pre process wave count (gen enemy requies this)
        // At the cap the wave stays at MAX_WAVE, and maxWaveAchieved lets the milestone check fire
        // on every clear of it.
        if (_wave > GameCommon.MAX_WAVE)
        {
            _wave = GameCommon.MAX_WAVE;
            maxWaveAchieved = true;
        }

        string achievement = string.Empty;
        string quest = string.Empty;
        string leaderboard = string.Empty;
        // Milestones fire only when a wave is reached for the first time. The wave number is one
        // past the stage cleared, so reaching wave 2 means Stage1 was beaten; MaxWave is the
        // highest wave cleared, so waves up to MaxWave + 1 were reached before. A clear of the
        // capped wave 900 always counts.
        if (_wave > Singleton<LocalUser>.Instance.MaxWave + 1 || maxWaveAchieved)
        {
            switch (_wave)
            {
                // first time experience
                case 2:
                    achievement = "Stage1";
                    quest = "Stage1";
                    break;
                case 3:
                    achievement = "Stage2";
                    quest = "Stage2";
                    break;
                case 4:
                    achievement = "Stage3";
                    quest = "Stage3";
                    break;
                case 5:
                    achievement = "Stage4";
                    quest = "Stage4";
                    break;
                case 6:
                    achievement = "Stage5";
                    quest = "Stage5";
                    break;
                case 7:
                    achievement = "Stage6";
                    quest = "Stage6";
                    break;
                case 8:
                    achievement = "Stage7";
                    quest = "Stage7";
                    break;
                case 9:
                    achievement = "Stage8";
                    quest = "Stage8";
                    break;
                case 10:
                    achievement = "Stage9";
                    quest = "Stage9";
                    break;
                case 11:
                    achievement = "Stage10over";
                    quest = "Stage10";
                    break;
                // From here on, milestones come every 30 waves and mostly send only a retention
                // event.
                case 21:
                    quest = "Stage20";
                    break;
                case 31:
                    // These also report 100% progress for a platform achievement through Unity's
                    // Social API.
                    leaderboard = "ACHIEVEMENT_ID_STAGE30";
                    quest = "Stage30";
                    break;
                case 61:
                    leaderboard = "ACHIEVEMENT_ID_STAGE60";
                    quest = "Stage60";
                    break;
                case 91:
                    leaderboard = "ACHIEVEMENT_ID_STAGE90";
                    quest = "Stage90";
                    break;
                case 121:
                    leaderboard = "ACHIEVEMENT_ID_STAGE120";
                    quest = "Stage120";
                    break;
                case 151:
                    quest = "Stage150";
                    break;
                case 181:
                    quest = "Stage180";
                    break;
                case 211:
                    quest = "Stage210";
                    break;
                case 241:
                    quest = "Stage240";
                    break;
                case 271:
                    quest = "Stage270";
                    break;
                case 301:
                    quest = "Stage300";
                    break;
                case 331:
                    quest = "Stage330";
                    break;
                case 361:
                    quest = "Stage360";
                    break;
                case 391:
                    quest = "Stage390";
                    break;
                case 421:
                    quest = "Stage420";
                    break;
                case 451:
                    quest = "Stage450";
                    break;
                case 481:
                    quest = "Stage480";
                    break;
                case 511:
                    quest = "Stage510";
                    break;
                case 541:
                    quest = "Stage540";
                    break;
                case 571:
                    quest = "Stage570";
                    break;
                case 601:
                    quest = "Stage600";
                    break;
                case 631:
                    quest = "Stage630";
                    break;
                case 661:
                    quest = "Stage660";
                    break;
                case 691:
                    quest = "Stage690";
                    break;
                case 721:
                    quest = "Stage720";
                    break;
                case 751:
                    quest = "Stage750";
                    break;
                case 781:
                    quest = "Stage780";
                    break;
                case 811:
                    quest = "Stage810";
                    break;
                case 841:
                    quest = "Stage840";
                    break;
                case 871:
                    quest = "Stage870";
                    break;
                // Clearing wave 900 comes back capped at 900 with maxWaveAchieved set.
                case GameCommon.MAX_WAVE:
                    if (maxWaveAchieved == true)
                    {
                        quest = "Stage900";
                    }
                    break;
            }
        }

        // leaderboard(max wave) handle
        bool statUpdate = false;    // for local max wave update
        // MaxWave stores the highest cleared wave, which is _wave - 1. With MaxWave 4, reaching
        // wave 6 sets it to 5 and reports the score; reaching wave 5 changes nothing.
        if (_wave > Singleton<LocalUser>.Instance.MaxWave + 1)
        {
            Singleton<LocalUser>.Instance.MaxWave = _wave - 1;
            statUpdate = true;
        }

        if (achievement != string.Empty)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(achievement);
        }

        if (quest != string.Empty)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(quest);
        }

        if (leaderboard != string.Empty)
        {
            // Both Social callbacks ignore the result, so a failed report is neither retried nor
            // shown.
            Social.ReportProgress(leaderboard, 100, (bool isSuccess) =>
            {
            });
        }

        if (statUpdate == true)
        {
            Social.ReportScore(Singleton<LocalUser>.Instance.MaxWave, "LEADERBOARD_ID_MAX_WAVE", (bool isSuccess) =>
            {
            });
        }



        // Enemy types rotate every wave, since (_wave - 1) % cnt gives 0 to 3. This assumes
        // eEnemyType values 0 to 3 are ant, mantis, dungster and beetler in some order.
        _enemyType = (GameCommon.eEnemyType)((_wave - 1) % (int)GameCommon.eEnemyType.cnt);

        // 30 wave cash get
        int cash;
        // Non-zero only on a gate wave not yet paid; the amount only accumulates in _rewardCash
        // here.
        CheckAdventureReward(GameCommon.eToken.cash, out cash);
        if (cash > 0)
        {
            _rewardCash += cash;
        }

        Singleton<LocalUser>.Instance.SaveWave();
        PlayerPrefs.Save(); // everytime Save() is called, there will be write i/o

        _cntGenEnemy = 0;
        _cntKill = 0;

        // Read by OnEnterNormal to decide whether a boss follows, and by OnEnterNextBg.
        _bossStage = GameCommon.IsBossStage(_wave) ? true : false;

        _enemy.Clear();

        string waveName;
        string waveNameKey;
        HudWave.Refresh(false, out waveName, out waveNameKey);
        HudSign.Refresh(false, waveName);

        // cause the part where gen enemy occur
        if (_wave > 1)
        {
            // Faster clears give faster spawns. A previous wave cleared in 12 s gives 0.4 s
            // between spawns, and one cleared in 45 s gives 1.6 s. Wave 1 always uses 2.0 s.
            if (_elapsedWaveTime < 5.0f)
            {
                _timerGenEnemy = 0.1f;
            }
            else if (_elapsedWaveTime < 10.0f)
            {
                _timerGenEnemy = 0.2f;
            }
            else if (_elapsedWaveTime < 15.0f)
            {
                _timerGenEnemy = 0.4f;
            }
            else if (_elapsedWaveTime < 20.0f)
            {
                _timerGenEnemy = 0.6f;
            }
            else if (_elapsedWaveTime < 25.0f)
            {
                _timerGenEnemy = 0.8f;
            }
            else if (_elapsedWaveTime < 30.0f)
            {
                _timerGenEnemy = 1.0f;
            }
            else if (_elapsedWaveTime < 40.0f)
            {
                _timerGenEnemy = 1.2f;
            }
            else if (_elapsedWaveTime < 50.0f)
            {
                _timerGenEnemy = 1.6f;
            }
            else
            {
                _timerGenEnemy = 2.0f;
            }
        }
        else
        {
            _timerGenEnemy = 2.0f;
        }

        // Zeroed only after the interval is chosen, because the choice reads the previous wave's
        // time.
        _elapsedWaveTime = 0.0f;
        _state = eState.normal;
    }

    /// <summary>
    /// Each tick either spawns or, once the kill goal is met, schedules the wave end. Parking in
    /// invoke stops spawning and prevents a second schedule.
    /// </summary>
    void OnEnterNormal()
    {
        _elapsedWaveTime += _fsmTime;
        // On a boss wave the boss HUD appears and the boss spawns 1 s later. Otherwise the clear
        // effect plays and EnterNext runs after 1.2 s.
        if (_cntKill >= _killForClear)
        {
            if (_bossStage)
            {
                string waveName;
                string waveNameKey;
                HudWave.Refresh(true, out waveName, out waveNameKey);
                HudSign.Refresh(true, waveName);
            
                _state = eState.invoke;
                Invoke("EnterBoss", 1.0f);
            }
            else
            {
                // 0.2f(clear fx delay) + 1.0f (move delay)
                HudWave.RunFxWaveClear();

                _state = eState.invoke;
                Invoke("EnterNext", 1.2f);
            }
        }
        else
        {
            // generate enemy
            CheckGenEnemy();
        }
    }

    /// <summary>
    /// Static entry point; the next FSM tick runs OnEnterFail.
    /// </summary>
    public static void FailBoss()
    {
        _state = eState.fail;
    }

    /// <summary>
    /// Invoke target that spawns the boss before switching to the boss watch state.
    /// </summary>
    void EnterBoss()
    {
        GenBoss();
        _state = eState.boss;
    }

    void EnterPlay()
    {
        _state = eState.play;
    }

    /// <summary>
    /// Polls every tick. When the boss is gone, the map change is scheduled 1.2 s later.
    /// </summary>
    void OnEnterBoss()
    {
        if (_bossAlive == false)
        {
            // 0.2f(clear fx delay) + 1.0f (move delay)
            HudWave.RunFxWaveClear();

            _state = eState.invoke;
            Invoke("EnterNextMap", 1.2f);
        }
    }

    /// <summary>
    /// Seven clones are stacked downward from the template. Wall 3, for example, sits 0.276 lower
    /// with z 4, so lower walls get smaller z.
    /// </summary>
    void InitWalls()
    {
        _prefabWall = GameObject.Find("Wall");
        _prefabWall.SetActive(false);

        _walls = new GameObject[_wallCnt];
        for (int cnt = 0; cnt < _wallCnt; ++cnt)
        {
            _walls[cnt] = Instantiate(_prefabWall);
            _walls[cnt].transform.SetParent(LocalUser.gPlayMgr.gameObject.transform, false);
            Vector3 posWall = _prefabWall.transform.position;
            posWall.y -= (cnt * 0.092f);
            posWall.z = _wallCnt - cnt;
            _walls[cnt].transform.position = posWall;
            _walls[cnt].SetActive(true);
        }
    }

    /// <summary>
    /// "{0:d2}" pads to two digits, so proj_00 to proj_08 load from Resources/_Play, one for each
    /// eProjectile value below cnt.
    /// </summary>
    void InitFx()
    {
        _fx = GameObject.Find("Fx");

        projSprites = new Sprite[(int)Projectile.eProjectile.cnt];
        string strFileName;

        for (int cnt = 0; cnt < (int)Projectile.eProjectile.cnt; ++cnt)
        {
            strFileName = "proj_" + string.Format("{0:d2}", cnt);
            projSprites[cnt] = Resources.Load("_Play/" + strFileName, typeof(Sprite)) as Sprite;
        }

        _prefabGold = GameObject.Find("EffectGetGold");
        _prefabGold.SetActive(false);
        _prefabCash = GameObject.Find("EffectGetCash");
        _prefabCash.SetActive(false);
        _prefabMedal = GameObject.Find("EffectGetMedal");
        _prefabMedal.SetActive(false);
        _prefabBox = GameObject.Find("EffectGetBox");
        _prefabBox.SetActive(false);
    }

    /// <summary>
    /// Finds and hides the hero and projectile templates, builds slot positions, then creates one
    /// object per owned hero.
    /// </summary>
    void InitHeroes()
    {
        _prefabAforce = GameObject.Find("Aforce");
        _prefabMinion = GameObject.Find("Minion");
        _prefabProjectile = GameObject.Find("Projectile");

        _prefabAforce.SetActive(false);
        _prefabMinion.SetActive(false);
        _prefabProjectile.SetActive(false);

        Vector3 posMinion = _prefabMinion.transform.position;

        _posHero = new Vector3[(int)GameCommon.eHero.cnt];
        _posHero[(int)GameCommon.eHero.aforce] = _prefabAforce.transform.position;
        _posHero[(int)GameCommon.eHero.minion_0] = _prefabMinion.transform.position;
        _posHero[(int)GameCommon.eHero.minion_1] = _prefabMinion.transform.position;
        _posHero[(int)GameCommon.eHero.minion_2] = _prefabMinion.transform.position;
        _posHero[(int)GameCommon.eHero.minion_3] = _prefabMinion.transform.position;

        // Minions form a staggered column: minion_0 0.2 up, minion_1 0.05 right and 0.1 up,
        // minion_2 0.05 right, minion_3 0.1 down. Aforce keeps its own x but takes minion_1's
        // height.
        _posHero[(int)GameCommon.eHero.minion_1].x = _prefabMinion.transform.position.x + 0.05f;
        _posHero[(int)GameCommon.eHero.minion_2].x = _prefabMinion.transform.position.x + 0.05f;

        _posHero[(int)GameCommon.eHero.minion_0].y = _prefabMinion.transform.position.y + 0.2f;
        _posHero[(int)GameCommon.eHero.minion_1].y = _prefabMinion.transform.position.y + 0.1f;
        _posHero[(int)GameCommon.eHero.minion_2].y = _prefabMinion.transform.position.y;
        _posHero[(int)GameCommon.eHero.minion_3].y = _prefabMinion.transform.position.y - 0.1f;
        _posHero[(int)GameCommon.eHero.aforce].y = _posHero[(int)GameCommon.eHero.minion_1].y;

        int cntUnit = Singleton<LocalUser>.Instance.Heroes.Count;
        for (GameCommon.eHero eachHero = GameCommon.eHero.aforce; eachHero < (GameCommon.eHero)cntUnit; ++eachHero)
        {
            GameStruct.HeroData eachData = Singleton<LocalUser>.Instance.Heroes[eachHero];
            bool isMinion = (eachData.Type.Equals(GameCommon.eHeroType.minion)) ? true : false;

            CreateHero(eachHero, isMinion);
        }
    }

    private static Vector3[] _posHero;
    /// <summary>
    /// The template follows isMinion, while the component called follows the slot. The two must
    /// agree, or GetComponent returns null and the call throws.
    /// </summary>
    void CreateHero(GameCommon.eHero index, bool isMinion = true)
    {
        GameObject objOrigin = (isMinion) ? _prefabMinion : _prefabAforce;

        GameObject instObj = Instantiate(objOrigin, _posHero[(int)index], Quaternion.identity);
        instObj.transform.SetParent(LocalUser.gPlayMgr.gameObject.transform, false);
        // SetParent with worldPositionStays false keeps the local position, so the world position
        // is assigned again afterwards.
        instObj.transform.position = _posHero[(int)index];

        // register
        _objHeroes.Add(index, instObj);
        _objHeroes[index].SetActive(true);
        _objHeroes[index].GetComponent<Hero>().SetUnit(index);
        if (index.Equals(GameCommon.eHero.aforce))
        {
            _objHeroes[index].GetComponent<Aforce>().OnChangedHero(false);
        }
        else
        {
            _objHeroes[index].GetComponent<Minion>().OnChangedHero(false);
        }
    }

    /// <summary>
    /// Lanes are derived from the ant template's position, so that object's placement sets every
    /// spawn point.
    /// </summary>
    void InitEnemies()
    {
        _prefabEnemyAnt = GameObject.Find("EnemyAnt");
        _prefabEnemyAnt.SetActive(false);
        _prefabEnemyMantis = GameObject.Find("EnemyMantis");
        _prefabEnemyMantis.SetActive(false);
        _prefabEnemyBeetler = GameObject.Find("EnemyBeetler");
        _prefabEnemyBeetler.SetActive(false);
        _prefabEnemyDungster = GameObject.Find("EnemyDungster");
        _prefabEnemyDungster.SetActive(false);

        _lane = new Vector3[_laneCnt];
        for (int cnt = 0; cnt < _lane.Length; ++cnt)
        {
            Vector3 posLane = _prefabEnemyAnt.transform.position;
            posLane.y -= 0.05f * cnt;
            posLane.z = _lane.Length - cnt;
            _lane[cnt] = posLane;
        }

        _enemy = new List<GameObject>();
    }

    /// <summary>
    /// Spawns at most once per tick and at most _maxGenEnemy times per wave. With a 0.1 s interval,
    /// 0.2 s beats 0.1 only on the second tick, so a spawn happens every 0.2 s.
    /// </summary>
    void CheckGenEnemy()
    {
        if (_cntGenEnemy >= _maxGenEnemy)
        {
            return;
        }

        _elapsedTimeGenEnemy += _fsmTime;
        if (_elapsedTimeGenEnemy > _timerGenEnemy)
        {
            GenEnemy();
            _elapsedTimeGenEnemy = 0.0f;

            _cntGenEnemy++;
        }
    }

    private GameCommon.eEnemyType _enemyType;

    /// <summary>
    /// The boss uses the wave's enemy template at three times the scale, on lane 4 or 5 only
    /// (Next(4, 6)). It gets boss gold and cash plus a medal reward.
    /// </summary>
    void GenBoss()
    {
        GameObject enemy;
        switch (_enemyType)
        {
            case GameCommon.eEnemyType.ant:
                enemy = _prefabEnemyAnt;
                break;
            case GameCommon.eEnemyType.mantis:
                enemy = _prefabEnemyMantis;
                break;
            case GameCommon.eEnemyType.dungster:
                enemy = _prefabEnemyDungster;
                break;
            case GameCommon.eEnemyType.beetler:
                enemy = _prefabEnemyBeetler;
                break;
            default:
                Debug.LogError("Invalid enemy type!");
                return;
        }

        _bossAlive = true;


        GameObject gob = Instantiate(enemy, enemy.transform.position, Quaternion.identity);
        gob.transform.SetParent(LocalUser.gPlayMgr.gameObject.transform, false);
        System.Random rnd = new System.Random();
        int idx = rnd.Next(4, 6);
        gob.transform.position = _lane[idx];

        Vector3 scale = gob.transform.localScale;
        scale.x *= 3;
        scale.y *= 3;
        gob.transform.localScale = scale;



        // Enemy variants are drawn from every eEnemyVar value below cnt, var0 included.
        GameCommon.eEnemyVar eVar = (GameCommon.eEnemyVar)rnd.Next(0, (int)GameCommon.eEnemyVar.cnt);

        int gold;
        int cash;
        // Each method builds its own clock-seeded Random.
        CheckReward(true, out gold, out cash);

        int medal;
        CheckAdventureReward(GameCommon.eToken.medal, out medal);

        gob.GetComponent<Enemy>().SetEnemy(eVar, true, _wave, gold, cash, medal, idx);
        gob.SetActive(true);

        _enemy.Add(gob);
    }

    /// <summary>
    /// A normal spawn picks a random lane from 0 to 5 and a random variant. It gets normal rewards
    /// and zero medals.
    /// </summary>
    void GenEnemy()
    {
        GameObject enemy;
        switch (_enemyType)
        {
            case GameCommon.eEnemyType.ant:
                enemy = _prefabEnemyAnt;
                break;
            case GameCommon.eEnemyType.mantis:
                enemy = _prefabEnemyMantis;
                break;
            case GameCommon.eEnemyType.dungster:
                enemy = _prefabEnemyDungster;
                break;
            case GameCommon.eEnemyType.beetler:
                enemy = _prefabEnemyBeetler;
                break;
            default:
                Debug.LogError("Invalid enemy type!");
                return;
        }


        GameObject gob = Instantiate(enemy, enemy.transform.position, Quaternion.identity);
        gob.transform.SetParent(LocalUser.gPlayMgr.gameObject.transform, false);
        System.Random rnd = new System.Random();
        int idx = rnd.Next(0, _lane.Length);
        gob.transform.position = _lane[idx];

        GameCommon.eEnemyVar eVar = (GameCommon.eEnemyVar)rnd.Next(0, (int)GameCommon.eEnemyVar.cnt);

        int gold;
        int cash;
        CheckReward(false, out gold, out cash);
        gob.GetComponent<Enemy>().SetEnemy(eVar, false, _wave, gold, cash, 0, idx);
        gob.SetActive(true);

        _enemy.Add(gob);
    }

    void CheckReward(bool isBoss, out int gold, out int cash)
    {
        // One Random object gives all three rolls, so they are independent; clock-seeded
        // instances created within the same moment would repeat one sequence.
        System.Random rnd = new System.Random();

        int chance = rnd.Next(0, 100);
        cash = 0;
        if (isBoss)
        {
            // Next(0, 100) gives 0 to 99. A boss drops cash when the roll is 91 to 99, a 9%
            // chance, paying 1 or 2, with 40 to 79 gold. A normal enemy drops 1 cash on a roll of
            // 99, a 1% chance, and gives 1 to 7 gold.
            if (chance > 90)
            {
                cash = rnd.Next(1, 3);
            }

            gold = rnd.Next(40, 80);
        }
        else
        {
            if (chance > 98)
            {
                cash = 1;
            }

            gold = rnd.Next(1, 8);
        }
    }

    /// <summary>
    /// Refreshes the hero's stats and then persists level and honor.
    /// </summary>
    public void OnChangedHeroStat(GameCommon.eHero index)
    {
        _objHeroes[index].GetComponent<Hero>().OnChangedHeroStat();
        Singleton<LocalUser>.Instance.SaveHeroLevel();
        Singleton<LocalUser>.Instance.SaveHeroHonor();
    }

    /// <summary>
    /// Picks Aforce or Minion by slot, then persists level and honor.
    /// </summary>
    public void OnChangedHero(GameCommon.eHero index, bool isKeepAni = false)
    {
        if (index.Equals(GameCommon.eHero.aforce))
        {
            _objHeroes[index].GetComponent<Aforce>().OnChangedHero(isKeepAni);
        }
        else
        {
            _objHeroes[index].GetComponent<Minion>().OnChangedHero(isKeepAni);
        }

        Singleton<LocalUser>.Instance.SaveHeroLevel();
        Singleton<LocalUser>.Instance.SaveHeroHonor();
    }

    /// <summary>
    /// Always uses the minion template, so the index must be a minion slot not yet in _objHeroes.
    /// </summary>
    public void OnUnlockHero(GameCommon.eHero index)
    {
        CreateHero(index, true);
        OnChangedRank(index);
    }

    /// <summary>
    /// Plays the rank-up particle at the hero's position, then saves ranks.
    /// </summary>
    public void OnChangedRank(GameCommon.eHero index)
    {
        GameObject obj = Instantiate(LocalUser.gParticleCtrl.m_effectRankUpgrade);
        obj.transform.SetParent(LocalUser.gParticleCtrl.gameObject.transform, false);
        obj.transform.position = _objHeroes[index].transform.position;

        var controller = obj.GetComponent<SeventyOneSquared.PDUnity>();
        controller.Running = true;
        obj.SetActive(true);

        // 이펙트도.. 그리고 저장도... 이짓은 여기서.

        Singleton<LocalUser>.Instance.SaveHeroRank(false);
    }

    /// <summary>
    /// Computes the wave reward for one token type; the result is 0 when nothing is due.
    /// </summary>
    public void CheckAdventureReward(GameCommon.eToken type, out int token)
    {
        token = 0;

        switch (type)
        {
            case GameCommon.eToken.cash:
                if (_lastCashRewardWave >= _wave)
                {
                    return;
                }

                // Pays ADVENTURE_REWARD_CASH only when _wave is a multiple of WAVE_PER_GATE, and
                // records the wave so a later call pays nothing.
                if (_wave % GameCommon.WAVE_PER_GATE == 0)
                {
                    token = GameCommon.ADVENTURE_REWARD_CASH;
                    _lastCashRewardWave = _wave;
                }
                break;
            // Pays the boss serial times 100, plus the truncated buff share. Serial 3 with a 0.25
            // buff gives 300 + 75 = 375.
            case GameCommon.eToken.medal:
                if (_lastMedalRewardWave >= _wave)
                {
                    return;
                }

                // base ratio
                token = GameCommon.GetBossSerialNumber(_wave) * 100;

                // with buff
                token += (int)(token * _medalBuff);
                break;
        }
    }

    /// <summary>
    /// Freezes the machine: spawning and clear checks stop until another state is set.
    /// </summary>
    public void HoldWave()
    {
        _state = eState.invoke;
    }

    /// <summary>
    /// Asks every listed enemy to clear itself, then resets the background.
    /// </summary>
    public void ResetWave()
    {
        _state = eState.invoke;

        foreach (var each in _enemy)
        {
            each.transform.GetComponent<Enemy>().ClearObject();
        }
        _enemy.Clear();

        _envBg.transform.position = _originalPos;

        // Going through nextBg rebuilds heroes and then enters play, whose increment moves _wave
        // to the next wave.
        _state = PlayManager.eState.nextBg;
    }
}
