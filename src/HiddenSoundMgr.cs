/*
 * Runs forever: waits a random 15 to 25 seconds (randMin to randMax), picks a child by index and,
 * if MaroonedMain.Instance reports audio on, calls MakeSoundEvent on that child's SoundEvent, so
 * every child is expected to carry one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HiddenSoundMgr : MonoBehaviour
{
    public float randMin = 15.0f;
    public float randMax = 25.0f;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("RandomSounds");
    }

    IEnumerator RandomSounds()
    {
        while (true)
        {
            float rand = Random.Range(randMin, randMax);
            yield return new WaitForSeconds(rand);

            int soundIndex = Random.Range(0, transform.childCount);
            if (MaroonedMain.Instance.m_AudioOn)
            {
                transform.GetChild(soundIndex).GetComponent<SoundEvent>().MakeSoundEvent();
            }
        }
    }
}
