/*
 * Holds hero data. HeroUpgradeData is a set of static formulas that turn a hero's type, level,
 * honor and rank into damage, attacks per second and upgrade or unlock costs. HeroData is a
 * per-hero record filled from a DbHero row. Damage is built in a fixed order: level sets a base,
 * honor adds 10 % per step, then rank adds its bonus on top. Each step truncates to int.
 */
using UnityEngine;

public class GameStruct : MonoBehaviour
{
    public struct HeroUpgradeData
    {
        const int   _base_damage_aforce     = 10;
        const int   _base_damage__minion    = 5;
        const int   _add_val_damage_aforce  = 10;   // 레벨 업시 증가 값.
        const int   _add_val_damage__minion = 5;    // 레벨 업시 증가 값.
        const int   _add_cost_level         = 150;  // 비용 단가.
        const int   _add_cost_honor         = 5;    // 비용 단가.
        const int   _unlock_cost_minion_0   = 50;
        const int   _unlock_cost_minion_1   = 100;
        const int   _unlock_cost_minion_2   = 200;
        const int   _unlock_cost_minion_3   = 400;
        /// <summary>
        /// The honor rate is per step, so honor 3 adds 30 %. The rank rates below are added to the
        /// damage, so rank a doubles it.
        /// </summary>
        public const float   _add_percent_damage         = 0.1f;    // 10% of 명예 단계당 증폭 비율.
        public const float   _add_percent_damage_rank_d  = 0.0f;    // d
        public const float   _add_percent_damage_rank_c  = 0.2f;    // c
        public const float   _add_percent_damage_rank_b  = 0.5f;    // b
        public const float   _add_percent_damage_rank_a  = 1.0f;    // a

        /// <summary>
        /// Attack speed per rank rises 1, 1.5, 2.5, 4. none and any out-of-range value fall to the
        /// default 1.0, the same as d.
        /// </summary>
        public static float GetAPS(GameCommon.eHeroRank rank)
        {
            float ret = 0.0f;
            switch (rank) {
                case GameCommon.eHeroRank.d:   { ret = 1.0f; } break;    // d
                case GameCommon.eHeroRank.c:   { ret = 1.5f; } break;    // c
                case GameCommon.eHeroRank.b:   { ret = 2.5f; } break;    // b
                case GameCommon.eHeroRank.a:   { ret = 4.0f; } break;    // a
                default: { ret = 1.0f; } break;    // error
            }
            return ret;
        }

        /// <summary>
        /// Level 0 and level 1 both give the base, and each level above adds one step. aforce at
        /// level 5 gives 10 + 4 * 10 = 50, and a minion at level 5 gives 5 + 4 * 5 = 25. Any other
        /// type returns 0.
        /// </summary>
        public static int GetDamageLevel(GameCommon.eHeroType type, int level)
        {
            // 'level' can be '0' over.
            int tmp = Mathf.Max(level - 1, 0);
            int ret = 0;
            if (type == GameCommon.eHeroType.aforce) {
                ret = _base_damage_aforce + (tmp * _add_val_damage_aforce);
            } else if (type == GameCommon.eHeroType.minion) {
                ret = _base_damage__minion + (tmp * _add_val_damage__minion);
            }
            return ret;
        }

        /// <summary>
        /// Negative honor counts as 0, and the bonus is truncated. 50 damage at honor 3 adds
        /// (int)(50 * 0.3) = 15 for 65. A small base can lose the bonus: 5 at honor 1 adds (int)0.5
        /// = 0.
        /// </summary>
        public static int GetDamageHonor(int damage, int honor)
        {
            int tmpHonor = Mathf.Max(honor, 0);
            int tmp = (int)(damage * (tmpHonor * _add_percent_damage));
            return (damage + tmp);
        }

        /// <summary>
        /// Trace for aforce at level 5, honor 3, rank b: 50, then 65, then 65 + (int)(65 * 0.5) =
        /// 97.
        /// </summary>
        public static int GetDamage(GameCommon.eHeroType type, int level, int honor, GameCommon.eHeroRank rank)
        {
            int tmp0 = GetDamageLevel(type, level);
            int tmp1 = GetDamageHonor(tmp0, honor);
            int ret = GetDamageRank(tmp1, rank);   // 랭크 업그레이드에 의항 배가치 적용.
            return ret;
        }

