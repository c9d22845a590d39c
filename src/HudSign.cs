/*
 * Plays the wave banner. Refresh fills the type and name text for a boss or normal wave and starts
 * the sign's height tween. The finish handlers then reveal the type and the name in turn, shaking
 * the camera and playing a sound for bosses, and Disable resets everything 2 s after OnFinished.
 * The fields are static so Refresh can be called without an instance, but Awake must have run
 * first to fill them.
 */
using UnityEngine;

public class HudSign : MonoBehaviour {
	private static UILocalize _waveTypeLocalize = null;
	private static UILocalize _waveNameLocalize = null;
	private static UILabel _waveType;
	private static UILabel _waveName;
	
	private static TweenHeight _tweenSign;
	private static TweenScale _tweenType;
	private static TweenScale _tweenName;

	private static bool _isBoss;

	void Awake() {
		// UILabel 바로 체크 해 둔다.
		foreach(UILabel label in GetComponentsInChildren<UILabel>()) {
			switch(label.name) {
			case "Type":
				_waveType = label;
				_tweenType = label.GetComponent<TweenScale>();
				break;
			case "Name":
				_waveName = label;
				_tweenName = label.GetComponent<TweenScale>();
				break;
			default:
				break;
			}
		}
		
		// 담아 놔야 로컬 구분할 때 유용함
		foreach(UILocalize localize in GetComponentsInChildren<UILocalize>()) {
			switch(localize.name) {
			case "Type":
				_waveTypeLocalize = localize;
				break;
			case "Name":
				_waveNameLocalize = localize;
				break;
			default:
				break;
			}
		}
		
		_tweenSign = GetComponent<TweenHeight>();
		_tweenSign.ResetToBeginning();
		_tweenType.ResetToBeginning();
		_tweenName.ResetToBeginning();
		
		_tweenType.GetComponent<UILabel>().enabled = false;
		_tweenName.GetComponent<UILabel>().enabled = false;
		_waveType.enabled = false;
		_waveName.enabled = false;
	}

	public static void Refresh(bool isBoss, string paramWaveName) {
		_isBoss = isBoss;
		
		string WaveTypeLocalize;
		string WaveNameLocalize = string.Empty;
		string LocalizedWaveType;
		string LocalizedWaveName;

		if(_isBoss) {
			WaveTypeLocalize = "hudSignBoss";
			LocalizedWaveType = Localization.Get(WaveTypeLocalize);
			WaveNameLocalize = string.Empty;
			// Boss waves show paramWaveName as given, with no localization lookup.
			LocalizedWaveName = paramWaveName;
		}
		else {
			WaveTypeLocalize = "hudSignNormal";
			LocalizedWaveType = Localization.Get(WaveTypeLocalize);
			// Korean puts the wave number before the stage word and other languages after it; for
			// wave 3 in English the text is the stage word, a space, then 3.
			switch(Localization.language) {
			case "Korean":
				LocalizedWaveName = PlayManager._wave.ToString() + Localization.Get("hudSignStage");
				break;
			case "English":
			default:
				LocalizedWaveName = Localization.Get("hudSignStage") + " " + PlayManager._wave.ToString();
				break;
			}
		}
		
		_waveTypeLocalize.key = WaveTypeLocalize;
		_waveNameLocalize.key = WaveNameLocalize;
		_waveTypeLocalize.value = LocalizedWaveType;
		_waveNameLocalize.value = LocalizedWaveName;
		
		// The labels stay hidden until the tween handlers reveal them in turn.
		_waveType.enabled = false;
		_waveName.enabled = false;
		
		_tweenSign.gameObject.SetActive(true);
		_tweenSign.PlayForward();
	}

	
	public void OnFinished() {
		if(_isBoss) {
			LocalUser.gUICameraShake.shake = 0.1f;
			LocalUser.gUICameraShake.enabled = true;
		}
		_waveName.enabled = true;
		// Keeps the banner up for 2 s before Disable hides it.
		Invoke("Disable", 2f);
	}

	public void OnFinishSignTween() {
		_tweenType.GetComponent<UILabel>().enabled = true;
		
		if(_isBoss) {
			// A boss type label starts at 4x scale and tweens over 0.1 s after a 0.15 s delay.
			// Normal waves use zero duration, so the label appears at once.
			_tweenType.from = new Vector3(4f, 4f, 1f);
			_tweenType.duration = 0.1f;
			_tweenType.delay = 0.15f;
		}
		else {
			_tweenType.from = new Vector3(1f, 1f, 1f);
			_tweenType.duration = 0f;
			_tweenType.delay = 0f;
		}
		
		_tweenType.PlayForward();
	}

	public void OnFinishTypeTween() {
		if(_isBoss) {
			LocalUser.gUICameraShake.shake = 0.1f;
			LocalUser.gUICameraShake.enabled = true;
		}

		_tweenName.GetComponent<UILabel>().enabled = true;


		if(_isBoss) {
			_tweenName.from = new Vector3(4f, 4f, 1f);
			_tweenName.duration = 0.1f;
			_tweenName.delay = 0.2f;

			LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.hud);
		}
		else {
			_tweenName.from = new Vector3(1f, 1f, 1f);
			_tweenName.duration = 0f;
			_tweenName.delay = 0f;
		}

		_tweenName.PlayForward();
		_waveType.enabled = true;
	}
	void Disable() {
		// Rewinds all three tweens so the next Refresh plays them from the start.
		_tweenSign.ResetToBeginning();
		
		_tweenType.ResetToBeginning();
		_tweenName.ResetToBeginning();
		
		_tweenSign.gameObject.SetActive(false);
		
		_waveType.enabled = false;
		_waveName.enabled = false;
	}
}
