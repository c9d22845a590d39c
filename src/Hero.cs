/*
 * Runs a hero unit that loads its stats by index from LocalUser and fires at an enemy from
 * PlayManager._enemy on a fixed interval. Its projectile, firing sound and damage come from its
 * rank. SetUnit must come first, because InitHero, OnChangedHero and SetProjectile all read
 * _heroData. The handlers move _state along: begin resets the fire timer and goes idle, idle
 * restarts the ready loop, idleUpdate scans for a target, and attack fires until the target is
 * cleared. PlayNextMove walks the hero left under nextMove.
 */
using UnityEngine;

public class Hero : Unit {
	protected enum eState {
		init,
		begin,
		idle,
		idleUpdate,
		attack,
		attack_cease,
		move,
		nextMove,
	}
	protected float _elapsedTimeFire;
	protected float _timerFire;
	protected eState _state;
	//soundcontrol
	protected SoundManager.eSfx _attackSfx;

	//heroInfo
	protected float _range;
	protected int _damage;

	//attack
	protected Projectile.eProjectile _attackProjectile;
	protected Vector3 _projPosition;
	public Vector3 _originalPosition;
	protected float _projOffsetY;
	private GameCommon.eHeroType _heroType;
	public Enemy _target;

	protected Vector3 _tarPos;
	protected Vector3 _srcPos;
	protected Vector3 _toTar;
	protected float _deltaRatio;
	protected float _ratio;

	private GameCommon.eHero _index;
	protected GameStruct.HeroData _heroData;
	
	protected string _rscAniReady = string.Empty;
	protected string _rscAniAttack = string.Empty;
	protected string _rscAniMove = string.Empty;

	protected float _moveSpeed = 0.15f;

	protected virtual void Start() {
		_originalPosition = transform.position;
		SetProjectile();

		_state = eState.begin;
	}

	public void InitAni(GameObject objHero) {
		SetAnimation(_rscAniReady, true, _aniSpeed);
	}

	public void InitSpine(GameObject objHero) {
		GameCommon.eHeroType type = _heroData.Type;
		GameCommon.eHeroRank rank = _heroData.Rank;

		string name = string.Empty;
		if(type.Equals(GameCommon.eHeroType.aforce)) {
			name = "a_tabby_"+rank.ToString();
		}
		else {
			name = "a_minion_"+rank.ToString();
		}

		_skeletonAnimation = objHero.GetComponent<Spine.Unity.SkeletonAnimation>();
		_skeletonAnimation.Skeleton.SetSkinAsNew(name);
	}

	public void SetUnit(GameCommon.eHero index) {
		_index = index;
		_heroData = LocalUser.GetHero(_index);

		_state = eState.init;
	}
	public void OnChangedHeroStat() {
		// Refreshes data, type, projectile and damage without touching the skin, and resets to
		// begin so the fire timer restarts.
		_heroData = LocalUser.GetHero(_index);
		if(_heroData.Index.Equals(0)) {
			_heroType = GameCommon.eHeroType.aforce;
		}
		else {
			_heroType = GameCommon.eHeroType.minion;
		}
		SetProjectile();

		_state = eState.begin;
	}
	public virtual void OnChangedHero(bool isKeepAni=false) {
		_heroData = LocalUser.GetHero(_index);
		if(_heroData.Index.Equals(0)) {
			_heroType = GameCommon.eHeroType.aforce;
		}
		else {
			_heroType = GameCommon.eHeroType.minion;
		}
		InitHero(gameObject, isKeepAni);

		// Runs after _heroType is set, because GetDamage takes the type. Unlike OnChangedHeroStat,
		// this leaves _state as it is.
		SetProjectile();
	}
	public void InitState() {
		_state = eState.idle;
	}
	public void InitHero(GameObject objHero, bool isKeepAni=false) {
		_range = 1.1f;

		float aps = GameStruct.HeroUpgradeData.GetAPS(_heroData.Rank);
		// Seconds between shots; for example, 2 attacks per second gives 0.5.
		_timerFire = 1f/aps;

		// Attack animation speed depends on both hero type and rank; other ranks fall back to 1.
		if(_heroData.Type.Equals(GameCommon.eHeroType.aforce)) {
			switch(_heroData.Rank) {
			case GameCommon.eHeroRank.d:
				_aniSpeedAttack = 1f;
				break;
			case GameCommon.eHeroRank.c:
				_aniSpeedAttack = 1.5f;
				break;
			case GameCommon.eHeroRank.b:
				_aniSpeedAttack = 1f;
				break;
			case GameCommon.eHeroRank.a:
				_aniSpeedAttack = 1.5f;
				break;
			default:
				_aniSpeedAttack = 1f;
				break;
			}
		}
		else {
			switch(_heroData.Rank) {
			case GameCommon.eHeroRank.d:
				_aniSpeedAttack = 1f;
				break;
			case GameCommon.eHeroRank.c:
				_aniSpeedAttack = 1.3f;
				break;
			case GameCommon.eHeroRank.b:
				_aniSpeedAttack = 1.9f;
				break;
			case GameCommon.eHeroRank.a:
				_aniSpeedAttack = 3.1f;
				break;
			default:
				_aniSpeedAttack = 1f;
				break;
			}
		}
		
		InitSpine(objHero);
		// isKeepAni skips the reset to the ready animation, so the current animation keeps running
		// after the skin change.
		if(!isKeepAni) {
			InitAni(objHero);
		}
	}

	

