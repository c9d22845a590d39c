/*
 * Drives the wave HUD: three slots show the previous, current and next wave numbers, and a gauge
 * shows either kill progress or boss damage. Init caches the slot objects, the gauge transform and
 * an effect position, and must run before any other method here. Refresh redraws the slots from
 * PlayManager._wave and sets the gauge up for boss or normal mode. RefreshProgressNormal and
 * RefreshProgressBoss then update the fill as play goes on. All state is static and shared.
 */
using UnityEngine;

public class HudWave : MonoBehaviour
{
    /// <summary>
    /// Slot indices into _objWave and into the per-call number array; cnt is the slot count, 3.
    /// </summary>
    private enum eWaveOrder { prev = 0, cur = 1, next = 2, cnt = 3 };
    private static GameObject[] _objWave;
    private static Transform _trProgress;
    
    static string _lblProgress = string.Empty;
    static Vector3 _fxPos;

    public static void Init()
    {
        _objWave = new GameObject[(int)eWaveOrder.cnt];
        _objWave[(int)eWaveOrder.prev] = GameObject.Find("Prev");
        _objWave[(int)eWaveOrder.cur] = GameObject.Find("Cur");
        _objWave[(int)eWaveOrder.next] = GameObject.Find("Next");

        _trProgress = GameObject.Find("WaveGauge").GetComponent<Transform>();

        // Captured once from the gauge's world position, so any offset applied to the gauge before
        // Init is included, but later moves of the gauge do not shift the wave-clear effect.
        _fxPos = _trProgress.position;
        _fxPos.x += 0.18f;
    }

    public static void Refresh(bool isBoss, out string waveName, out string waveNameKey)
    {
        int[] waveNumber = new int[(int)eWaveOrder.cnt];
        waveNumber[(int)eWaveOrder.prev] = PlayManager._wave - 1;
        waveNumber[(int)eWaveOrder.cur] = PlayManager._wave;
        waveNumber[(int)eWaveOrder.next] = PlayManager._wave + 1;

        for (int i = 0; i < (int)eWaveOrder.cnt; ++i)
        {
            // Every slot is re-enabled first, which undoes an earlier hide of the prev slot.
            _objWave[i].SetActive(true);

            UILabel label = _objWave[i].GetComponentInChildren<UILabel>();
            UISprite sprite = _objWave[i].GetComponent<UISprite>();

            bool bIsBoss = GameCommon.IsBossStage(waveNumber[i]) ? true : false;

            // Boss waves show a sprite instead of a number; in both branches only the cur slot
            // gets the highlighted sprite.
            if (bIsBoss)
            {
                label.text = string.Empty;

                if (eWaveOrder.cur.Equals((eWaveOrder)i))
                {
                    sprite.spriteName = "wave_elite";
                }
                else
                {
                    sprite.spriteName = "wave_boss_not";
                }
            }
            else
            {
                label.text = string.Format("{0:d}", waveNumber[i]);

                if (eWaveOrder.cur.Equals((eWaveOrder)i))
                {
                    sprite.spriteName = "wave_cur";
                }
                else
                {
                    sprite.spriteName = "wave_not";
                }
            }
        }

        // On wave 1 the prev slot would show wave 0, so it is hidden after the loop has re-enabled
        // it.
        if (PlayManager._wave.Equals(1))
            _objWave[(int)eWaveOrder.prev].SetActive(false);

        if (isBoss)
        {
            System.Random rnd = new System.Random();
            // Next(0, 10) excludes 10, so the key is one of bossName0 to bossName9, picked afresh
            // on each call.
            int num = rnd.Next(0, 10);

            string bossNameKey = "bossName" + num.ToString();

            _lblProgress = Localization.Get(bossNameKey);

            waveNameKey = bossNameKey;

            _trProgress.GetComponent<UISprite>().spriteName = "gauge_wave_red";
            _trProgress.GetComponentInChildren<UILocalize>().value = _lblProgress;

            // A new boss starts with an empty gauge: 0 / 100 gives a fillAmount of 0.
            RefreshProgressBoss(0, 100);
        }
        else
        {
            _trProgress.GetComponent<UISprite>().spriteName = "gauge_wave";

            _lblProgress = string.Empty;

            RefreshProgressNormal();

            waveNameKey = string.Empty;
        }

        // waveName mirrors the gauge caption chosen above; for a normal wave it is the value just
        // reset in the else branch.
        waveName = _lblProgress;
    }

    public static void RefreshProgressNormal()
    {
        float cntKill = PlayManager._cntKill;
        float cntkillForClear = PlayManager._killForClear;
        // The cast truncates toward zero. For example, killForClear 20 and cntKill 15 give 5
        // remaining, and the caption reads the pre text, a space, 5, then the post text.
        int remainLiveEnemy = (int)(cntkillForClear - cntKill);

        string preStr;

        // Once the kill target is met, the caption switches to a clear message, which differs
        // while a boss is still alive.
        if (remainLiveEnemy < 1)
        {
            if (PlayManager._bossAlive)
                preStr = Localization.Get("hudWaveGaugeClearBoss");
            else
                preStr = Localization.Get("hudWaveGaugeClearNormal");
        }
        else
        {
            preStr = Localization.Get("hudWaveGaugePre") + " " + string.Format("{0:d}", remainLiveEnemy) + Localization.Get("hudWaveGaugePost");
        }

        _trProgress.GetComponentInChildren<UILocalize>().value = preStr;
        // Fill is the raw kill ratio, e.g. 15 / 20 = 0.75.
        _trProgress.GetComponent<UISprite>().fillAmount = cntKill / cntkillForClear;
    }

    public static void RefreshProgressBoss(float totalDamage, float maxHp)
    {
        // Fill is damage over max HP, e.g. 250 of 1000 gives 0.25; the caption set by Refresh is
        // left as it is.
        _trProgress.GetComponent<UISprite>().fillAmount = totalDamage / maxHp;
    }

    public static void RunFxWaveClear()
    {
        // Clones the wave-clear template that ParticleController.Init found and deactivated, so
        // the clone also starts inactive.
        GameObject effect = GameObject.Instantiate(LocalUser.gParticleCtrl.m_effectWaveClear);
        effect.transform.SetParent(LocalUser.gParticleCtrl.transform, false);

        // SetParent with false keeps the local values, but the world position is overwritten here
        // anyway.
        effect.transform.position = _fxPos;
        effect.GetComponent<SeventyOneSquared.PDUnity>().Running = true;
        // The clone is activated only after it is placed and running.
        effect.SetActive(true);
    }

}
