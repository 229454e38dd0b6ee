/*
 * Plays its AudioSource and passes its position to every active SoundResponse, each of which
 * delays its reaction by distance.
 */
using UnityEngine;

public class SoundEvent : MonoBehaviour
{
    public void MakeSoundEvent()
    {
        GetComponent<AudioSource>().Play();

        Vector3 pos = transform.position;
        SoundResponse[] responses = (SoundResponse[])FindObjectsOfType(typeof(SoundResponse));
        foreach (SoundResponse resp in responses)
            resp.SoundEvent(pos);
    }
}
