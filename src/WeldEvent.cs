/*
 * When any collider enters this trigger, plays the object's particle system and switches on the
 * Light on its child named weldLight.
 */
using UnityEngine;

public class WeldEvent : MonoBehaviour
{
    public AudioClip[] weldSound;
    bool playingWeldSound = false;

    void OnTriggerEnter()
    {
        playingWeldSound = true;
        GetComponent<ParticleSystem>().Play();
        transform.Find("weldLight").GetComponent<Light>().enabled = true;
    }
}