        public static int GetDamageRank(int damage, GameCommon.eHeroRank rank)
        {
            float percentRank = 0.0f;
            switch (rank) {
                case GameCommon.eHeroRank.d:   { percentRank = _add_percent_damage_rank_d ; } break;    // d
                case GameCommon.eHeroRank.c:   { percentRank = _add_percent_damage_rank_c ; } break;    // c
                case GameCommon.eHeroRank.b:   { percentRank = _add_percent_damage_rank_b ; } break;    // b
                case GameCommon.eHeroRank.a:   { percentRank = _add_percent_damage_rank_a ; } break;    // a
                default: { percentRank = _add_percent_damage_rank_d ; } break;    // error
            }
            int tmp = (int)(damage * percentRank);
            return (damage + tmp);
        }

        /// <summary>
        /// Returns the clamped rank itself, 0 to 3, as the cost, without the unit prices above.
        /// </summary>
        public static int     GetUpgradeCostRank (int rank)     { rank = ((rank < 0)? 0 : rank); return (Mathf.Min(rank, 3)); }
        /// <summary>
        /// Linear in level: level 4 costs 600, and negative levels cost 0.
        /// </summary>
        public static int     GetUpgradeCostLevel(int level)    { 
            // 'level' can be '0' over.
            return (Mathf.Max(level, 0) * _add_cost_level); 
        }
        /// <summary>
        /// Honor h costs (h + 1) * 5, so honor 0 already costs 5 and honor 3 costs 20. Honor -1 or
        /// lower costs 0.
        /// </summary>
        public static int     GetUpgradeCostHonor(int honor)    { 
            // 'honor' start by 0.
            return (Mathf.Max(honor + 1, 0) * _add_cost_honor); 
        }
        /// <summary>
        /// index is read as an eHero, so 1 to 4 select the four minions at 50, 100, 200 and 400.
        /// aforce (0) and every other index return -1.
        /// </summary>
        public static int     GetUnlockCost      (int index)
        {
            switch ((GameCommon.eHero)index) {
                case GameCommon.eHero.minion_0: return(_unlock_cost_minion_0);
                case GameCommon.eHero.minion_1: return(_unlock_cost_minion_1);
                case GameCommon.eHero.minion_2: return(_unlock_cost_minion_2);
                case GameCommon.eHero.minion_3: return(_unlock_cost_minion_3);
                default: return(-1);
            }
        }
    }

    /// <summary>
    /// Per-hero record whose properties pass straight through to the fields. As a struct it is
    /// copied on assignment, so setting Level on a copy leaves the original unchanged.
    /// </summary>
    public struct HeroData
    {
        private int                 _index;     // data 는 index는 변동 없음.
        private GameCommon.eHeroType    _type;      
        private GameCommon.eHeroRank    _rank;      
        private float               _rankTimer; // 초단위.
        private int                 _level;     
        private int                 _honor;     

        public int  Index
        {
            get { return _index; }
            set { _index = value; }
        }
        public GameCommon.eHeroType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public GameCommon.eHeroRank Rank
        {
            get { return _rank; }
            set { _rank = value; }
        }
        public float RankTimer
        {
            get { return _rankTimer; }
            set { _rankTimer = value; }
        }
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        } 
        public int Honor
        {
            get { return _honor; }
            set { _honor = value; }
        }

        /// <summary>
        /// The stored ints are cast to enums, and a C# enum cast does not check range. A rank
        /// outside eHeroRank reaches GetAPS and GetDamageRank as their default case.
        /// </summary>
        public void LoadFromDb (DataStruct.DbHero src)
        {
            _index     = src.Index;
            _type      = (GameCommon.eHeroType)src.Type;
            _rank      = (GameCommon.eHeroRank)src.Rank;
            _rankTimer = src.RankTimer;
            _level     = src.Level;
            _honor     = src.Honor;
        }
    }
}
