/*
 * Spins the object about its Y axis one full turn per second, independent of frame rate.
 */
using UnityEngine;

public class Antenna : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(0, 360 * Time.deltaTime, 0);
    }
}
