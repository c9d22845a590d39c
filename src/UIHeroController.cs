/*
 * Builds and maintains a vertical list of hero rows, one per eHero slot, each showing portrait and
 * rank sprites, stats, level and unlock buttons, a rank countdown label, a looping "ready"
 * particle effect and a speech-bubble tooltip. Init must run first: it finds the template and
 * grid, clones every row in InitUI, caches child transforms and tweens in parallel arrays indexed
 * by hero number, then starts the once-per-second FxRankupTimer coroutine. Token and hero
 * callbacks redraw rows through RefreshUI and the effect through RefreshFx. The timer counts each
 * owned hero's _rankTimer down and lowers the rank at zero, which reaches the tooltips through
 * OnChangedRank. Tooltip state lives in _stateTooltip, and each bubble is hidden by its own
 * CloseTooltip coroutine, which ToggleTooltip restarts.
 */
using UnityEngine;
using static GameCommon;
using static GameStruct;
using static DataStruct;

public class UIHeroController : MonoBehaviour
{
    /// <summary>
    /// Replaced in Init by the scene object "UIHero", then used both as the clone template and as
    /// the origin that row positions are offset from.
    /// </summary>
    public GameObject m_prefabUIHero;               // 일러스트 2D UI 프리팹
    public UIScrollView m_scrollViewHero;
    public UIGrid m_gridHero;

    private static GameObject _gridHero;
    /// <summary>
    /// Holds one row per eHero value, including slots the player does not own yet, so an index here
    /// is always (int)eHero.
    /// </summary>
    private static GameObject[] _cellHero    = null;       // 목록
    /// <summary>
    /// Its rect height is the row pitch in RefreshUI.
    /// </summary>
    private static RectTransform UIHeroRect  = null;
    private Transform[] _trFxRankUpgrade     = null;
    private Transform[] _trFxLevelUpgrade    = null;
    private Transform[] _trTooltip           = null;
    private TweenAlpha[] _taTooltip          = null;
    private TweenPosition[] _tpTooltip       = null;
    private GameObject[] _fxRank             = null;
    /// <summary>
    /// World position of each portrait, recorded on every RefreshUI and used as the spawn point of
    /// the ready effect.
    /// </summary>
    private Vector3[] _fxRankPos             = null;

    public UILabel[] _lblRankTimer = null;          // 랭크 타이머
    /// <summary>
    /// Seconds left per hero, lowered by one each second; RefreshUI, OnSaveHero and DegradeRank
    /// copy it into HeroData.RankTimer.
    /// </summary>
    public float[] _rankTimer      = null;
    /// <summary>
    /// True while a ready effect exists for that hero, so RefreshFx does not respawn it on every
    /// tick.
    /// </summary>
    private bool[] _isRunFxRankReady = null;        // 랭크 타이머 10초 전부터 실행

    /// <summary>
    /// Added between rows; with a row height of 100, row 2 sits 206 units below row 0.
    /// </summary>
    private const float _cellMarginY = 3f;          // 목록 간격

    /// <summary>
    /// none means no bubble is showing; values from res_unlock upward are result notices that
    /// CheckTooltip will not overwrite with a plain prompt.
    /// </summary>
    private eTooltip[] _stateTooltip = null;        // 툴팁 상태
    /// <summary>
    /// Kept per hero so a new bubble can stop the close that is still pending for the previous one.
    /// </summary>
    private System.Collections.IEnumerator[] _crtTooltip;

    public void Init()
    {
        // GameObject.Find only returns active objects, so both lookups must happen before the
        // template is deactivated below.
        m_prefabUIHero = GameObject.Find("UIHero");
        _gridHero = GameObject.Find("GridUIHero");

        m_prefabUIHero.SetActive(false);

        InitUI();

        // Started after InitUI because the coroutine indexes the arrays that InitUI allocates.
        StartCoroutine(FxRankupTimer());
    }

    /// <summary>
    /// Gold and medal only change labels and button states; cash also decides whether the ready
    /// effect may run, so it refreshes effects too.
    /// </summary>
    public void OnChangedToken(eToken token)
    {
        switch (token)
        {
            case eToken.gold:  RefreshUI(); break;
            case eToken.medal: RefreshUI(); break;
            case eToken.cash:  RefreshUI(); RefreshFx(); break;
            default: break;
        }
    }

