/*
 * Drives the brightness of a material's emission colour from the emissive value. Start runs a
 * fade-in that holds at 0 for 4 seconds, then ramps to 50 over 8; a sound event waits a
 * distance-based delay, spikes 50 to 100, drops to 10, eases 50 to 0 and restarts the fade-in.
 * Coroutines only set the from, to, duration and start fields; Update interpolates and writes the
 * colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundResponse : MonoBehaviour
{
    public float emissive;
    Material emissiveMat;
    float lastEmissive;
    float fromEmissive;
    float toEmissive;
    float timeDur;
    float startTime;

    void Start()
    {
        // The last material with an _EmissionColor property wins; Update uses it unconditionally.
        foreach (Material mat in GetComponent<Renderer>().materials)
        {
            if (mat.HasProperty("_EmissionColor"))
            {
                emissiveMat = mat;
            }
        }

        StartCoroutine(FadeInEmissive());
    }

    /// <summary>
    /// Each call starts an independent coroutine; all of them write the same shared fields, so
    /// overlapping events or a running fade-in interleave and the latest assignment wins.
    /// </summary>
    public void SoundEvent(Vector3 srcPos)
    {
        // The transmission speed of sound is 340m/s. This is a scaling factor that
        // determines how distance affects the duration of the response
        float delay = ((srcPos - transform.position).magnitude * 0.005f);
        // A source 100 units away gives 100 × 0.005 = 0.5 seconds before the spike.
        StartCoroutine(DelayedReaction(delay));
    }

    IEnumerator DelayedReaction(float delay)
    {
        yield return new WaitForSeconds(delay);
        StartCoroutine(SpikeAndFadeOutEmissive());
    }

    public void DoneWithFadeIn()
    {

    }

    public void DoneWithSpike()
    {
    }

    IEnumerator FadeInEmissive()
    {
        fromEmissive = toEmissive = 0;
        timeDur = 4;
        startTime = Time.time;
        yield return new WaitForSeconds(timeDur);

        fromEmissive = 0;
        toEmissive = 50;
        timeDur = 8;
        startTime = Time.time;
        yield return new WaitForSeconds(timeDur);

        fromEmissive = toEmissive = 50;
        // A duration of 0 stops Update's interpolation, leaving emissive at the value last
        // reached.
        timeDur = 0;

    }

    IEnumerator SpikeAndFadeOutEmissive()
    {

        fromEmissive = 50;
        toEmissive = 100;
        timeDur = 10.0f / 120.0f;
        startTime = Time.time;
        yield return new WaitForSeconds(timeDur);

        fromEmissive = 100;
        toEmissive = 10;
        timeDur = 10.0f / 120.0f;
        startTime = Time.time;
        yield return new WaitForSeconds(timeDur);

        fromEmissive = 50;
        toEmissive = 0;
        timeDur = 100.0f / 120.0f;
        startTime = Time.time;
        yield return new WaitForSeconds(timeDur);

        fromEmissive = toEmissive = 0;
        StartCoroutine(FadeInEmissive());

    }

    void Update()
    {
        if (timeDur > 0)
        {
            // Lerp clamps its fraction to 1, so between a step's end and the next assignment
            // emissive holds at toEmissive.
            emissive = Mathf.Lerp(fromEmissive, toEmissive, (Time.time - startTime) / timeDur);
        }
        if (emissive != lastEmissive)
        {
            lastEmissive = emissive;
            // Brightness is emissive relative to the current target, times 1.5: 25 of 50 gives
            // 0.75 and reaching 100 gives 1.5; the 100 to 10 step starts at 15, and whenever
            // toEmissive is 0, as in the final fade and the first 4 seconds, the colour is black.
            float ei = toEmissive != 0 ? emissive / toEmissive * 1.5f : 0;

            emissiveMat.SetColor("_EmissionColor", new Color(ei, ei, ei));
        }
    }
}
