/*
 * Base for Spine-animated units. SetAnimation replaces track 0 only when the name changes, so
 * repeated calls don't restart the clip or change its speed.
 */
using UnityEngine;
using Spine.Unity;

public class Unit : MonoBehaviour
{
	protected 	SkeletonAnimation 	_skeletonAnimation;
	
	private 	string	_curAni = string.Empty;
	protected	float	_aniSpeed = 1.0f;		
	protected	float	_aniSpeedAttack = 1.0f;	
	protected	float	_fsmTime = 0.025f;

	protected void SetAnimation(string name, bool loop, float speed)
	{
		if(name != _curAni)
		{
			var trackEntry = _skeletonAnimation.state.SetAnimation(0,name,loop);
			trackEntry.timeScale = speed;	
			_curAni = name;
		}
	}
}