    public void OnChangedHero(eToken token)
    {
        switch (token)
        {
            case eToken.gold:  RefreshUI(); break;
            case eToken.medal: RefreshUI(); break;
            case eToken.cash:  RefreshUI(); RefreshFx(); break;
            default: break;
        }
    }

    /// <summary>
    /// Full redraw of rows and effects, also used by InitUI for the first layout.
    /// </summary>
    public void OnChangedHero()
    {
        RefreshUI();
        RefreshFx();
    }

    private void InitUI()
    {
        // 기본 스프라이트의 크기(해상도별 유동적)
        UIHeroRect = m_prefabUIHero.GetComponent<RectTransform>();
        
        // Every per-hero array is sized eHero.cnt so all of them share the same index.
        _isRunFxRankReady  = new bool[(int)eHero.cnt];
        _trFxLevelUpgrade  = new Transform[(int)eHero.cnt];
        _trFxRankUpgrade   = new Transform[(int)eHero.cnt];
        _trTooltip         = new Transform[(int)eHero.cnt];
        _taTooltip         = new TweenAlpha[(int)eHero.cnt];
        _tpTooltip         = new TweenPosition[(int)eHero.cnt];
        _stateTooltip      = new eTooltip[(int)eHero.cnt];
        _crtTooltip        = new System.Collections.IEnumerator[(int)eHero.cnt];

        _fxRank = new GameObject[(int)eHero.cnt];
        _lblRankTimer  = new UILabel[(int)eHero.cnt];
        _rankTimer     = new float[(int)eHero.cnt];
        _fxRankPos     = new Vector3[(int)eHero.cnt];

        _cellHero = new GameObject[(int)eHero.cnt];

        for (int i = 0; i < (int)eHero.cnt; ++i)
        {
            // The template is already inactive, so each clone starts hidden until RefreshUI
            // activates the rows in use; SetParent with false keeps the local position under the
            // grid.
            _cellHero[i] = Instantiate(m_prefabUIHero, m_prefabUIHero.transform.localPosition, Quaternion.identity);
            _cellHero[i].transform.SetParent(_gridHero.transform, false);

            string str = "Portrait";
            GameObject portrait = _cellHero[i].transform.Find(str).gameObject;

            // The first UILabel under the portrait serves as the rank countdown; it stays hidden
            // until RefreshFx decides otherwise.
            _lblRankTimer[i] = portrait.GetComponentInChildren<UILabel>();
            _lblRankTimer[i].enabled = false;

            _trFxLevelUpgrade[i] = portrait.transform.Find("FxIconLevelUpgrade");
            _trFxRankUpgrade[i] = portrait.transform.Find("FxIconRankUpgrade");
            _trFxLevelUpgrade[i].gameObject.SetActive(false);
            _trFxRankUpgrade[i].gameObject.SetActive(false);

            _isRunFxRankReady[i] = false;

            str = "Tooltip";
            _trTooltip[i]     = _cellHero[i].transform.Find(str);
            _taTooltip[i]     = _trTooltip[i].GetComponent<TweenAlpha>();
            _tpTooltip[i]     = _trTooltip[i].GetComponent<TweenPosition>();
            _trTooltip[i].gameObject.SetActive(false);
            _stateTooltip[i]  = eTooltip.none;

            // Only owned heroes load a saved timer; the others keep 0. Owned heroes are expected
            // to occupy the lowest indexes.
            if (i < LocalUser.Instance.Heroes.Count)
            {
                HeroData data = LocalUser.GetHero((eHero)i);
                _rankTimer[i] = data.RankTimer;
            }
        }

        // Rows are laid out first, then CheckTooltip picks initial prompts from the current cash.
        OnChangedHero();
        CheckTooltip();
    }

    private void RefreshFx()
    {
        // Only owned heroes have timers and effects; the extra unlock row is skipped.
        for (int i = 0; i < LocalUser.Instance.Heroes.Count; i ++)
        {
            RefreshFx(i);
        }
    }

