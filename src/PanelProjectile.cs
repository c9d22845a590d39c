/*
 * Attaches to a panel object; Start and Update are empty hooks.
 */
using UnityEngine;

public class PanelProjectile : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
