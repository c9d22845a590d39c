/*
 * Finds the children named Val and Icon, keeps each one's TweenScale and rewinds both at Start;
 * RcvToken then plays both forward. Start also stores the Icon's world position in the static
 * _posTokenCash so other code can read it.
 */
using UnityEngine;

public class TokenCash : MonoBehaviour {

	private UISprite _sprite;
	private TweenScale[] _tweenScale;
	
	public static Vector3 _posTokenCash;
	
	enum eChildren{
		val = 0,
		icon,
		
		cnt
	}
	
	// Use this for initialization
	void Start () {
		_sprite = GetComponent<UISprite>();
		
		_tweenScale = new TweenScale[(int)eChildren.cnt];
		Transform[] childTransform = gameObject.GetComponentsInChildren<Transform>();
		
		foreach (Transform tr in childTransform){
			switch (tr.name) {
			case "Val":
				_tweenScale[(int)eChildren.val] = tr.GetComponent<TweenScale>();
			break;
			case "Icon":
				_tweenScale[(int)eChildren.icon] = tr.GetComponent<TweenScale>();
				_posTokenCash = tr.position;
			break;
			default:
			break;
			}
		}
		
		// The loop expects both named children to exist, since each array slot is used without a
		// check.
		for(int i=0; i<(int)eChildren.cnt; i++){
			_tweenScale[i].ResetToBeginning();
		}
	}
	
	public void RcvToken()
	{	
		for(int i=0; i<(int)eChildren.cnt; i++){
			_tweenScale[i].PlayForward();
		}
	}
}
