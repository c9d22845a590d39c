/*
 * Deactivates its own game object whenever OnFinishTween is called.
 */
using UnityEngine;

public class FxIconRankUpgrade : MonoBehaviour
{
	public void OnFinishTween()
	{
		gameObject.SetActive(false);
	}
}