    private void RefreshFx(int i)
    {
        HeroData data = new HeroData();
        data = LocalUser.Instance.Heroes[(eHero)i];

        GameObject go = _cellHero[i].transform.Find("Portrait").gameObject;

        // Rank d hides label and effect; above d, a timer over 10 shows the label only; 1 to 10
        // seconds with any cash starts the effect; 0 seconds or no cash stops it. With timer 7 and
        // cash 3, the effect starts once, and at 6 the flag prevents a second instance.
        if (data.Rank.Equals(eHeroRank.d))
        {
            _lblRankTimer[i].enabled = false;
            StopFxReadyRank(i);
        }
        else
        {
            if (_rankTimer[i] > 10)
            {
                _lblRankTimer[i].enabled = true;
                StopFxReadyRank(i);
            }
            else
            {
                // At exactly 0 the label is left in whatever state it already had.
                if (_rankTimer[i] > 0)
                {
                    _lblRankTimer[i].enabled = true;
                }

                if (CheckCash())
                {
                    if (_rankTimer[i] <= 10)
                    {
                        if (_rankTimer[i] > 0)
                        {
                            if (!_isRunFxRankReady[i])
                            {
                                RunFxReadyRank(i, _fxRankPos[i]);
                            }
                        }
                        else
                        {
                            StopFxReadyRank(i);
                        }
                    }
                }
                else
                {
                    StopFxReadyRank(i);
                }
            }
        }
    }

