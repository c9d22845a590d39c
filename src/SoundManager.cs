/*
 * Loads music and effect clips from Resources into arrays indexed by the eBgm and eSfx enums, and
 * plays them through the object's AudioSource. Init must run before PlaySfx, because it fills the
 * arrays, caches the AudioSource and copies the user's sound and music flags into the static
 * switches. It then starts the play track. PlayBgm swaps the clip and plays or stops it according
 * to _isBgm. PlaySfx fires a one-shot effect only when _isSfx is set.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	
	public enum eBgm{
		init = 0,
		play,
		
		/// <summary>
		/// cnt is not a track: its value equals the number of entries above it, and Init uses it to
		/// size the music array.
		/// </summary>
		cnt
	}
	
	public enum eSfx{
		fire_0 = 0,
		fire_1,
		fire_2,
		fire_3,
		hit_0,
		hit_1,
		hit_2,
		hit_3,
		bleed,
		die,
		heal,
		levelup,
		honorup,
		rankup,
		movemap,
		reset,
		popup,
		hud,
		gold,
		login,
		
		/// <summary>
		/// As with eBgm, cnt equals the number of effects and sizes the effect array, so a new
		/// effect must be added above it.
		/// </summary>
		cnt
	}
	
	/// <summary>
	/// Static switches shared by all instances; Init overwrites both from the local user's Sound
	/// and Bgm settings.
	/// </summary>
	public static bool _isSfx = false;
	public static bool _isBgm = false;
	
	private AudioClip[] _bgm;
	private AudioClip[] _sfx;
	private AudioSource _audioSrc;
	private const float _baseSfxScale = 4f;
	private const float _goldSfxScale = 2f;
	
	private const float _bgmVolume = 1f;
	

	public void Init()
	{
		_audioSrc = GetComponent<AudioSource>();
		
		_bgm = new AudioClip[(int)eBgm.cnt];
		_sfx = new AudioClip[(int)eSfx.cnt];
		
		_bgm[(int)eBgm.init] = (AudioClip)Resources.Load("_Audio/bgm_init");
		_bgm[(int)eBgm.play] = (AudioClip)Resources.Load("_Audio/bgm_play");
		
		_sfx[(int)eSfx.fire_0] 	 = (AudioClip)Resources.Load("_Audio/fire_0");
		_sfx[(int)eSfx.fire_1] 	 = (AudioClip)Resources.Load("_Audio/fire_1");
		_sfx[(int)eSfx.fire_2] 	 = (AudioClip)Resources.Load("_Audio/fire_2");
		_sfx[(int)eSfx.fire_3] 	 = (AudioClip)Resources.Load("_Audio/fire_3");
		
		_sfx[(int)eSfx.hit_0] 	 = (AudioClip)Resources.Load("_Audio/hit_0");
		_sfx[(int)eSfx.hit_1] 	 = (AudioClip)Resources.Load("_Audio/hit_1");
		_sfx[(int)eSfx.hit_2] 	 = (AudioClip)Resources.Load("_Audio/hit_2");
		_sfx[(int)eSfx.hit_3] 	 = (AudioClip)Resources.Load("_Audio/hit_3");
		
		_sfx[(int)eSfx.bleed] 	 = (AudioClip)Resources.Load("_Audio/bleed");
		_sfx[(int)eSfx.die] 	     = (AudioClip)Resources.Load("_Audio/die");
		_sfx[(int)eSfx.heal] 	 = (AudioClip)Resources.Load("_Audio/heal");
		_sfx[(int)eSfx.levelup]  = (AudioClip)Resources.Load("_Audio/levelup");
		_sfx[(int)eSfx.honorup]  = (AudioClip)Resources.Load("_Audio/honorup");
		_sfx[(int)eSfx.rankup]	 = (AudioClip)Resources.Load("_Audio/rankup");
		_sfx[(int)eSfx.movemap]  = (AudioClip)Resources.Load("_Audio/movemap");
		_sfx[(int)eSfx.reset]	 = (AudioClip)Resources.Load("_Audio/reset");
		_sfx[(int)eSfx.popup]	 = (AudioClip)Resources.Load("_Audio/popup");
		
		_sfx[(int)eSfx.hud]	     = (AudioClip)Resources.Load("_Audio/hud");
		_sfx[(int)eSfx.gold]	     = (AudioClip)Resources.Load("_Audio/gold");
		_sfx[(int)eSfx.login]	 = (AudioClip)Resources.Load("_Audio/login");
		
		_isSfx = Singleton<LocalUser>.Instance.Sound;
		_isBgm = Singleton<LocalUser>.Instance.Bgm;
		
		PlayBgm(eBgm.play);
	}
	
	public void PlayBgm(eBgm idx)
	{
		AudioSource audioSrc = GetComponent<AudioSource>();
		audioSrc.clip = _bgm[(int)idx];
		// The volume is set on the shared source, so it also scales the one-shot effects that
		// PlaySfx plays through that source.
		audioSrc.volume = _bgmVolume;
		
		if(_isBgm){
			audioSrc.Play();
		} else {
			audioSrc.Stop();
		}
	}
	
	// Play effect sound
	public void PlaySfx(eSfx idx)
	{
		if(_isSfx==false){
			return;
		} else {
			// Gold plays at volume scale 2 and every other effect at 4; PlayOneShot multiplies the
			// source volume by this scale.
			float reqSfxScale = idx.Equals(eSfx.gold)?_goldSfxScale:_baseSfxScale;
			
			_audioSrc.PlayOneShot(_sfx[(int)idx], reqSfxScale);
		}
	}
}