	public void PlayNextMove() {
		_srcPos = transform.position;
		_tarPos = _srcPos;
		_tarPos.x = _srcPos.x - 5f;
		_toTar = _tarPos - _srcPos;
		// Move target is 5 units left; the ratio runs 0 to 1 along _toTar at _moveSpeed units
		// per second and is clamped at arrival.
		_deltaRatio = _moveSpeed/ _toTar.magnitude ;
		
		// With _moveSpeed 0.15 over 5 units, _deltaRatio is 0.03, so the walk takes about 33 units
		// of _fsmTime.
		_ratio = 0f;
		_state = eState.nextMove;

		SetAnimation(_rscAniMove, true, 1f);
	}
	protected virtual void OnEnterBegin() {
		_elapsedTimeFire = 0f;
		_state = eState.idle;
	}
	protected virtual void OnEnterNextMove() {
		// On arrival the ratio stays clamped at 1 and the state does not change, so the hero keeps
		// being placed on the target.
		_ratio += _deltaRatio* _fsmTime;

		if(_ratio > 1f) {
			_ratio = 1f;
		}
		ActNext();
	}
	
	protected virtual void OnEnterIdle() {
		SetAnimation(_rscAniReady, true, _aniSpeed);
		_state = eState.idleUpdate;
	}
	
	protected virtual void OnUpdateIdle() {
		// A failed scan sets _state back to idle, so the ready loop is reapplied and the scan
		// repeats on the next pass.
		if( CheckTarget() ) {
			_state = eState.attack;
		}
	}
	
	protected virtual void OnEnterAttack() {
		_elapsedTimeFire += _fsmTime;

		// Fires only once the elapsed time exceeds the interval. The target is not rescanned here,
		// so shots go at the same enemy until EvRemoveTarget clears it.
		if(_elapsedTimeFire > _timerFire) {
			if(_target == null) {
				_state = eState.idle;
				return;
			}
			SetAnimation(_rscAniAttack, false, _aniSpeedAttack);
			// Removed before it is added, so one handler stays subscribed however many shots are
			// fired; it only reverts to the ready loop while still attacking.
			_skeletonAnimation.state.Complete -= CallbackCompleteAttack;
			_skeletonAnimation.state.Complete += CallbackCompleteAttack;

			ActFire();
			_elapsedTimeFire = 0f;
		}
	}
	void CallbackCompleteAttack(Spine.AnimationState state, int trackIndex, int loopCnt) {
		// Skips the revert once the state has moved on, for example to nextMove, so the walk
		// animation is not replaced.
		if(_state.Equals(eState.attack)) {
			SetAnimation(_rscAniReady, true, _aniSpeed);
		}
		return;
	}
	protected virtual bool CheckTarget() {
		Vector2 pos = transform.position;
		// Drops the death subscription on the old target before scanning, so a former target's
		// death cannot clear a new one.
		if(_target) { _target.EvEnemyDie -= EvRemoveTarget; }
		foreach (GameObject obj in PlayManager._enemy) {
			if(obj == null) { continue; }
			
			Vector2 enemyPos = obj.transform.position;
			_target = obj.GetComponent<Enemy>();
			
			// An enemy qualifies with a vertical gap under 0.1, or as a boss in any row; the first
			// match in list order wins. When nothing qualifies, _target keeps the last enemy
			// examined.
			if(Mathf.Abs(pos.y - enemyPos.y) < 0.1f || _target._isBoss) {
				// Subscribes on each successful scan, after the previous target's subscription was
				// dropped above; EvRemoveTarget clears the target when that enemy dies.
				_target.EvEnemyDie += new Enemy.DelEnemy(EvRemoveTarget);
				return true;
			}
		}
		_state = eState.idle;
		return false;
	}

	public void EvRemoveTarget() {
		if(_target) {
			_target = null;
		}
	}

	protected virtual void ActNext() {
		transform.position = _srcPos + _toTar*_ratio;
	}
	protected virtual void ActFire() {
		GameObject obj = GameObject.Instantiate(PlayManager._prefabProjectile);
		// false keeps local values on reparenting; the world position is set right after, raised
		// by _projOffsetY.
		obj.transform.SetParent(LocalUser.gPlayMgr.gameObject.transform, false);
		Vector3 pos = transform.position;
		pos.y += _projOffsetY;
		obj.transform.position = pos;
		
		Projectile projectile = obj.GetComponent<Projectile>();
		projectile.SetProperty (_attackProjectile, 1f, _damage, false, _target);

		LocalUser.gSoundMgr.PlaySfx(_attackSfx);
		obj.SetActive(true);
	}

	void SetProjectile() {
		// Each rank maps to one projectile and one firing sound; unknown ranks use the rank d
		// pair.
		switch(_heroData.Rank) {
		case GameCommon.eHeroRank.d:
			_attackProjectile = Projectile.eProjectile.steel;
			_attackSfx = SoundManager.eSfx.fire_0;
			break;
		case GameCommon.eHeroRank.c:
			_attackProjectile = Projectile.eProjectile.laser;
			_attackSfx = SoundManager.eSfx.fire_1;
			break;
		case GameCommon.eHeroRank.b:
			_attackProjectile = Projectile.eProjectile.plasma;
			_attackSfx = SoundManager.eSfx.fire_2;
			break;
		case GameCommon.eHeroRank.a:
			_attackProjectile = Projectile.eProjectile.smallMissile;
			_attackSfx = SoundManager.eSfx.fire_3;
			break;
		default:
			_attackProjectile = Projectile.eProjectile.steel;
			_attackSfx = SoundManager.eSfx.fire_0;
			break;
		}

		_damage = GameStruct.HeroUpgradeData.GetDamage(_heroType, _heroData.Level, _heroData.Honor, _heroData.Rank);
	}
}
