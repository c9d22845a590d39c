/*
 * Spawns a gold coin that is thrown by 2D physics and falls under gravity for 1.1 s. It is then
 * tweened to the HUD gold token, where its value is added to LocalUser's Gold with a sound. Init
 * starts an FSM coroutine that runs one state step after each physics step instead of using
 * Update. The object needs a Rigidbody2D, which Init looks up before applying the impulse.
 */
using UnityEngine;
using System.Collections;

public class GetGold : MonoBehaviour
{
    enum eState { init, pop, fly, collect, terminate, }

    Rigidbody2D rb;

    eState state;

    int      _goldVal;

    Vector3  _toTar;

    Vector3  _tarPos;    // 목표 좌표.
    Vector3  _srcPos;    // 시작 좌표.
    
    float    _ratio;        // 0~1 현재 위치 비율.
    float    _deltaRatio;   // 매 프래임의 속도(비율).

    float    _elapsedPopTime;

    float    _moveSpeed = 1.0f;

    public void Init(int index, Vector3 genPos, int goldVal)
    {
        _goldVal    = goldVal;

        _ratio      = 0.0f;

        transform.position = genPos;
        gameObject.SetActive(true);

        float   power = 4.0f;
        // After scaling by 4, the impulse has x from -0.6 to 0.6 and y from 0.4 to 0.8, so coins
        // scatter sideways and start upward.
        Vector2 randomForce = new Vector2(Random.Range(-0.15f, 0.15f), Random.Range(0.1f, 0.2f));
        randomForce *= power;
        if (randomForce.y < 0.0f) {
            // Let's go upword.
            randomForce.y *= -1;
        }

        rb = GetComponent<Rigidbody2D>();
        rb.AddForce(randomForce, ForceMode2D.Impulse);

        this.state  = eState.pop;
        // The loop has no exit; Unity stops a MonoBehaviour's coroutines when its GameObject is
        // destroyed.
        StartCoroutine(FSM());   //스테이트 패턴 작동.
    }

    IEnumerator FSM()
    { 
        WaitForFixedUpdate WaitPeriod = new WaitForFixedUpdate();
        while (true) {
            switch (state) {
                case eState.pop    : { this.OnEnterPop    (); } break;
                case eState.fly    : { this.OnEnterFly    (); } break;
                case eState.collect: { this.OnEnterCollect(); } break;
                case eState.terminate: { this.OnEnterTerminate(); } break;
                default: break;
            }
            yield return WaitPeriod;
        }
    }

    #region State

    void OnEnterPop()
    {
        _elapsedPopTime += Time.deltaTime;
        // _elapsedPopTime starts at 0 for a new component and only grows, so the 1.1 s counts from
        // the first step after Init.
        if (_elapsedPopTime >= 1.1f) {
            _srcPos   = transform.position;
            // The target is read once when the fly starts, so a later change to _posTokenGold does
            // not redirect a coin already flying.
            _tarPos   = TokenGold._posTokenGold;
            _toTar    = _tarPos - _srcPos;

            _deltaRatio = _moveSpeed / _toTar.magnitude;

            _ratio    = 0.0f;
            state     = eState.fly;

            // Gravity and velocity are cleared so physics does not pull the coin off its tweened
            // path. At speed 1.0, the fly takes as many seconds as its distance, so 3 units take 3
            // s.
            rb.gravityScale = 0;
            rb.velocity = Vector2.zero;
        }
    }

    void OnEnterFly()
    {
        if (CheckPos() == true) {
            state     = eState.collect;
        } else {
            AnimateFly();
        }
    }

    void OnEnterCollect()
    {
        if (_goldVal > 0) {
            ControlManager._cellToken[(int)GameCommon.eToken.gold].GetComponentInParent<TokenGold>().RcvToken();
            Singleton<LocalUser>.Instance.Gold += _goldVal;
            LocalUser.gControlMgr.OnChangedToken(GameCommon.eToken.gold);
            LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.gold);
        }

        state = eState.terminate;
    }

    void OnEnterTerminate()
    {
        AnimateEnd();
    }
    #endregion

    #region Feature
    private bool CheckPos()
    {
        _ratio += (_deltaRatio * Time.deltaTime);
        if (_ratio > 1.0f) {
            _ratio = 1.0f;
            // If target fix. -> terminate.
            return true;
        }
        return false;
    }

    void AnimateFly()
    {
        transform.position = _srcPos + (_toTar * _ratio); 
    }
    void AnimateEnd()
    {
        Destroy(gameObject, 0.1f); 
    }
    #endregion
}
