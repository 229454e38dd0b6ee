/*
 * Half a second after TransitionToStartled is called, sets the animator's StartledBOT flag to
 * true; nothing here ever sets it back to false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BotLook : MonoBehaviour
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
        animator.SetBool("StartledBOT", true);
    }

}