    private void RefreshUI()
    {
        string str = string.Empty;
        string heroCode, rank;
        GameObject go;
        UIButtonColor.State state;
        bool isEnable;

        string rankKey = string.Empty;
        string descKey = string.Empty;
        string nameStr = string.Empty;

        // With 2 of 4 heroes owned, isFullHero is false and len is 3, so row 2 becomes the unlock
        // row; once all are owned there is no extra row.
        bool isFullHero = LocalUser.Instance.Heroes.Count < (int)eHero.cnt ? false : true;
        int len = isFullHero ? LocalUser.Instance.Heroes.Count : LocalUser.Instance.Heroes.Count + 1;

        for (int i = 0; i < len; i ++)
        {
            Vector3 pos = m_prefabUIHero.transform.localPosition;
            // Rows stack downward from the template position by height plus margin.
            pos.y -= i * (UIHeroRect.rect.height + _cellMarginY);

            _cellHero[i].transform.localPosition = pos;
            // Rows at or beyond len stay inactive from their creation.
            _cellHero[i].SetActive(true);

            bool isDataLogic = true;
            if (!isFullHero)
            {
                // Only the last row is the locked slot, and only while some slot is still locked.
                if (i.Equals(len - 1)) // 해금 데이터
                {
                    isDataLogic = false;
                }
            }

            HeroData data = new HeroData();

            if (isDataLogic)
            {
                data = LocalUser.Instance.Heroes[(eHero)i];
                // Writes the live countdown back into stored hero data on every redraw, so saved
                // data follows the timer.
                data.RankTimer = _rankTimer[i];

                LocalUser.SetHero((eHero)i, data);
            }
            else
            {
                DbHero dbHero = new DbHero();
                // Builds fixed starting data for slot i so the locked row still has a type and
                // rank to render.
                dbHero.Indata(i, 1, 0, 1, 0, 0f);
                data.LoadFromDb(dbHero);            // 1레벨 데이터
            }

            // Hands the row's data to its UIHero component.
            _cellHero[i].GetComponent<UIHero>().ObjData = data;

            str = "Portrait";
            GameObject portrait = _cellHero[i].transform.Find(str).gameObject;
            portrait.SetActive(isDataLogic);

            _fxRankPos[i] = portrait.transform.position;

            // Cleared per row so a rank outside the switch leaves an empty key rather than the
            // previous row's key.
            rankKey = string.Empty;

            if (data.Type.Equals(eHeroType.aforce))
            {
                heroCode = "icon_rockaat_";
                descKey = "aforceName";
                
                switch (data.Rank)
                {
                    case eHeroRank.d: rankKey = "aforceRankD"; break;
                    case eHeroRank.c: rankKey = "aforceRankC"; break;
                    case eHeroRank.b: rankKey = "aforceRankB"; break;
                    case eHeroRank.a: rankKey = "aforceRankA"; break;
                }
            }
            else
            {
                heroCode = "icon_minion_";
                descKey = "minionName";

                switch (data.Rank)
                {
                    case eHeroRank.d: rankKey = "minionRankD"; break;
                    case eHeroRank.c: rankKey = "minionRankC"; break;
                    case eHeroRank.b: rankKey = "minionRankB"; break;
                    case eHeroRank.a: rankKey = "minionRankA"; break;
                }
            }

            // The rank's integer value becomes a sprite suffix; if (int)data.Rank is 2, the
            // sprites are "icon_minion_2", "frame_rank_2" and "icon_rank_2".
            rank = string.Format("{0:d}", (int)data.Rank);
            heroCode += rank;
            portrait.GetComponent<UISprite>().spriteName = heroCode;
            portrait.GetComponent<UpgradeRank>().Refresh();

            str = "Frame";
            go = portrait.transform.Find(str).gameObject;
            heroCode = "frame_rank_" + rank;
            go.GetComponent<UISprite>().spriteName = heroCode;

            str = "Rank";
            go = portrait.transform.Find(str).gameObject;
            heroCode = "icon_rank_" + rank;
            go.GetComponent<UISprite>().spriteName = heroCode;

            // Unlocked rows show the rank text followed by the hero name; the locked row shows the
            // "addUnit" text.
            if (isDataLogic)        { nameStr = Localization.Get(rankKey) + " " + Localization.Get(descKey); }
            else                    { nameStr = Localization.Get("addUnit"); }

            str = "Name";
            go = _cellHero[i].transform.Find(str).gameObject;
            go.GetComponent<UILocalize>().key = descKey;
            go.GetComponent<UILocalize>().value = nameStr;

            str = "Stat";
            go = _cellHero[i].transform.Find(str).gameObject;
            go.SetActive(isDataLogic);
            GameObject val = go.transform.Find("Val").gameObject;
            // Damage is derived from type, level, honor and rank, then formatted.
            val.GetComponentInChildren<UILabel>().text = GameCommon.Make3DigitNumber(HeroUpgradeData.GetDamage(data.Type, data.Level, data.Honor, data.Rank));

            str = "UpgradeLevel";
            go = _cellHero[i].transform.Find(str).gameObject;
            go.SetActive(isDataLogic);
            // The button is usable when gold is at least the cost; with 500 gold and a cost of 500
            // it is enabled.
            int cost = HeroUpgradeData.GetUpgradeCostLevel(data.Level);
            if (cost > LocalUser.Instance.Gold)
            {
                state = UIButtonColor.State.Disabled;
                isEnable = false;
            }
            else
            {
                state = UIButtonColor.State.Normal;
                isEnable = true;
            }
            go.GetComponent<UIButton>().SetState(state, true);
            go.GetComponent<UIButton>().isEnabled = isEnable;
            go.GetComponentInChildren<UILabel>().text = GameCommon.Make3DigitNumber(cost);

            str = "HeroInfo";
            go = _cellHero[i].transform.Find(str).gameObject;
            go.SetActive(isDataLogic);

            str = "Level";
            go = _cellHero[i].transform.Find(str).gameObject;
            go.SetActive(isDataLogic);
            val = go.transform.Find("Val").gameObject;
            val.GetComponentInChildren<UILabel>().text = GameCommon.Make3DigitNumber(data.Level);

            str = "Honor";
            go = _cellHero[i].transform.Find(str).gameObject;
            go.SetActive(isDataLogic);
            val = go.transform.Find("Val").gameObject;
            val.GetComponentInChildren<UILabel>().text = GameCommon.Make3DigitNumber(data.Honor);

            str = "UnlockUnit";
            go = _cellHero[i].transform.Find(str).gameObject;
            go.SetActive(!isDataLogic);
            if (!isDataLogic)
            {
                // Unlock cost depends on the slot index and is compared against cash, not gold.
                cost = HeroUpgradeData.GetUnlockCost(i);

                if (cost > LocalUser.Instance.Cash)
                {
                    state = UIButtonColor.State.Disabled;
                    isEnable = true;
                }
                else
                {
                    state = UIButtonColor.State.Normal;
                    isEnable = true;
                }
                go.GetComponent<UIButton>().SetState(state, true);
                go.GetComponent<UIButton>().isEnabled = isEnable;
                go.GetComponentInChildren<UILabel>().text = GameCommon.Make3DigitNumber(cost);
            }
        }
    }

