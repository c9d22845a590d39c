/*
 * Animates a reward medal in two legs. Init spreads it from a spawn point to a fanned-out spot; it
 * then flies to HudController._rewardMedalTarPos, adds a token through the adventure button if it
 * carries one, and destroys itself. Update dispatches on state each frame. Both legs share
 * CheckPos and AnimateFly, which move the object along _toTar as _ratio rises from 0 to 1.
 */
using UnityEngine;

public class GetMedal : MonoBehaviour {
	private enum eState {
		init,
		pop,
		fly,
		collect,
		terminate,
	}
	/// <summary>
	/// Stays init until Init is called, and Update does nothing in that state.
	/// </summary>
	private eState state;
	private int _tokenVal;

	Vector3 _toTar;
	Vector3 _tarPos;
	Vector3 _srcPos;
	float _ratio;
	float _deltaRatio;

	const float popLocalX = 0.14f;
	const float popLocalY = 0.14f;


	/// <summary>
	/// Spreads totalCnt medals symmetrically: the first half go left, the rest right, and outer
	/// ones sit lower. Example: totalCnt 4 gives half 2, evenLocalX 0.14/1.5≈0.093, so index 0
	/// lands at x -0.14, y 0.
	/// </summary>
	public void Init(int index, int totalCnt, Vector3 genPos, int tokenVal) {
		_tokenVal = tokenVal;

		_ratio = 0f;
		_srcPos = genPos;

		bool isEven = (totalCnt%2).Equals(0);
		float evenLocalX = 0f;
		int half = (totalCnt>>1);
		if(!isEven) {
			half++;
		}
		else {
			evenLocalX = popLocalX/(half-1+0.5f);
		}
		int localIndex = index;
		if(index>=half) {
			localIndex = (half-1) - (index-half);
			if(!isEven) { localIndex--; }
		}
		float localX;
		if( half>1 ) {
			localX = ( popLocalX - evenLocalX )*(half-1-localIndex)/(half-1) + evenLocalX;
		}
		else {
			localX = evenLocalX;
		}
		float localY = 0f;
		// The centre medals sit lowest. For totalCnt 4, index 1 has localIndex 1, so it lands at x
		// -0.093, y -0.14. For totalCnt 3, index 1 lands at x 0, y -0.14.
		if( half>1 ) {
			localY = popLocalY*localIndex/(half-1);
		}
		if(index<half) { localX *= -1; }
		
		_tarPos.x = _srcPos.x + localX;
		_tarPos.y = _srcPos.y - localY;

		_toTar = _tarPos - _srcPos;
		// Progress per second is speed/distance. A zero-length offset (single medal) divides by
		// zero.
		_deltaRatio = _moveSpeed/_toTar.magnitude;

		gameObject.SetActive(true);
		
		state = eState.pop;
	}
	
	/// <summary>
	/// The initializer runs before Init, so the pop leg moves at 0.14 per second: an outer medal's
	/// 0.14-long offset takes one second.
	/// </summary>
	float _moveSpeed = popLocalX;

	void Update() {
		switch(state) {
		case eState.pop:
			OnEnterPop();
			break;
		case eState.fly:
			OnEnterFly();
			break;
		case eState.collect:
			OnEnterCollect();
			break;
		case eState.terminate:
			OnEnterTerminate();
			break;
		default:
			break;
		}
	}

	void OnEnterPop() {
		if(CheckPos()) {
			_srcPos = transform.position;
			_tarPos = HudController._rewardMedalTarPos;
			_toTar = _tarPos - _srcPos;

			_moveSpeed = 0.85f;
			_deltaRatio = _moveSpeed/_toTar.magnitude;
			_ratio = 0f;

			state = eState.fly;
		}
		else {
			AnimateFly();
		}
	}
	void OnEnterFly() {
		if(CheckPos()) {
			state = eState.collect;
		}
		else {
			AnimateFly();
		}
	}
	void OnEnterCollect() {
		if(_tokenVal>0) {
			HudController._btnAdventure.GetComponent<BtnAdventure>().RcvToken();
		}
		
		state = eState.terminate;
	}
	void OnEnterTerminate() {
		AnimateEnd();
	}

	bool CheckPos() {
		_ratio += _deltaRatio * Time.deltaTime;
		if(_ratio>1.0f) {
			_ratio = 1.0f;
			return true;
		}
		return false;
	}
	void AnimateFly() {
		transform.position = _srcPos + _toTar*_ratio;
	}
	void AnimateEnd() {
		Destroy(gameObject, 0.1f);
	}
}
