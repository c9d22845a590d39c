/*
 * A hero variant whose coroutine checks its state every _fsmTime seconds. When it attacks, it
 * first looks for an enemy on its own row. If the first live enemy sits at another height,
 * CheckTarget sets up a straight vertical slide to that enemy's y and switches to move.
 * OnEnterMove advances that slide each tick and turns back to attack on arrival, so moving and
 * attacking alternate until enemies line up or none remain.
 */
using UnityEngine;
using System.Collections;

public class Aforce : Hero
{
	// Use this for initialization
	protected override void Start()
	{
		base.Start ();

		_projOffsetY = 0.08f;

		StartCoroutine (FSM ());
	}

	// finite state machin for running object
	private IEnumerator FSM()
	{
		WaitForSeconds waitSec = 
			new WaitForSeconds(_fsmTime);
		
		while (true)
		{
			switch (_state)
			{
				case eState.begin:
					OnEnterBegin();
					break;
	
				case eState.idle:
					OnEnterIdle();
					break;
	
				case eState.idleUpdate:
					OnUpdateIdle();
					break;
		
				case eState.attack:
					OnEnterAttack();
					break;
				
				case eState.move:
					OnEnterMove();
					break;

				case eState.nextMove:
					OnEnterNextMove();
					break;
			}

			yield return waitSec;
		}
	}

	protected void OnEnterMove()
	{
		if (CheckPos())
		{
			_elapsedTimeFire = _timerFire;
			_state = eState.attack;
		}

		// This runs on the arrival tick too, and because CheckPos clamped the ratio to 1, the hero
		// lands exactly on _tarPos.
		ActMove();
	}

	protected override void OnEnterAttack()
	{
		// A failed check has already set the state to move or idle, so the base attack is simply
		// skipped this tick.
		if (!CheckTarget())	return;

		base.OnEnterAttack();
	}

	private void ActMove()
	{
		transform.position = _srcPos + _toTar * _ratio;
	}

	private bool CheckPos()
	{
		// Ratio runs 0 to 1 along _toTar and is clamped at arrival. Example: speed 2, distance 4
		// gives delta 2/4 = 0.5 per second.
		_ratio += _deltaRatio * _fsmTime;

		if (_ratio > 1f)
		{
			_ratio = 1f;
			return true;
		}

		return false;		
	}

	protected override bool CheckTarget()
	{
		// Only the first non-null enemy is looked at: it becomes the target if aligned, otherwise
		// the hero heads for it.
		foreach (GameObject enemy in PlayManager._enemy)
		{
			if (enemy == null)	continue;
	
			_srcPos = transform.position;
			_tarPos = _srcPos;
			_tarPos.y = enemy.transform.position.y;
	
			// Vector3 equality in Unity is approximate, so a hero that arrived within a tiny
			// distance counts as aligned, and _toTar below is never zero.
			if (_srcPos == _tarPos)
			{
				if (_target) _target.EvEnemyDie -= EvRemoveTarget;
				_target = enemy.GetComponent<Enemy>();
				_target.EvEnemyDie += EvRemoveTarget;
	
				return true;
			}

			SetAnimation(_rscAniMove, true, 1f);
			_toTar = _tarPos - _srcPos;
			_deltaRatio = _moveSpeed / _toTar.magnitude;
			_ratio = 0f;
			_state = eState.move;
			
			return false;
		}

		// Reached when the enemy list is empty or holds only nulls.
		_state = eState.idle;
		return false;
	}

	public override void OnChangedHero (bool isKeepAni = false)
	{
		_rscAniReady = "rd_01";
		_rscAniAttack = "atk_m_01";
		_rscAniMove = "mv";

        base.OnChangedHero(isKeepAni);
    }		
}
