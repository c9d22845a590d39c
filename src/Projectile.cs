/*
 * Moves a projectile left on its own 0.025 s state machine. SetProperty must run before Start,
 * which fails to start if the type is still none. Start picks the sprite from
 * PlayManager.projSprites and subscribes to the target's death event. Each fly tick adds range and
 * checks the trigger flag. A hit shows a damage number, plays the sound and damages the touched
 * enemy. Destroy unsubscribes and removes the object, and the target's death removes it through
 * ClearProjectile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Projectile : MonoBehaviour 
{
    /// <summary>
    /// cnt sizes PlayManager.projSprites, and none marks a projectile never configured.
    /// </summary>
    public enum eProjectile
    {
        none = -1,
        steel = 0, laser, plasma, smallMissile, heavyMissile, rocket, hammer, magnet, punch, cnt = 9, min = 0
    }
    private enum eState
    {
        begin, fly, hit, destroy, end
    }

    private Projectile.eState _state;
    private const float _fsmTime = 0.025f;



    /// <summary>
    /// Left as none, Start returns early, so no state machine runs.
    /// </summary>
    private Projectile.eProjectile _projectile = Projectile.eProjectile.none;
    private SoundManager.eSfx _hitSfx;

    /// <summary>
    /// Set in ActMove and added to _range on the following fly tick, so _range counts only moves
    /// already made.
    /// </summary>
    private float _distScalar;
    private float _moveSpeed;
    private int _damage;
    private bool _penetrate;
    /// <summary>
    /// Set to 1.1 by SetProperty. With speed 4, each move is 0.1, so the projectile travels about
    /// 1.1 to 1.2 units before removal.
    /// </summary>
    private float _maxRange;
    private float _range;
    /// <summary>
    /// Set by the trigger callback and read on the next fly tick.
    /// </summary>
    private bool _hit;
    private Collider2D _collider;





    Enemy _target;

    void Start()
    {
        if (_projectile.Equals(Projectile.eProjectile.none))
        {
            return;
        }
        _hit = false;

        SpriteRenderer sprite = this.gameObject.GetComponent<SpriteRenderer>();
        sprite.sprite = PlayManager.projSprites[(int)_projectile];

        // _target must be set, because the subscription dereferences it.
        _target.EvEnemyDie += ClearProjectile;
        
        _state = eState.begin;
        StartCoroutine(FSM());
    }

    IEnumerator FSM()
    {
        WaitForSeconds waitPeriod = new WaitForSeconds(_fsmTime);
        while (true)
        {
            switch (_state)
            {
                case eState.begin:
                    OnEnterBegin();
                    break;
                case eState.fly:
                    OnEnterFly();
                    break;
                case eState.hit:
                    OnEnterHit();
                    break;
                case eState.destroy:
                    OnEnterDestroy();
                    break;
            }

            yield return waitPeriod;
        }
    }

    void OnEnterBegin()
    {
        _range = 0.0f;
        _state = eState.fly;
    }

    /// <summary>
    /// The range check comes first, so a projectile past range is removed even if it hit. A hit
    /// still moves once more before damage is dealt.
    /// </summary>
    void OnEnterFly()
    {
        _range += _distScalar;
        if (CheckRange())
        {
            _state = eState.destroy;
            return;
        }

        if (CheckHit())
        {
            _state = eState.hit;
        }

        ActMove();
        
    }

    void OnEnterHit()
    {
        ActDamage();
        _state = eState.destroy;
    }

    void OnEnterDestroy()
    {
        _state = eState.end;

        _target.EvEnemyDie -= ClearProjectile;

        GameObject.Destroy(this.gameObject);
    }

    bool CheckRange()
    {
        if (_range > _maxRange)
        {
            return true;
        }

        return false;
    }

    bool CheckHit()
    {
        return _hit;
    }

    /// <summary>
    /// Only live objects tagged Enemy count. A later touch overwrites _collider, so the last enemy
    /// touched takes the damage.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Enemy")
        {
            if (collider.GetComponent<Enemy>().IsAlive == true)
            {
                _collider = collider;
                _hit = true;
            }
        }
    }

    /// <summary>
    /// Spawns the damage number under the HUD at the projectile's position and plays the hit sound.
    /// The enemy damaged is the one touched, which may differ from _target.
    /// </summary>
    void ActDamage()
    {
        GameObject obj = Instantiate(HudController._prefabDamageVal);
        obj.transform.SetParent(LocalUser.gHudCtrl.gameObject.transform, false);
        obj.transform.position = this.transform.position;
        obj.SetActive(true);

        HudDamageVal damageVal = obj.GetComponent<HudDamageVal>();
        damageVal.Play(_damage);

        LocalUser.gSoundMgr.PlaySfx(_hitSfx);

        _collider.gameObject.GetComponent<Enemy>().RcvDamage(_damage);
    }

    /// <summary>
    /// Translate defaults to local space, so the projectile moves along its own negative x.
    /// </summary>
    void ActMove()
    {
        _distScalar = _moveSpeed * _fsmTime;
        this.gameObject.transform.Translate(-_distScalar, 0.0f, 0.0f);
    }

    public void SetProperty(Projectile.eProjectile projectile, float moveSpeed, int damage, bool penetrate, Enemy target)
    {
        _projectile = projectile;
        _moveSpeed = moveSpeed;
        _damage = damage;
        _penetrate = penetrate;
        _maxRange = 1.1f;
        _target = target;
        _state = eState.begin;

        switch (_projectile)
        {
            case Projectile.eProjectile.steel:
                _hitSfx = SoundManager.eSfx.hit_0;
                break;
            case Projectile.eProjectile.laser:
                _hitSfx = SoundManager.eSfx.hit_1;
                break;
            case Projectile.eProjectile.plasma:
                _hitSfx = SoundManager.eSfx.hit_2;
                break;
            case Projectile.eProjectile.smallMissile:
                _hitSfx = SoundManager.eSfx.hit_3;
                break;
            // Only the first four types have their own hit sound; every other type uses hit_0.
            default:
                _hitSfx = SoundManager.eSfx.hit_0;
                break;
        }
    }

    /// <summary>
    /// Handler for the target's death event; removes the projectile at once.
    /// </summary>
    public void ClearProjectile()
    {
        GameObject.Destroy(this.gameObject);
    }
}
