/*
 * Deactivates its own game object whenever OnFinishTween is called.
 */
using UnityEngine;

public class FxIconLevelUpgrade : MonoBehaviour
{
	public void OnFinishTween()
	{
		gameObject.SetActive(false);
	}
}
