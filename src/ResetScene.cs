/*
 * Shows a reset popup whose fill bar is driven by a coroutine state machine. Run activates the
 * object, plays the reset sound, clears the bar and starts FSM. Every 0.1 seconds FSM calls the
 * handler for the current state, and each handler picks the next state: init starts LateShow,
 * begin moves to progress, progress fills the bar over about three seconds, and finish hides and
 * deactivates the popup.
 */
using UnityEngine;
using System.Collections;

public class ResetScene : UIPopup {
	enum eState
	{
		init,
		begin,
		progress,
		finish,
		exit
	}
	
	/// <summary>
	/// Static, so every ResetScene instance shares one state; Run sets it back to init before the
	/// loop starts.
	/// </summary>
	private static eState _state;
	private UISprite _progress;
	private float _progressVal = 0f;
	private const float _maxProgressVal = 3.0f;
	private const float _fsmTime = 0.1f; 
	
	protected override void Awake()
	{
		base.Awake();
		
		_state = eState.init;
		GameObject gameObj = transform.Find("progress").gameObject;
		_progress = gameObj.GetComponent<UISprite>();
	}
	
	private IEnumerator FSM()
	{
		WaitForSeconds waitSec = new WaitForSeconds(_fsmTime);
		
		while(true){
			switch(_state){
			case eState.init:
				OnEnterInit();
				break;
			case eState.begin:
				OnEnterBegin();
				break;
			case eState.progress:
				OnEnterProgress();
				break;
			case eState.finish:
				OnEnterFinish();
				break;
			case eState.exit:
				OnEnterExit();
				break;
			}
			
			yield return waitSec;
		}
	}
	
	public void Run()
	{
		gameObject.SetActive(true);
		LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.reset);
		ResetProgress();
		_state = eState.init;
		StartCoroutine(FSM());
	}
	
	private void OnEnterInit()
	{
		StartCoroutine(LateShow());
		_state = eState.begin;
	}
	
	private void OnEnterBegin()
	{
		_state = eState.progress;
	}
	
	private void OnEnterProgress()
	{
		if(_progressVal>=_maxProgressVal){
			_state = eState.finish;
		}
		_progressVal+=_fsmTime;
		// The fill is the fraction of the three-second span used so far. For example, 1.5 seconds
		// accumulated gives a fill of 0.5.
		_progress.fillAmount = _progressVal/_maxProgressVal;
	}
	
	private void OnEnterFinish()
	{
		_state = eState.exit;
		Hide();
		gameObject.SetActive(false);
	}
	
	private void ResetProgress()
	{
		_progressVal = 0f;
		_progress.fillAmount = _progressVal;
	}
	
	private void OnEnterExit()
	{
		ResetProgress();
		StopCoroutine(FSM());
	}
	
}
