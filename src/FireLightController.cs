/*
 * Flickers a Light by easing its range each frame toward a fresh random target between 25% and
 * 150% of the range it had on Awake; a start range of 10 gives targets from 2.5 to 15.
 */
using UnityEngine;

public class FireLightController : MonoBehaviour
{
    private Vector3 mStartPosition;
    private float mStartRange;
    private Light mLight;

    private void Awake()
    {
        mLight = GetComponent<Light>();
        if (!mLight)
        {
            Debug.LogError("Light component not found!");
            enabled = false;
            return;
        }
        mStartPosition = transform.localPosition;   
        mStartRange = mLight.range;
    }

    // Update is called once per frame
    void Update()
    {
        mLight.range = Mathf.Lerp( mLight.range, 
            Random.Range( mStartRange * .25f, mStartRange * 1.5f), Time.deltaTime * 4f );
    }
}
