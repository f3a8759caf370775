using UnityEngine;

/// <summary>
/// Marks a tool the shaky hand can hold.
/// </summary>
public class Handheld : MonoBehaviour
{
}
