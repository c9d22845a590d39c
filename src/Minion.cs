/*
 * A hero variant that drives itself with a polled state machine and picks its animation names from
 * its rank.
 */
using UnityEngine;
using System.Collections;

public class Minion : Hero
{
    protected override void Start()
    {
        base.Start();

        _projOffsetY = 0.07f;

        StartCoroutine(FSM());
    }

    /// <summary>
    /// Polls forever, dispatching on _state every _fsmTime seconds. The wait object is built once,
    /// so a later change to _fsmTime does not alter the period. States not listed do nothing on
    /// that tick.
    /// </summary>
    IEnumerator FSM()
    {
        bool bLoop = true;
        WaitForSeconds waitSec = new WaitForSeconds(_fsmTime);

        while (bLoop)
        {
            switch (_state)
            {
                case Hero.eState.begin: OnEnterBegin(); break;
                case Hero.eState.idle: OnEnterIdle(); break;
                case Hero.eState.idleUpdate: OnUpdateIdle(); break;
                case Hero.eState.attack: OnEnterAttack(); break;
                case Hero.eState.nextMove: OnEnterNextMove(); break;
            }

            yield return waitSec;
        }
    }

    protected override void OnEnterAttack()
    {
        // Skips the attack tick when CheckTarget fails; _state is not changed here, so the check
        // repeats on the next tick.
        if (!CheckTarget())
        {
            return;
        }

        base.OnEnterAttack();
    }

    public override void OnChangedHero(bool isKeepAni = false)
    {
        // Rank d uses its ready clip for moving as well, b and c share clips, and any other rank
        // keeps the previous names before the base class applies them.
        switch (_heroData.Rank)
        {
            case GameCommon.eHeroRank.d:
                _rscAniReady = "rd_d";
                _rscAniAttack = "atk_d";
                _rscAniMove = "rd_d";
                break;
            case GameCommon.eHeroRank.c:
                _rscAniReady = "rd_bc";
                _rscAniAttack = "atk_bc";
                _rscAniMove = "mv_bc";
                break;
            case GameCommon.eHeroRank.b:
                _rscAniReady = "rd_bc";
                _rscAniAttack = "atk_bc";
                _rscAniMove = "mv_bc";
                break;
            case GameCommon.eHeroRank.a:
                _rscAniReady = "rd_a";
                _rscAniAttack = "atk_a";
                _rscAniMove = "mv_a";
                break;
        }

        base.OnChangedHero(isKeepAni);
    }
}
