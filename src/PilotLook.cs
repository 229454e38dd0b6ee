/*
 * Half a second after TransitionToStartled, sets the animator's Startled flag and clears it after
 * the end of that frame, so it pulses once instead of staying set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PilotLook : MonoBehaviour
{   

    protected Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
    }
    public void TransitionToStartled()
    {
        StartCoroutine(HandleStartle());


    }

    IEnumerator HandleStartle()
    {
        yield return new WaitForSeconds(.5f);
        animator.SetBool("Startled", true);
        yield return new WaitForEndOfFrame();
        animator.SetBool("Startled", false);
    }

}
