using UnityEngine;

public class UpgradeRank : MonoBehaviour
{
	public void CallbackUpgradeRank(GameObject obj, UIButton btn)
	{
	}

	public void Refresh()
	{
	}
}
