using UnityEngine;

/// <summary>
/// Button adventure.
/// </summary>
public class BtnAdventure : MonoBehaviour 
{
	/// <summary>
	/// The tween scale.
	/// </summary>
	TweenScale _tweenScale;

	// Use this for initialization
	void Start ()
	{
		_tweenScale = this.GetComponent<TweenScale>();
		// Starts from the first tween frame so RcvToken always plays from the beginning.
		_tweenScale.ResetToBeginning();

	}
	
	/// <summary>
	/// Rcv the token.
	/// </summary>
	public void RcvToken ()
	{
		_tweenScale.PlayForward();
	}
}
