/*
 * Declares an empty MonoBehaviour that brings the Igaworks plugin namespace into scope.
 */
using UnityEngine;
using IgaworksUnityAOS;

public class UIAdController : MonoBehaviour {
}
