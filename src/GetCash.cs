/*
 * Pops a cash token from a spawn point, flies it to finPos, then updates the player's cash and the
 * HUD cash token. It uses the same per-frame states and ratio tween as the reward box. With
 * isCollect, the pop rises 0.2 and the value is added to LocalUser's Cash on arrival. Without it,
 * the pop rises only 0.05 and the value is taken from Cash in Init, so arrival only runs the HUD
 * token calls. A cash value of 0 or less changes nothing.
 */
using UnityEngine;

public class GetCash : MonoBehaviour
{
    enum eState { init, pop, fly, collect, terminate, }

    eState state;

    int      _cashVal;

    Vector3  _toTar;

    Vector3  _tarPos;    // 목표 좌표.
    Vector3  _srcPos;    // 시작 좌표.
    Vector3  _finPos;    // 종료 좌표.
    
    float    _ratio;        // 0~1 현재 위치 비율.
    float    _deltaRatio;   // 매 프래임의 속도(비율).

    const float _popLocalY = 0.2f;
    const float _popRankY  = 0.05f;
    bool     _isCollect;    // If false only pop up no collect.
    float    _moveSpeed = 0.14f;

    public void Init(Vector3 genPos, Vector3 finPos, int cashVal, bool isCollect)
    {
        _isCollect  = isCollect;
        _finPos     = finPos;

        _cashVal    = cashVal;

        _ratio      = 0.0f;
        _srcPos     = genPos;
        // x stays put and only y rises, so _toTar points straight up and its magnitude equals the
        // rise.
        _tarPos.x   = _srcPos.x;
        if (_isCollect) {
            _tarPos.y = _srcPos.y + _popLocalY;
        } else {
            // At speed 0.14 this pop runs at 0.14 / 0.05 = 2.8 per second, about 0.36 s. The
            // 0.2 rise runs at 0.14 / 0.2 = 0.7, about 1.4 s.
            _tarPos.y = _srcPos.y + _popRankY;
            // The deduction happens at spawn, so Cash is already lower while the token is still in
            // the air.
            if (cashVal > 0) {
                // only play.
                Singleton<LocalUser>.Instance.Cash -= (_cashVal);
            }
        }        
        _toTar      = _tarPos - _srcPos;
        _deltaRatio = _moveSpeed / _toTar.magnitude;
        gameObject.SetActive(true);
        this.state  = eState.pop;
    }

    void Update()
    {
        switch (state) {
            case eState.pop    : { this.OnEnterPop    (); } break;
            case eState.fly    : { this.OnEnterFly    (); } break;
            case eState.collect: { this.OnEnterCollect(); } break;
            case eState.terminate: { this.OnEnterTerminate(); } break;
            default: break;
        }
    }

    #region State

    void OnEnterPop()
    {
        if (CheckPos() == true) {
            // The fly leg starts from the current position because the frame that ends the pop
            // skips AnimateFly.
            _srcPos   = transform.position;
            _tarPos   = _finPos;
            _toTar    = _tarPos - _srcPos;

            // The fly time grows with the distance to finPos: 0.85 / 2 for 2 units gives about
            // 2.4 s.
            _moveSpeed  = 0.85f;

            _deltaRatio = _moveSpeed / _toTar.magnitude;

            _ratio    = 0.0f;
            state     = eState.fly;

        } else {
            AnimateFly();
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
        // isCollect only decides whether Cash grows and the hero controller is told. The token
        // receive and refresh run for any positive value, including a token whose cash was already
        // deducted.
        if (_cashVal > 0) {
            if (_isCollect) {
                Singleton<LocalUser>.Instance.Cash += _cashVal;
                LocalUser.gHeroCtrl.OnIncreasedCash();
            }
            // only play
            ControlManager._cellToken[(int)GameCommon.eToken.cash].GetComponentInParent<TokenCash>().RcvToken();
            LocalUser.gControlMgr.OnChangedToken(GameCommon.eToken.cash);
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