    // 최고 랭크가 아닌지 체크
    private bool CheckRank(eHeroRank rank)
    {
        if (rank == eHeroRank.a)        { return false; }
        return true;
    }

    // 플레이어의 캐시 보유 확인
    private bool CheckCash()
    {
        if (LocalUser.Instance.Cash > 0)    // 1개 이상
        {
            return true;
        }
        return false;
    }

    public void RunFxRankUpgrade(int index)
    {
        // Restarting the tween from the beginning lets repeated upgrades replay the effect from
        // its start.
        _trFxRankUpgrade[index].gameObject.SetActive(true);
        TweenPosition tp = _trFxRankUpgrade[index].GetComponent<TweenPosition>();
        tp.ResetToBeginning();
        tp.PlayForward();
    }

    public void RunFxLevelUpgrade(int index)
    {
        _trFxLevelUpgrade[index].gameObject.SetActive(true);
        TweenPosition tp = _trFxLevelUpgrade[index].GetComponent<TweenPosition>();
        tp.ResetToBeginning();
        tp.PlayForward();
    }

    private void RunFxReadyRank(int index, Vector3 pos)
    {
        // After StopFxReadyRank destroys the instance, Unity's overloaded equality makes the
        // destroyed reference compare equal to null, so a fresh one is created here.
        if (_fxRank[index] == null)
        {
            _fxRank[index] = Instantiate(LocalUser.gParticleCtrl.m_effectRankReady);
        }

        // Parented under the particle controller with local values kept, then placed at the world
        // position passed in.
        _fxRank[index].transform.SetParent(LocalUser.gParticleCtrl.transform, false);

        _fxRank[index].transform.position = pos;

        _fxRank[index].GetComponent<SeventyOneSquared.PDUnity>().Running = true;
        _fxRank[index].GetComponent<SeventyOneSquared.PDUnity>().AutoLoop = true;
        _fxRank[index].SetActive(true);

        _isRunFxRankReady[index] = true;
    }

    private void StopFxReadyRank(int index)
    {
        // Nothing to stop when no effect was created for this hero.
        if (_fxRank[index] == null) { return; }

        _fxRank[index].GetComponent<SeventyOneSquared.PDUnity>().Running = false;
        _fxRank[index].GetComponent<SeventyOneSquared.PDUnity>().AutoLoop = false;
        _fxRank[index].SetActive(false);
        Destroy(_fxRank[index]);
        _isRunFxRankReady[index] = false;
    }

    // 랭크 하락
    private void DegradeRank(eHero index)
    {
        // Ignores indexes outside the hero range.
        if (index >= eHero.cnt) { return; }

        HeroData data = LocalUser.GetHero(index);
        eHeroRank prevRank = data.Rank;
        // A rank above d drops one step and gets a fresh 20-second countdown; at d the countdown
        // stops at 0. The post-decrement gives prevRank the rank from before the drop.
        if (data.Rank > eHeroRank.d)
        {
            prevRank = data.Rank--;
            _rankTimer[(int)index] = 20f;
        }
        else
        {
            _rankTimer[(int)index] = 0;
        }

        data.RankTimer = _rankTimer[(int)index];

        // The stored data is saved before the play and control managers are told, so they read the
        // lowered rank.
        LocalUser.SetHero((eHero)data.Index, data);

        LocalUser.gPlayMgr.OnChangedHero((eHero)data.Index, true);
        LocalUser.gPlayMgr.OnChangedRank((eHero)data.Index);

        LocalUser.gControlMgr.OnChangedHero();
        // isDegraded makes OnChangedRank only re-check the tooltip, without a rank-up notice.
        OnChangedRank((eHero)data.Index, prevRank, true);
    }

    // 랭크 타이머
    private System.Collections.IEnumerator FxRankupTimer()
    {
        // One wait object is reused for every tick.
        WaitForSeconds waitSec = new WaitForSeconds(1f);

        while (true)
        {
            for (int i = 0; i < LocalUser.Instance.Heroes.Count; i ++)
            {
                // Timers already at 0 are skipped. At 1 the timer reaches 0, the label shows 0,
                // and DegradeRank sets it to 20 or leaves it at 0.
                if (_rankTimer[i] > 0)
                {
                    _rankTimer[i] --;
                    _lblRankTimer[i].text = string.Format("{0:d}", (int)_rankTimer[i]);

                    if (_rankTimer[i] <= 0)
                    {
                        DegradeRank((eHero)i);
                    }

                    // Runs after a possible degrade so the effect matches the new timer and rank.
                    RefreshFx(i);
                }
            }

            yield return waitSec;
        }
    }

