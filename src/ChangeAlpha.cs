using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeAlpha : MonoBehaviour
{

    void Start()
    {
    }

    void OnChangeAlpha()
    {
        StartCoroutine(doChangeAlpha());
    }

    /// <summary>
    /// Flash: alpha rises in ten 0.1 steps about 0.03 s apart, holds 0.3 s, falls the same way, and
    /// then the sprite is hidden.
    /// </summary>
    IEnumerator doChangeAlpha()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        // Without a SpriteRenderer the coroutine ends at once.
        if (sr == null) yield break;

        FlareLayer fl = null;
        // See if we can find the camera
        try
        {
            // Looked up by object name; if it is absent, no flare layer is toggled.
            GameObject cam = GameObject.Find("_Camera_forPath");
            if (cam != null)
            {
                fl = cam.GetComponent<FlareLayer>();
            }
        }
        catch { } 

        Color col = sr.color;

        // Turn off flare layer since it will flare on 
        // dark-to-light transition
        if (fl != null)
            fl.enabled = false;

        sr.enabled = true;

        // Fade out
        for (int i = 0; i < 10; ++i)
        {
            // Adds to the sprite's current alpha, so the sprite should start at alpha 0 to peak at
            // 1.
            col.a += 0.1f;
            sr.color = col;
            yield return new WaitForSeconds(.03f);
        }

        // Wait a moment
        yield return new WaitForSeconds(.3f);

        // Turn on flare layer since we're going from light-to-dark
        if (fl != null)
            fl.enabled = true;

        // Fade in
        for (int i = 0; i < 10; ++i)
        {
            col.a -= 0.1f;
            sr.color = col;
            yield return new WaitForSeconds(.03f);
        }

        sr.enabled = false;
    }
}
