// Stand-in for NGUI's widgets: UILabel, UISprite, UIButtonColor, UIButton (runs onClick on a tap unless
// disabled), UISpriteAnimation, UIScrollView and UIGrid, holding only what the game's scripts use.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Pressed, Disabled }

	public State state;

	public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite;
	public string pressedSprite;
	string _normalSprite;

	/// <summary>The sprite shown at rest; the button's own sprite follows it.</summary>
	public string normalSprite
	{
		get { return _normalSprite; }
		set
		{
			_normalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond;
}

public class UIScrollView : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
}