    public void OnUnlockHero(eHero idx)
    {
        // Loads the new hero's saved countdown, then OnChangedRank with no previous rank shows the
        // unlock notice.
        _rankTimer[(int)idx] = LocalUser.GetHero(idx).RankTimer;
        OnChangedRank(idx);
    }

    /// <summary>
    /// Copies the live countdown into stored data so it persists with the hero.
    /// </summary>
    public void OnSaveHero(eHero idx)
    {
        HeroData data = LocalUser.GetHero(idx);
        data.RankTimer = _rankTimer[(int)idx];

        LocalUser.SetHero(idx, data);
    }

    /// <summary>
    /// Maps a tooltip kind to a localisation key and a grey or yellow bubble sprite; none or an
    /// unmatched kind hides the bubble. The state is recorded even when hiding. ready_rankup reuses
    /// the rankup text.
    /// </summary>
    private void ToggleTooltip(eHero idxHero, eTooltip idxTooltip = eTooltip.none, bool isGuided = false)
    {
        bool isDraw = true;
        string tooltipStr = string.Empty;
        string spriteName = "bg_speech_";

        string key = string.Empty;

        switch (idxTooltip)
        {
            // 소지 자원이 영웅 해금 비용 넘은 경우
             case eTooltip.unlock: { key = "tooltipUnlock"; tooltipStr = Localization.Get(key); spriteName += "grey"; } break;
            // 해금 후, 소지 자원이 반제 비용 넘은 경우 & 시간 임박
             case eTooltip.rankup: { key = "tooltipRankup"; tooltipStr = Localization.Get(key); spriteName += "grey"; } break;
            // 해금 후, 소지 자원이 반제 비용 넘은 경우 & 시간 많이 남음
             case eTooltip.rankup_longer: { key = "tooltipRankupLonger"; tooltipStr = Localization.Get(key); spriteName += "grey"; } break;
            // 해금 자원 도착
             case eTooltip.res_unlock: { key = "tooltipResUnlock"; tooltipStr = Localization.Get(key); spriteName += "yellow"; } break;
            // 랭크C 해금
             case eTooltip.res_rankup_c: { key = "tooltipResRankupC"; tooltipStr = Localization.Get(key); spriteName += "yellow"; } break;
            // 랭크B 해금
             case eTooltip.res_rankup_b: { key = "tooltipResRankupB"; tooltipStr = Localization.Get(key); spriteName += "yellow"; } break;
            // 랭크A 해금
             case eTooltip.res_rankup_a: { key = "tooltipResRankupA"; tooltipStr = Localization.Get(key); spriteName += "yellow"; } break;
            // 무시한 반제 자원 도착 & 시간 임박
             case eTooltip.res_rankup_longer: { key = "tooltipResRankupLonger"; tooltipStr = Localization.Get(key); spriteName += "yellow"; } break;
            // 결핍 캐시, 반복적으로 출력되는 텍스트
             case eTooltip.lack_rankup: { key = "tooltipLackRankup"; tooltipStr = Localization.Get(key); spriteName += "grey"; } break;
            // 반제 대기 & 반제 자원 충분 & 시간 임박, 반복적으로 출력되는 텍스트
             case eTooltip.ready_rankup: { key = "tooltipRankup"; tooltipStr = Localization.Get(key); spriteName += "grey"; } break;
            default: { isDraw = false; } break;
        }
        _stateTooltip[(int)idxHero] = idxTooltip;
        GameObject go = _trTooltip[(int)idxHero].gameObject;

        if (isDraw)
        {
            UILocalize loc = go.GetComponentInChildren<UILocalize>();
            loc.key = key;
            loc.value = tooltipStr;

            go.GetComponent<UISprite>().spriteName = spriteName;

            // Guided bubbles stay up for 5 seconds, others for 2.5.
            float waitPeriod = isGuided ? 5f : 2.5f;

            // Stops the previous close so it cannot hide this new bubble early.
            if (_crtTooltip[(int)idxHero] != null)
            {
                StopCoroutine(_crtTooltip[(int)idxHero]);
            }

            _crtTooltip[(int)idxHero] = CloseTooltip(idxHero, waitPeriod);
            StartCoroutine(_crtTooltip[(int)idxHero]);

            // Alpha and position tweens restart together so the bubble fades and slides in from
            // the start each time.
            _taTooltip[(int)idxHero].ResetToBeginning();
            _tpTooltip[(int)idxHero].ResetToBeginning();
            _taTooltip[(int)idxHero].PlayForward();
            _tpTooltip[(int)idxHero].PlayForward();
        }

        go.SetActive(isDraw);
    }

