/*
 * Swaps the active view between two cameras based on touch or left-mouse input: pressing switches
 * to otherCamera at once, and once input has stayed released for touchTimeout seconds the view
 * returns to pathCamera. Each switch turns off the outgoing camera with its AudioListener and
 * CenterSkydome, where present, and turns those on for the incoming one, so only one listener and
 * one skydome follower stay active.
 */
using UnityEngine;

public class CameraSwitch : MonoBehaviour
{
    public Camera pathCamera;
    public Camera otherCamera;

    public float touchTimeout = 5f;

    private bool beenTouched = false;
    private float touchTime;
    private bool timeSet = false;

    void Update()
    {
        // A touch and a held left mouse button count the same; touchTime follows the latest frame
        // with input.
        bool touched = Input.touchCount > 0 || Input.GetMouseButton(0);
        if (touched)
        {
            touchTime = Time.time;
        }
        if (touched && !beenTouched)
        {
            timeSet = false;
            beenTouched = true;
            SwitchToOtherCamera();
        }
        else if (!touched && beenTouched)
        {
            // timeSet starts the countdown at the first frame after release and is cleared only on
            // a fresh press; a press during the countdown re-stamps touchTime every touched frame,
            // so the wait runs from the last frame with input.
            if (!timeSet)
            {
                touchTime = Time.time;
                timeSet = true;
            }
            // Example: with touchTimeout 5 and release at Time.time 10, otherCamera stays on until
            // the first frame after 15.
            if ((touchTime + touchTimeout) < Time.time)
            {
                beenTouched = false;
                SwitchToPathCamera();
            }
        }
    }

    /// <summary>
    /// Public so other code can force the path view; it does not reset beenTouched, so a later
    /// release timeout calls it again.
    /// </summary>
    public void SwitchToPathCamera()
    {
        otherCamera.enabled = false;
        AudioListener atmp = otherCamera.GetComponent<AudioListener>();
        if (atmp != null)
            atmp.enabled = false;

        CenterSkydome stmp = otherCamera.GetComponent<CenterSkydome>();
        if (stmp != null)
            stmp.enabled = false;

        atmp = pathCamera.GetComponent<AudioListener>();
        if (atmp != null)
            atmp.enabled = true;

        stmp = pathCamera.GetComponent<CenterSkydome>();
        if (stmp != null)
            stmp.enabled = true;

        pathCamera.enabled = true;
    }

    void SwitchToOtherCamera()
    {
        pathCamera.enabled = false;
        AudioListener atmp = pathCamera.GetComponent<AudioListener>();
        if (atmp != null)
            atmp.enabled = false;

        CenterSkydome stmp = pathCamera.GetComponent<CenterSkydome>();
        if (stmp != null)
            stmp.enabled = false;

        atmp = otherCamera.GetComponent<AudioListener>();
        if (atmp != null)
            atmp.enabled = true;

        stmp = otherCamera.GetComponent<CenterSkydome>();
        if (stmp != null)
            stmp.enabled = true;

        otherCamera.enabled = true;
    }
}
