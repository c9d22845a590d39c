/*
 * Drives one enemy through a coroutine state machine. A subclass's SetEnemy first sets the skin
 * and scales HP and speed from the wave, then Start applies the skin and launches FSM. Each FSM
 * tick runs the OnEnter method for the current state, and that method may choose the next state.
 * While wandering, the enemy paces between two x bounds and heals at each turn. Damage from
 * RcvDamage is only acted on at the next tick. On death it spawns rewards; terminate then plays
 * the die animation, updates the PlayManager counters and raises EvEnemyDie, which also removes
 * the HP gauge.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class Enemy : Unit
{
	public bool _isBoss;

	public delegate void DelEnemy();
	public event DelEnemy EvEnemyDie;
	
	protected enum eState
	{
		init = 0,
		begin,
		wander,
		die,
		hold,
		terminate,
		end
	}

	protected const string _rscAniDie = "die";
	protected GameCommon.eEnemyType _enemyType;
	protected GameCommon.eEnemyVar _enemyVar;
	protected bool _dirRight;
	/// <summary>
	/// Wander bounds in world x: the enemy turns at _maxPosX going right and at _minPosX going
	/// left, but a boss going left keeps on to _genPosX instead.
	/// </summary>
	protected const float _maxPosX = 0.16f;
	protected const float _minPosX = -0.55f;
	protected const float _genPosX = -0.6f;
	/// <summary>
	/// Seconds spent in hold, added in steps of _fsmTime.
	/// </summary>
	protected float _elapsedHoldTime;
	protected float _distScalar;
	protected int _lane;
	protected int _maxHp;
	protected int _hp;
	protected int _goldCnt;
	protected int _cash;
	protected int _medal;
	/// <summary>
	/// Where effects spawn: y is fixed by SetEnemy at spawn height plus 0.04, and x is refreshed
	/// from the current position before each effect.
	/// </summary>
	protected Vector3 _fxPosition;
	protected Vector3 _curPos;
	protected UISprite _hpGauge;
	protected eState _state;
	protected string _rscAniMove = string.Empty;
	protected float _moveSpeed = 0.05f;
	protected string _skinname = string.Empty;

	public bool IsAlive
	{
		get
		{
			// Relies on enum order: init, begin and wander count as alive, and every state from
			// die onward does not.
			return _state < eState.die;
		}
	}

	protected virtual void Start()
	{
		// The skin comes from a subclass's SetEnemy, so that call must come before Start; without
		// a skin the FSM never starts.
		if (_skinname.Equals(string.Empty)) {
			return;
		}
		_skeletonAnimation = GetComponent<SkeletonAnimation>();
		_curPos = gameObject.transform.position;
		_dirRight = true;
		_skeletonAnimation.Skeleton.SetSkinAsNew(_skinname);
		// Animation speed follows movement speed relative to 0.05, so a speed of 0.07 gives 1.4.
		_aniSpeed = _moveSpeed / 0.05f / 1f;
		SetAnimation("rd", true, _aniSpeed);
		_state = eState.begin;
		StartCoroutine(FSM());
	}

	public void ActivateEvEnemyDie()
	{
		EvEnemyDie();
	}
		
	protected virtual IEnumerator FSM()
	{
		// One wait object is reused for every tick, and each state is dispatched once per tick, so
		// a state set inside a handler runs on the next tick.
		var waitSec = new WaitForSeconds(_fsmTime);
		while (true) {
			switch(_state) {
			case eState.begin:
				SetAnimation(_rscAniMove, true, _aniSpeed);
				OnEnterBegin();
				break;
			case eState.wander:
				SetAnimation(_rscAniMove, true, _aniSpeed);
				OnEnterWander();
				break;
			case eState.die:
				OnEnterDie();
				break;
			case eState.hold:
				OnEnterHold();
				break;
			case eState.terminate:
				OnEnterTerminate();
				break;
			}
			yield return waitSec;
		}
	}

	protected virtual void OnEnterBegin()
	{
		// HP is filled here, after SetEnemy has already scaled _maxHp.
		_hp = _maxHp;
		var objHpGauge = Instantiate(HudController._prefabHpGauge);
		objHpGauge.transform.SetParent(LocalUser.gHudCtrl.transform, false);
		Vector3 vec = this.transform.position;
		vec.y += 0.15f;
		if (this._isBoss) {
			// A boss's gauge sits 0.95 above its position instead of 0.15.
			vec.y += 0.8f;
		}
		objHpGauge.transform.position = vec;
		_hpGauge = objHpGauge.GetComponent<UISprite>();
		// Ties gauge removal to EvEnemyDie, which terminate and ClearObject both raise.
		EvEnemyDie += ClearHpGauge;
		_state = eState.wander;
	}

	protected virtual void OnEnterWander()
	{
		_hpGauge.fillAmount = (float) _hp / _maxHp;
		_curPos = gameObject.transform.position;
		// Dying is checked first; a tick that turns the enemy is spent on the turn and does not
		// move it.
		if (CheckDie()) {
			_state = eState.die;
		} else if (CheckTurn()){
			// none!
		} else {
			ActMove();
		}
	}

	protected virtual void OnEnterHold()
	{
		_elapsedHoldTime += _fsmTime;
		// After more than 4 seconds in hold, the enemy moves to terminate.
		if (_elapsedHoldTime > 4f) {
			_state = eState.terminate;
			_elapsedHoldTime = 0.0f;
		}
	}

	private IEnumerator ScheduleFx(Fx.eFx idx) 
	{
		float invokeVfx = 0.0f, invokeSfx = 0.0f;

		switch(idx)
		{
		case Fx.eFx.enemyDie:
			invokeVfx = 0.7f;
			invokeSfx = 1.0f;
			break;
		case Fx.eFx.heal:
			invokeVfx = 0.0f;
			break;
		case Fx.eFx.healAura:
			invokeVfx = 0.0f;
			break;
		}
		// The death visual appears after 0.7 s and its sound 0.3 s after that; heal effects play
		// at once with no extra sound here.
		WaitForSeconds waitPeriod = new WaitForSeconds(invokeVfx);
		yield return waitPeriod;
		RunFx(idx);

		if(idx.Equals(Fx.eFx.enemyDie)) {
			waitPeriod = new WaitForSeconds(invokeSfx - invokeVfx);
			yield return waitPeriod;
			LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.die);
		}
	}

	protected virtual void OnEnterDie()
	{
		LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.bleed);
		_elapsedHoldTime = 0.0f;
		// Hold is set while the rewards spawn, but the method ends on terminate, so the death
		// animation plays on the next tick.
		_state = eState.hold;
		_fxPosition.x = this.transform.position.x;
		StartCoroutine(ScheduleFx(Fx.eFx.enemyDie));		
		GameObject[] arrGold = new GameObject[_goldCnt];
		// Total gold scales with wave and coin count and is split evenly: wave 3 with 4 coins
		// gives 1200, or 300 per coin.
		int tokenGold = PlayManager._wave * _goldCnt * 100;
		int tokenGoldVal = tokenGold / _goldCnt;
		var objToken_gold = Instantiate(HudController._prefabGoldVal);
		objToken_gold.transform.SetParent(LocalUser.gHudCtrl.transform, false);
		Vector3 vec = transform.position;
		vec.y += 0.1f;
		vec.x += 0.1f;
		if (this._isBoss) {
			vec.y += 0.2f;
			vec.x += 0.1f;
		}
		objToken_gold.transform.position = vec;
		HudGoldVal gold = objToken_gold.GetComponent<HudGoldVal>();
		objToken_gold.SetActive(true);
		gold.Play(tokenGold);	
		Vector3 posFxFromDie = _fxPosition;
		posFxFromDie.z = 0f;
		// A box spawns only when an ad reward is ready and its notice is hidden; clearing the flag
		// means one box per ready reward.
		if (LocalUser.gAdMgr._isAdRewardReady
			&& !HudController._notiRewardBox.activeInHierarchy) {
			LocalUser.gAdMgr._isAdRewardReady = false;
			var objBox = Instantiate(PlayManager._prefabBox);
			objBox.transform.SetParent(LocalUser.gParticleCtrl.transform, false);
			Vector3 posBoxTar = HudController._notiBoxTarPos;
			objBox.GetComponent<GetBox>().Init(posFxFromDie, posBoxTar, _cash);
		}
		if (_cash > 0) {
			var objCash = Instantiate(PlayManager._prefabCash);
			objCash.transform.SetParent(LocalUser.gParticleCtrl.transform, false);
			Vector3 posTokenCash = TokenCash._posTokenCash;
			objCash.GetComponent<GetCash>().Init(posFxFromDie, posTokenCash, _cash, true);
		}
		if (_medal > 0) {
			PlayManager._rewardMedal += _medal;
			PlayManager._lastMedalRewardWave = PlayManager._wave;
			var objMedal = new GameObject[6];
			// Six medal pickups are spawned for one award, each given its index and the total of
			// 6.
			for (int i = 0; i < 6; ++i) {
				objMedal[i] = Instantiate(PlayManager._prefabMedal);
				objMedal[i].transform.SetParent(LocalUser.gParticleCtrl.transform, false);
				objMedal[i].GetComponent<GetMedal>().Init(i, 6, posFxFromDie, _medal);
			}
		}
		for (int i = 0; i < _goldCnt; ++i) {
			arrGold[i] = Instantiate(PlayManager._prefabGold); 
			arrGold[i].transform.SetParent(LocalUser.gParticleCtrl.transform, false);
			arrGold[i].GetComponent<GetGold>().Init(i, posFxFromDie, tokenGoldVal);
		}
		_state = eState.terminate;
	}

	protected virtual void OnEnterTerminate()
	{
		_elapsedHoldTime = 0.0f;
		_state = eState.hold;
		SetAnimation(_rscAniDie, false, 1.2f);
    	// The object is destroyed only when the non-looping die animation completes.
    	_skeletonAnimation.state.Complete += delegate {
    		Destroy(gameObject);
    	};
		// These bookkeeping steps run at once, without waiting for the animation to finish.
		PlayManager._enemy.Remove(gameObject);
		++PlayManager._cntKill;
		HudWave.RefreshProgressNormal();
		if(_isBoss) {
			PlayManager._bossAlive = false;
		}
		ActivateEvEnemyDie();
	}

	protected void ClearHpGauge()
	{
		if (_hpGauge) {
			Destroy(_hpGauge.gameObject);
		}
	}

	public void ClearObject()
	{
		// No FSM case handles end, so dispatch stops; Unity carries out Destroy at the end of the
		// frame, so the event below still runs.
		_state = eState.end;
		Destroy(gameObject);
		ActivateEvEnemyDie();
	}

	protected void RunFx(Fx.eFx idx)
	{
		GameObject src;

		switch(idx)
		{
		case Fx.eFx.enemyDie:
			src = Fx.m_fxEnemyDie;
			break;
		case Fx.eFx.heal:
			src = Fx.m_fxHeal;
			break;
		case Fx.eFx.healAura:
			src = Fx.m_fxHealAura;
			break;
		default:
			Debug.LogWarning("Invalid Fx Index!");
			return;
		}
		var obj = Instantiate(src);
		obj.transform.SetParent(PlayManager._fx.transform, false);
		obj.transform.position = _fxPosition;
		Vector3 vec = src.transform.localScale;
		// Boss effects are twice as wide and tall as the template.
		if (_isBoss) {
			vec.x *= 2f;
			vec.y *= 2f;
		}
		obj.transform.localScale = vec;
		obj.GetComponent<SeventyOneSquared.PDUnity>().Running = true;
		// Fx.Start deactivates the templates, so each clone has to be activated here.
		obj.SetActive(true);
	}

	protected bool CheckDie()
	{
		// HP can drop below zero after damage, so anything under 1 counts as dead.
		if (_hp < 1) {
			return true;
		}
		return false;
	}

	protected bool CheckTurn()
	{
		// Reaching either bound flips direction and heals; a boss moving left instead calls
		// FailBoss at _genPosX and removes itself.
		if (_dirRight) {
			if (_curPos.x >= _maxPosX) {
				ActChangeDirection();
				ActHeal();
				return true;
			}
		} else {
			if (_isBoss) {
				if (_curPos.x <= _genPosX) {
					PlayManager.FailBoss();
					ClearObject();
					return true;
				}
			} else {
				if (_curPos.x <= _minPosX) {
					ActChangeDirection();
					ActHeal();
					return true;
				}
			}
		}
		return false;
	}

	protected void ActMove()
	{
		// Each tick moves speed times tick length, negated when facing left; the gauge moves the
		// same distance so it stays above the enemy.
		_distScalar = (_moveSpeed * _fsmTime);
		if(!_dirRight) {
			_distScalar *= -1;
		}
		this.gameObject.transform.Translate(_distScalar, 0f, 0f);
		_hpGauge.gameObject.transform.Translate(_distScalar, 0f, 0f);
	}
	
	protected void ActHeal()
	{
		if (_isBoss) {
			// A boss heals 50% of max and others 20%, capped at max: with max 100, a normal enemy
			// at 30 goes to 50.
			_hp = Math.Min((int) (_hp + (_maxHp * 0.5f)), _maxHp);
		} else {
			_hp = Math.Min((int) (_hp + (_maxHp * 0.2f)), _maxHp);
		}
		LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.heal);
		_fxPosition.x = this.transform.position.x;
		StartCoroutine(ScheduleFx(Fx.eFx.heal));
		StartCoroutine(ScheduleFx(Fx.eFx.healAura));
		if (_isBoss) {
			HudWave.RefreshProgressBoss(_maxHp - _hp, _maxHp);
		}
	}

	protected void ActChangeDirection()
	{
		// Mirrors the body and gauge by negating x scale and toggles _dirRight to match.
		var vec = transform.localScale;
		vec.x *= -1;
		transform.localScale = vec;
		vec = _hpGauge.transform.localScale;
		vec.x *= -1;
		_hpGauge.transform.localScale = vec;
		_dirRight = !_dirRight;
	}

	public virtual void SetEnemy(GameCommon.eEnemyVar enemy, bool isBoss, int wave, int gold, int cash, int medal, int lane)
	{
		var vec = this.transform.position;
		vec.y += 0.04f;
		this._goldCnt = gold;
		this._cash = cash;
		this._medal = medal;
		this._lane = lane;
		this._fxPosition = vec;
		this._isBoss = isBoss;
		// Two integer-step boosts: add one max per 3 waves, then multiply by 1+3·(wave/10)². Base
		// 10 at wave 12: 10+4·10=50, then share 1 and rate 3 give 200; as a boss that becomes 4000
		// with 1.5× speed.
		_maxHp += (wave / 3) * _maxHp;
		var share = wave / 10;
		var rate = (float) Math.Pow(share, 2) * 3f;
		_maxHp += (int) (_maxHp * rate);
		if (_isBoss) {
			_maxHp *= 20;
			_moveSpeed *= 1.5f;
		}
	}
	
	public void RcvDamage(int damage)
	{
		// The gauge object is activated when damage lands while HP equals max.
		if (_hp.Equals(_maxHp)) {
			_hpGauge.gameObject.SetActive(true);
		}
		_hp -= damage;
		if (_isBoss) {
			HudWave.RefreshProgressBoss(_maxHp - _hp, _maxHp);
		}
		if (CheckDie()) {
			// Death is only flagged here; FSM handles it on its next tick.
			_state = eState.die;
		}
	}
}