    private void CheckTooltip()
    {
        // idxHero becomes the first unowned slot, or stays eHero.none when every slot is owned.
        eHero idxHero = eHero.none;
        if (LocalUser.Instance.Heroes.Count < (int)eHero.cnt)
        {
            idxHero = (eHero)LocalUser.Instance.Heroes.Count;
        }

        // While that slot shows the unlock notice, it is left alone; otherwise the unlock prompt
        // appears once cash covers the cost and is hidden again when cash drops below it.
        if ((int)idxHero > -1 && _stateTooltip[(int)idxHero] != eTooltip.res_unlock)   // 해금된 상태에서 자동 처리하면 구조 위배
        {
            int unlockCost = HeroUpgradeData.GetUnlockCost((int)idxHero);
            
            if (LocalUser.Instance.Cash >= unlockCost)
            {
                if (_stateTooltip[(int)idxHero] != eTooltip.unlock)
                {
                    ToggleTooltip(idxHero, eTooltip.unlock);
                }
            }
            else
            {
                if (_stateTooltip[(int)idxHero].Equals(eTooltip.unlock))
                {
                    ToggleTooltip(idxHero);
                }
            }
        }

        // For each owned hero: rank d asks for rankup; a timer of 90 or more below rank a also
        // asks for rankup; anything else asks for rankup_longer. Rank b at 95 seconds gives
        // rankup, rank a at 95 or rank c at 30 gives rankup_longer.
        for (eHero i = eHero.aforce; (int)i < LocalUser.Instance.Heroes.Count; i ++)
        {
            eTooltip rankup;
            
            if (LocalUser.GetHero(i).Rank.Equals(eHeroRank.d))
            {
                rankup = eTooltip.rankup;
            }
            else
            {
                if (_rankTimer[(int)i] >= 90f)
                {
                    if (LocalUser.GetHero(i).Rank < eHeroRank.a)
                    {
                        rankup = eTooltip.rankup;
                    }
                    else
                    {
                        rankup = eTooltip.rankup_longer;
                    }
                }
                else
                {
                    rankup = eTooltip.rankup_longer;
                }
            }
            CheckTooltip(i, rankup);
        }
    }

    private void CheckTooltip(eHero idxHero, eTooltip idxTooltip = eTooltip.none, bool isGuided = false)
    {
        // 안내가 아닌 경우 해금 툴팁 리셋
        eTooltip prevState = _stateTooltip[(int)idxHero];
        // Non-guided checks first clear an unlock prompt on this hero, so a guided call can keep
        // it.
        if (!isGuided && prevState.Equals(eTooltip.unlock))
        {
            ToggleTooltip(idxHero);
        }

        // Kinds ordered before res_unlock are prompts that depend on cash; the rest are notices
        // shown unconditionally.
        if (idxTooltip < eTooltip.res_unlock)
        {
            // Uses the state captured before the reset above, so a notice still showing blocks the
            // prompt.
            if (prevState >= eTooltip.res_unlock) { return; }

            eHeroRank prevRank = LocalUser.GetHero(idxHero).Rank;
            // The rank-up cost is keyed by the hero's current rank.
            int rankCost = HeroUpgradeData.GetUpgradeCostRank((int)prevRank);
            
            if (LocalUser.Instance.Cash >= rankCost)
            {
                if (_stateTooltip[(int)idxHero] != idxTooltip)
                {
                    ToggleTooltip(idxHero, idxTooltip);
                }
            }
            else
            {
                // When cash falls short, the bubble is hidden only if it is showing this same
                // prompt.
                if (_stateTooltip[(int)idxHero].Equals(idxTooltip))
                {
                    ToggleTooltip(idxHero);
                }
            }
        }
        else
        {
            ToggleTooltip(idxHero, idxTooltip, isGuided);
        }
    }

