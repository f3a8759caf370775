/*
 * Serializable pairing of a GameObject with an invert flag, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public struct ActivationTarget
{
    public GameObject target;
    public bool invert;
}
