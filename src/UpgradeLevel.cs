using UnityEngine;

public class UpgradeLevel : MonoBehaviour
{
	public void CallbackUpgradeLevel(GameObject obj, UIButton btn)
	{
	}
}
