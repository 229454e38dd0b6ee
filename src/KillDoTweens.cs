/*
 * Holds an inspector-set array of Flicker components and has no behaviour of its own.
 */
using UnityEngine;
using DG.Tweening;

public class KillDoTweens : MonoBehaviour {
    public Flicker[] flickers;
}
