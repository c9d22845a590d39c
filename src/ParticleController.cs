/*
 * Finds the scene's effect objects by name and deactivates them, so they serve as templates that
 * other code clones.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    public GameObject m_effectUpgrade;
    public GameObject m_effectXFocus;
    public GameObject m_effectWaveClear;
    public GameObject m_effectRankReady;
    public GameObject m_effectRankUpgrade;

    public void Init()
    {
        m_effectUpgrade         = GameObject.Find("EffectUpgrade");
        m_effectXFocus          = GameObject.Find("EffectXFocus");
        m_effectWaveClear       = GameObject.Find("EffectWaveClear");
        m_effectRankReady       = GameObject.Find("EffectRankReady");
        m_effectRankUpgrade     = GameObject.Find("EffectRankUpgrade");

        // Find returns only active objects, so Init works once; a second call after this
        // deactivation would get null.
        m_effectUpgrade.SetActive(false);
        m_effectXFocus.SetActive(false);
        m_effectWaveClear.SetActive(false);
        m_effectRankReady.SetActive(false);
        m_effectRankUpgrade.SetActive(false);
    }

    void Update()
    {
    }
}
