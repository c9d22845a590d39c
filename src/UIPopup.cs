/*
 * Base for popups that show and hide by shifting their pane. Awake records the pane's starting x;
 * Show subtracts it and Hide adds it back, both also moving by _alternativeY when it is positive
 * and playing the popup sound. Calls must alternate, or the offset accumulates.
 */
using UnityEngine;
using System.Collections;

public class UIPopup : MonoBehaviour 
{
	protected float _offsetX;
	protected float _alternativeY;

	protected RectTransform _rtPane;
	
	protected virtual void Awake()
	{	
		_rtPane = GetComponent<RectTransform>();
		_offsetX = _rtPane.localPosition.x;
	}
	
	protected virtual IEnumerator LateShow()
	{
		WaitForFixedUpdate waitPeriod = new WaitForFixedUpdate();
		yield return waitPeriod;
		
		Show();
	}
	
	protected virtual void Show()
	{
		Vector2 localPos = _rtPane.localPosition;
		localPos.x -= _offsetX;
		localPos.y = (_alternativeY>0) ? localPos.y - _alternativeY : localPos.y;
		_rtPane.localPosition = localPos;
		
		LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.popup);
	}

	protected void Hide()
	{
		Vector2 localPos = _rtPane.localPosition;
		localPos.x += _offsetX;
		localPos.y = (_alternativeY>0) ? localPos.y + _alternativeY : localPos.y;
		_rtPane.localPosition = localPos;

		HudController._activePopup = HudController.ePopup.none;
		
		LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.popup);
	}
}
