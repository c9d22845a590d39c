/*
 * Moves a reward box in two tweened legs and then signals the HUD. Init starts a short pop from
 * the spawn point, and Update runs one state step per frame. The box then flies from where the pop
 * ended to finPos, turns on the HUD reward notice and is destroyed. Init must run first; before
 * it, the state is init and Update does nothing.
 */
using UnityEngine;

public class GetBox : MonoBehaviour
{
    #region MemberVar
    enum eState { init, pop, fly, collect, terminate, }

    eState state;

    int      _cashVal;

    Vector3  _toTar;

    Vector3  _tarPos;    // 목표 좌표.
    Vector3  _srcPos;    // 시작 좌표.
    Vector3  _finPos;    // 종료 좌표.
    
    float    _ratio;        // 0~1 현재 위치 비율.
    float    _deltaRatio;   // 매 프래임의 속도(비율).

    float    _moveSpeed = 0.1f;

    const float _popLocalX = 0.1f;
    const float _popLocalY = 0.1f;
    #endregion

    public void Init(Vector3 genPos, Vector3 finPos, int cashVal)
    {
        _finPos     = finPos;

        _cashVal    = cashVal;

        _ratio      = 0.0f;
        _srcPos     = genPos;
        _tarPos.x   = _srcPos.x + _popLocalX;
        _tarPos.y   = _srcPos.y - _popLocalY;
        _toTar      = _tarPos - _srcPos;
        // The step per second is speed over distance, so travel time grows with the distance.
        // Here 0.1 / 0.141 = 0.71, about 1.4 s for the pop.
        _deltaRatio = _moveSpeed / _toTar.magnitude;
        gameObject.SetActive(true);
        this.state  = eState.pop;
    }

    void Update()
    {
        switch (state) {
            case eState.pop      : { this.OnEnterPop      (); } break;
            case eState.fly      : { this.OnEnterFly      (); } break;
            case eState.collect  : { this.OnEnterCollect  (); } break;
            case eState.terminate: { this.OnEnterTerminate(); } break;
            default: break;
        }
    }

    #region State

    void OnEnterPop()
    {
        // On the frame _ratio passes 1, AnimateFly is skipped, so the box stays at the previous
        // frame's point. The fly leg therefore starts from transform.position rather than _tarPos.
        if (CheckPos() == true) {
            _srcPos   = transform.position;
            _tarPos   = _finPos;
            _toTar    = _tarPos - _srcPos;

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
        // Arrival only turns on the HUD reward notice at 6 frames per second; no cash changes
        // here.
        HudController._notiRewardBox.SetActive(true);
        HudController._notiRewardBox.GetComponent<UISpriteAnimation>().framesPerSecond = 6;

        state = eState.terminate;
    }
    void OnEnterTerminate()
    {
        AnimateEnd();
    }
    #endregion

    #region Feature
    /// <summary>
    /// Returns true only once _ratio exceeds 1, not at exactly 1. At 0.71 per second and 60 fps,
    /// each frame adds about 0.012.
    /// </summary>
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
    private void AnimateFly()
    {
        transform.position = _srcPos + (_toTar * _ratio); 
    }
    private void AnimateEnd()
    {
        Destroy(gameObject, 0.1f); 
    }
    #endregion
}
