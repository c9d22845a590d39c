/*
 * Shows a floating damage number. Play sets the text and starts the scale and fade tweens at once;
 * 0.3 s later the label starts drifting up at 0.15 units per second until OnFinish destroys it.
 */
using UnityEngine;

public class HudDamageVal : MonoBehaviour {
	enum eState {
		init,
		move,
		terminate,
	}
	private TweenScale _tweenScale;
	private TweenAlpha _tweenAlpha;
	private UILabel _label;
	private bool _isInit;

	private float _distScalar;
	private const float _moveSpeed = 0.15f;
	private eState _state;
	
	public void Init() {
		// Runs once, so repeated Play calls reuse the cached components.
		if(_isInit) return;

		_label = GetComponent<UILabel>();
		_tweenScale = GetComponent<TweenScale>();
		_tweenAlpha = GetComponent<TweenAlpha>();
		
		_tweenScale.ResetToBeginning();
		_tweenAlpha.ResetToBeginning();
		
		_isInit = true;
	}

	public void Play(int damage) {
		Init();

		string damageStr = GameCommon.Make3DigitNumber(damage);
		_label.text = damageStr;

		Invoke("TweenMove", 0.3f);
		_tweenScale.PlayForward();
		_tweenAlpha.PlayForward();
	}

	void TweenMove() {
		_state = eState.move;
	}

	void Update() {
		if(_state.Equals(eState.move)) {
			_distScalar = _moveSpeed * Time.deltaTime;
			gameObject.transform.Translate(0f, _distScalar, 0f);
		}
	}

	public void OnFinish() {
		Destroy(gameObject);
	}
}
