/*
 * Holds game-wide enums, tuning constants, string event names and a few static helpers that need
 * no instance state. The helpers are a short number formatter with K/M/B/T suffixes, boss-wave
 * tests and the medal buff derived from the wave. Several enums end in a cnt member whose value
 * equals the number of members before it. Negative none members mark an unset value outside that
 * range. Each helper is a pure function of its argument, so they can be called in any order and
 * from anywhere.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameCommon : MonoBehaviour
{
    public enum eLanguage { english=0, korean, }
    public enum eScene { none=-1, init, play, }
    /// <summary>
    /// cnt_hud is 3, the number of token kinds before it. Casting cash and gold to int gives the
    /// indexes 0 and 2 that the coin scripts use into ControlManager._cellToken.
    /// </summary>
    public enum eToken { cash=0, medal, gold, cnt_hud, }
    public enum eParticle { level_up = 0, honor_up, touch, cnt, }
    public enum eEnemyType {
        ant = 0,
        dungster,
        beetler,
        mantis,
        cnt,
    }
    public enum eEnemyVar {
        us = 0,
        mx,
        uk,
        fr,
        eg,
        var0,
        cnt,
    }
    /// <summary>
    /// min is an alias for aforce (0), not a separate value, so cnt stays 2.
    /// </summary>
    public enum eHeroType { aforce = 0, minion, cnt, min = aforce, };
    /// <summary>
    /// Hero slots by index: aforce is slot 0 and the four minions are 1 to 4. These are the same
    /// numbers GetUnlockCost casts from its int index, and cnt is 5.
    /// </summary>
    public enum eHero {
        none=-1,
        aforce   = 0,
        minion_0 = 1,
        minion_1,
        minion_2,
        minion_3,
        cnt,
        min = aforce,
    };
    /// <summary>
    /// Ranks rise from d to a, numbered 0 to 3. GetAPS and GetDamageRank map each rank to a speed
    /// and a damage bonus and treat none like d.
    /// </summary>
    public enum eHeroRank { none=-1, d, c, b, a, cnt, };
    public enum eTooltip {
        none=-1,
        unlock,
        rankup,
        rankup_longer,
        res_unlock,
        res_rankup_c,
        res_rankup_b,
        res_rankup_a,
        res_rankup_longer,
        lack_rankup,
        ready_rankup,
    }

    public enum eBuff {
        medalBuff = 0,
        cnt,
    }

    /// <summary>
    /// 900 waves split into 900 / 30 = 30 gates. The Stage event names below at multiples of 30 end
    /// at Stage900.
    /// </summary>
    public const int MAX_WAVE       = 900;
    public const int WAVE_PER_GATE  = 30;
    public const int ADVENTURE_REWARD_CASH = 2;

    /// <summary>
    /// Event-name strings that nothing in this file reads. Each numbered family has names for 1 to
    /// 9 plus a single 10over name.
    /// </summary>
    public const string ADBRIX_ACHIEVEMENT = "Achievement";
    public const string ADBRIX_AD_BANNER_FULL1 = "AD_banner_full1";
    public const string ADBRIX_AD_BANNER_FULL10OVER = "AD_banner_full10over";
    public const string ADBRIX_AD_BANNER_FULL2 = "AD_banner_full2";
    public const string ADBRIX_AD_BANNER_FULL3 = "AD_banner_full3";
    public const string ADBRIX_AD_BANNER_FULL4 = "AD_banner_full4";
    public const string ADBRIX_AD_BANNER_FULL5 = "AD_banner_full5";
    public const string ADBRIX_AD_BANNER_FULL6 = "AD_banner_full6";
    public const string ADBRIX_AD_BANNER_FULL7 = "AD_banner_full7";
    public const string ADBRIX_AD_BANNER_FULL8 = "AD_banner_full8";
    public const string ADBRIX_AD_BANNER_FULL9 = "AD_banner_full9";
    public const string ADBRIX_AD_HOUSE = "AD_house";
    public const string ADBRIX_AD_VIDEO_DIAMOND1 = "AD_video_diamond1";
    public const string ADBRIX_AD_VIDEO_DIAMOND10OVER = "AD_video_diamond10over";
    public const string ADBRIX_AD_VIDEO_DIAMOND2 = "AD_video_diamond2";
    public const string ADBRIX_AD_VIDEO_DIAMOND3 = "AD_video_diamond3";
    public const string ADBRIX_AD_VIDEO_DIAMOND4 = "AD_video_diamond4";
    public const string ADBRIX_AD_VIDEO_DIAMOND5 = "AD_video_diamond5";
    public const string ADBRIX_AD_VIDEO_DIAMOND6 = "AD_video_diamond6";
    public const string ADBRIX_AD_VIDEO_DIAMOND7 = "AD_video_diamond7";
    public const string ADBRIX_AD_VIDEO_DIAMOND8 = "AD_video_diamond8";
    public const string ADBRIX_AD_VIDEO_DIAMOND9 = "AD_video_diamond9";
    public const string ADBRIX_BI = "BI";
    public const string ADBRIX_LOGIN = "Login";
    public const string ADBRIX_RANKING = "Ranking";
    public const string ADBRIX_RESET1 = "Reset1";
    public const string ADBRIX_RESET10OVER = "Reset10over";
    public const string ADBRIX_RESET2 = "Reset2";
    public const string ADBRIX_RESET3 = "Reset3";
    public const string ADBRIX_RESET4 = "Reset4";
    public const string ADBRIX_RESET5 = "Reset5";
    public const string ADBRIX_RESET6 = "Reset6";
    public const string ADBRIX_RESET7 = "Reset7";
    public const string ADBRIX_RESET8 = "Reset8";
    public const string ADBRIX_RESET9 = "Reset9";
    public const string ADBRIX_SHARE1 = "Share1";
    public const string ADBRIX_SHARE10OVER = "Share10over";
    public const string ADBRIX_SHARE2 = "Share2";
    public const string ADBRIX_SHARE3 = "Share3";
    public const string ADBRIX_SHARE4 = "Share4";
    public const string ADBRIX_SHARE5 = "Share5";
    public const string ADBRIX_SHARE6 = "Share6";
    public const string ADBRIX_SHARE7 = "Share7";
    public const string ADBRIX_SHARE8 = "Share8";
    public const string ADBRIX_SHARE9 = "Share9";
    public const string ADBRIX_STAGE1 = "Stage1";
    public const string ADBRIX_STAGE10 = "Stage10";
    public const string ADBRIX_STAGE10OVER = "Stage10over";
    public const string ADBRIX_STAGE120 = "Stage120";
    public const string ADBRIX_STAGE150 = "Stage150";
    public const string ADBRIX_STAGE180 = "Stage180";
    public const string ADBRIX_STAGE2 = "Stage2";
    public const string ADBRIX_STAGE20 = "Stage20";
    public const string ADBRIX_STAGE210 = "Stage210";
    public const string ADBRIX_STAGE240 = "Stage240";
    public const string ADBRIX_STAGE270 = "Stage270";
    public const string ADBRIX_STAGE3 = "Stage3";
    public const string ADBRIX_STAGE30 = "Stage30";
    public const string ADBRIX_STAGE300 = "Stage300";
    public const string ADBRIX_STAGE330 = "Stage330";
    public const string ADBRIX_STAGE360 = "Stage360";
    public const string ADBRIX_STAGE390 = "Stage390";
    public const string ADBRIX_STAGE4 = "Stage4";
    public const string ADBRIX_STAGE420 = "Stage420";
    public const string ADBRIX_STAGE450 = "Stage450";
    public const string ADBRIX_STAGE480 = "Stage480";
    public const string ADBRIX_STAGE5 = "Stage5";
    public const string ADBRIX_STAGE510 = "Stage510";
    public const string ADBRIX_STAGE540 = "Stage540";
    public const string ADBRIX_STAGE570 = "Stage570";
    public const string ADBRIX_STAGE6 = "Stage6";
    public const string ADBRIX_STAGE60 = "Stage60";
    public const string ADBRIX_STAGE600 = "Stage600";
    public const string ADBRIX_STAGE630 = "Stage630";
    public const string ADBRIX_STAGE660 = "Stage660";
    public const string ADBRIX_STAGE690 = "Stage690";
    public const string ADBRIX_STAGE7 = "Stage7";
    public const string ADBRIX_STAGE720 = "Stage720";
    public const string ADBRIX_STAGE750 = "Stage750";
    public const string ADBRIX_STAGE780 = "Stage780";
    public const string ADBRIX_STAGE8 = "Stage8";
    public const string ADBRIX_STAGE810 = "Stage810";
    public const string ADBRIX_STAGE840 = "Stage840";
    public const string ADBRIX_STAGE870 = "Stage870";
    public const string ADBRIX_STAGE9 = "Stage9";
    public const string ADBRIX_STAGE90 = "Stage90";
    public const string ADBRIX_STAGE900 = "Stage900";
    public const string ADBRIX_UNIT1_ADD = "Unit1_add";
    public const string ADBRIX_UNIT2_ADD = "Unit2_add";
    public const string ADBRIX_UNIT3_ADD = "Unit3_add";
    public const string ADBRIX_UNIT4_ADD = "Unit4_add";

    /// <summary>
    /// Formats a count with about three significant digits and a K, M, B or T suffix. It picks the
    /// largest unit not above the value and prints the integer part. It adds up to two decimals
    /// when that part has one digit, one decimal at two digits and none at three. Values below
    /// 1000, negatives included, fall into the unit branch and print as plain integers.
    /// </summary>
    public static string Make3DigitNumber(long value)
    {
        string strRet;
        int quotient;
        long remainder;

        long   basis    = 0;
        string postfix  = null;
        sbyte  offset   = 0;

        // offset is the number of zeros in basis minus one, so 10^offset is the place value of the
        // first decimal digit. For K, basis 1000 and offset 2 give 100.
        if (value >= 1000000000000L) {
            basis    = 1000000000000L;
            postfix  = "T";
            offset   = 11;
        } else if (value >= 1000000000L) {
            basis    = 1000000000L;
            postfix  = "B";
            offset   = 8;
        } else if (value >= 1000000L) {
            basis    = 1000000L;
            postfix  = "M";
            offset   = 5;
        } else if (value >= 1000L){
            basis    = 1000L;
            postfix  = "K";
            offset   = 2;
        } else {
            basis    = 1L;
            postfix  = "";
            offset   = 0;
        }

        // make quotient and remainder.
        quotient = (int)(value / basis);
        // quotient fits in an int: the largest long divided by 10^12 is about 9.2 million.
        remainder = (value % basis);

        // make quotient string.
        strRet = string.Format("{0:d}", quotient);

        // offset is 0 only for values under 1000, which get no decimals.
        if (offset > 0) {
            if (quotient >= 100) {
                // case of 100T, 100B, 100M, 100K.
                strRet += "";
            } else if (quotient >= 10) {
                // Two-digit case, one decimal, truncated rather than rounded. 12,345,678 gives
                // quotient 12 and remainder 345,678, so front is 345,678 / 100,000 = 3 and the
                // result is "12.3M". A zero decimal is dropped, so 12,000,000 gives "12M".
                long divide = (long)Math.Pow(10.0, offset);
                int front = (int)(remainder / divide);
                if (front > 0) {
                    // case of 10.0T, 10.0B, 10.0M, 10.0K.
                    strRet += "." + string.Format("{0:d}", front);
                }
            } else {
                // One-digit case: val is the first two decimal digits as a number from 0 to 99,
                // truncated. For 1,234,567 val = 2 * 10 + 34,567 / 10,000 = 23, giving "1.23M".
                // 1,050,000 gives val 5 and "1.05M", 1,200,000 gives val 20 and "1.2M", and
                // 1,000,000 gives "1M".
                long divide = (long)Math.Pow(10.0, offset);
                long prebase = (long)Math.Pow(10.0, offset - 1);
                long postfirst = (remainder % divide);
                int val = (int)(remainder / divide) * 10 + (int)(postfirst / prebase);
                if (val < 1) {
                    // case of 1.0T, 1.0B, 1.0M, 1.0K.
                    strRet += "";
                } else if (val < 10) {
                    // case of 1.00T, 1.00B, 1.00M, 1.00K.
                    strRet += ".0" + string.Format("{0:d}", val);
                } else if ((val % 10) < 1) {
                    // case of 11.0T, 11.0B, 11.0M, 11.0K.
                    strRet += "." + string.Format("{0:d}", val / 10);
                } else {
                    // case of 1.10T, 1.10B, 1.10M, 1.10K.
                    strRet += "." + string.Format("{0:d}", val);
                }
            }
        }

        // postfix is empty below 1000, so those values carry no suffix.
        return (strRet + postfix);
    }

#region BossStage
    /// <summary>
    /// Boss waves are 2, 5, 8 and every third wave after. Wave 5 gives (5 - 2) % 3 = 0 and is a
    /// boss, while wave 6 is not. The wave &gt;= 2 guard also keeps out values like -1, whose (-3)
    /// % 3 would be 0.
    /// </summary>
    public static bool IsBossStage( int wave)
    {
        // wave의 형태, 2, 5, 8, ..., (3 * n) + 2
        if (wave >= 2) {
            // (del - 2) % 3 == 0
            if ((wave - 2) % 3 == 0) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Returns the 1-based count of boss waves up to and including wave: wave 8 gives (8 - 2) / 3 +
    /// 1 = 3. For a non-boss wave the integer division rounds down, so wave 6 gives 2, the serial
    /// of the last boss before it. Waves under 2 give 0.
    /// </summary>
    public static int GetBossSerialNumber(int wave)
    {
        int iRet = 0;

        // wave의 형태, 2, 5, 8, ..., (3 * n) + 2
        if (wave >= 2) {
            // n번째 boss stage.
            iRet = ((wave - 2) / 3) + 1;
        }
        return iRet;
    }
    #endregion

    #region BuffGettor
    /// <summary>
    /// 현재 적용되는 버프의 yield를 리턴한다.
    /// </summary>
    public static float CalcMedalBuff(int wave)
    {
        // One medal per completed gate of 30 waves, each worth 0.5. Wave 75 gives 75 / 30 = 2
        // medals and 1.0, while waves under 30 and negative waves return 0.
        float ret = 0.0f;

        int medalCnt = wave / WAVE_PER_GATE;
        if (medalCnt < 1) {
            return ret;
        }

        ret += (medalCnt * 0.5f);
        return ret;
    }
    #endregion
}
