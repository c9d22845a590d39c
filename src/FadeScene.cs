/*
 * Plays a scene transition: Run activates the overlay, replays the "illust" child's position tween
 * with a sound, and fades in one fixed update later through LateShow. Close hides and deactivates
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadeScene : UIPopup
{
	public void Run()
	{
		gameObject.SetActive(true);
		GetComponent<TweenAlpha>().ResetToBeginning();
		StartCoroutine(LateShow());
		var rscIllust = "illust";
		var obj = gameObject.transform.Find(rscIllust).gameObject;
		var tween = obj.GetComponent<TweenPosition>();
		LocalUser.gSoundMgr.PlaySfx(SoundManager.eSfx.movemap);
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	protected override IEnumerator LateShow()
	{
		// Waiting one fixed update lets the reset alpha tween apply before Show and the fade-in.
		var waitPeriod = new WaitForFixedUpdate();
		yield return waitPeriod;
		Show();
		GetComponent<TweenAlpha>().PlayForward();
	}

	public void Close()
	{
		Hide();
		gameObject.SetActive(false);
	}
}