    public void OnChangedRank(eHero idxHero, eHeroRank prevRank = eHeroRank.none, bool isDegraded = false)
    {
        // The default prevRank of none marks a fresh unlock.
        bool isNewUnlock = prevRank.Equals(eHeroRank.none) ? true : false;

        if (isDegraded)
        {
            // A degrade re-checks with none and skips every notice below.
            CheckTooltip(idxHero, eTooltip.none);
            return;
        }

        eTooltip idx;

        if (isNewUnlock)
        {
            idx = eTooltip.res_unlock;  // 신규 해금 메시지
        }
        else
        {
            // With the rank unchanged, a rank below a at 95 seconds gives ready_rankup and at 40
            // seconds gives res_rankup_longer.
            if (LocalUser.GetHero(idxHero).Rank.Equals(prevRank))     // 반복해서 반제되면 랭크 차이가 없다
            {
                if (prevRank < eHeroRank.a)
                {
                    if (_rankTimer[(int)idxHero] >= 90f)     // 90초 이상
                    {
                        idx = eTooltip.ready_rankup;            // 반제 대기 & 반제 가능
                    }
                    else
                    {
                        idx = eTooltip.res_rankup_longer;       // 무시한 반제 자원 도착 & 시간 임박
                    }
                }
                else
                {
                    idx = eTooltip.res_rankup_longer;           // 무시한 반제 자원 도착 & 시간 임박
                }
            }
            else
            {
                // A changed rank names the rank reached from prevRank; any prevRank outside d, c
                // and b returns without a tooltip.
                switch (prevRank)
                {
                    case eHeroRank.d: idx = eTooltip.res_rankup_c; break; // 랭크C 해금
                    case eHeroRank.c: idx = eTooltip.res_rankup_b; break; // 랭크B 해금
                    case eHeroRank.b: idx = eTooltip.res_rankup_a; break; // 랭크A 해금
                    default: return;
                }
            }
        }
        CheckTooltip(idxHero, idx);
    }

    /// <summary>
    /// Any cash increase re-evaluates the unlock prompt and every owned hero's prompt.
    /// </summary>
    public void OnIncreasedCash()
    {
        CheckTooltip();
    }

    /// <summary>
    /// Shows the unlock notice directly, bypassing the cash check.
    /// </summary>
    public void OnUnlockUnit(eHero idx)
    {
        CheckTooltip(idx, eTooltip.res_unlock);
    }

    public void OnGuidedRankup(eHero idx)
    {
        eTooltip tooltip;

        // Below 1 cash the guide asks for a top-up; otherwise it picks the prompt from the current
        // rank.
        if (LocalUser.Instance.Cash < 1)        // 1 캐시도 없는 경우
        {
            tooltip = eTooltip.lack_rankup;     // 캐시 충전 하세요
        }
        else                                    // 1 캐시 이상으로 반제가 가능한 경우
        {
            switch (LocalUser.GetHero(idx).Rank)
            {
                case eHeroRank.d:
                case eHeroRank.c:
                case eHeroRank.b: tooltip = eTooltip.rankup; break;         // 반제 대기 & 반제 가능
                case eHeroRank.a: tooltip = eTooltip.rankup_longer; break; // 이미 랭크 A임
                default:
                    Debug.LogError("Invalid Hero Rank!");
                    return;
            }
        }

        // isGuided keeps any unlock prompt and gives the bubble the longer 5-second display.
        CheckTooltip(idx, tooltip, true);
    }

    // 지정 만료 시간 후 출력 사라지기
    private System.Collections.IEnumerator CloseTooltip(eHero idx, float waitPeriod = 2.5f)
    {
        // After the wait, the bubble is hidden and its state reset to none so later checks can
        // show it again.
        WaitForSeconds waitSec = new WaitForSeconds(waitPeriod);
        yield return waitSec;
        _trTooltip[(int)idx].gameObject.SetActive(false);
        _stateTooltip[(int)idx] = eTooltip.none;
    }
}
