using UnityEngine;

/// <summary>
/// A light flicker that KillDoTweens holds; it defines no members of its own.
/// </summary>
public class Flicker : MonoBehaviour
{
}
