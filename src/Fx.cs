/*
 * At Start, finds three effect objects in the scene by name, stores them as static templates and
 * deactivates them. Enemy.RunFx clones and activates copies of them.
 */
using UnityEngine;

public class Fx : MonoBehaviour
{
	public enum eFx
	{
		none = -1,
		enemyDie,
		heal,
		healAura,
		cnt
	}
	
	public static GameObject m_fxEnemyDie;
	public static GameObject m_fxHeal;
	public static GameObject m_fxHealAura;
	
	private void Start()
	{
		m_fxEnemyDie = GameObject.Find("FxEnemyDie");
		m_fxHeal = GameObject.Find("FxHeal");
		m_fxHealAura = GameObject.Find("FxHealAura");
		m_fxEnemyDie.SetActive(false);
		m_fxHeal.SetActive(false);
		m_fxHealAura.SetActive(false);
	}
}
