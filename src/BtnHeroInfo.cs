/*
 * Caches the hero index from the parent UIHero's data at Start and passes it to the HUD's
 * hero-info handler on click; before Start it is none.
 */
using UnityEngine;


public class BtnHeroInfo : MonoBehaviour 
{
	private UIButton _btn;
	private GameCommon.eHero _index = GameCommon.eHero.none;

	// Use this for initialization
	void Start ()
	{
		_btn = this.GetComponent<UIButton>();

		GameStruct.HeroData heroData = 
			this.GetComponentInParent<UIHero>().ObjData;

		_index = (GameCommon.eHero)heroData.Index;

	}

	public void CallbackHeroInfo()
	{
		LocalUser.gHudCtrl.CallbackHeroInfo(_index);
	}
}
