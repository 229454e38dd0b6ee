/*
 * Free-flying camera toggled with the C key. On entry it jumps to the MainCamera-tagged object's
 * position, faces along that object's forward direction, enables its own Camera and AudioListener
 * and deactivates that object's parent; on exit it reverses this. While flying, W, A, S and D move
 * it through the CharacterController, and mouse look from a smoothed input buffer is applied every
 * frame whether flying or not.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(AudioListener))]

public class FlyingCam : MonoBehaviour
{
    public Vector2 mouseSensitivity = new Vector2(15f, 15f);
    public float minimumX = -360F;
    public float maximumX = 360F;

    /// <summary>
    /// Pitch limits in degrees; positive rotationY looks up.
    /// </summary>
    public float minimumY = -60F;
    public float maximumY = 60F;

    public float flyingSpeed = 0.5f;

    private bool isFlying;

    /// <summary>
    /// GetSmoothedInput keeps at most this many recent mouse samples, one per frame.
    /// </summary>
    private int maxBufferLength = 10;

    private List<Vector2> inputBuffer = new List<Vector2>();
    /// <summary>
    /// Each sample counts for this fraction of the one after it, so the newest has weight 1, the
    /// previous 0.5, then 0.25.
    /// </summary>
    private float sampleWeight = 0.5f;

    private GameObject fpsCam;
    private CharacterController ctrl;
    private float rotationY;

    void Start()
    {
        // Starts with its listener off so the main camera's listener stays the only active one
        // until flight begins.
        GetComponent<AudioListener>().enabled = false;
        gameObject.name = "_Flying Cam";
        ctrl = GetComponent<CharacterController>();

        // store the original camera that this camera will
        // obey. this way we don't have to do anything special
        // to have it follow roving camera changes
        fpsCam = GameObject.FindGameObjectWithTag("MainCamera");
        if (fpsCam != null)
        {
            print("found fps cam");
            transform.position = fpsCam.transform.position;
            transform.rotation = fpsCam.transform.rotation;
        }
        else
        {
            print("cannot find fps cam");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            if (isFlying)
            {
                GetComponent<Camera>().enabled = false;
                GetComponent<AudioListener>().enabled = false;
                if (fpsCam != null)
                {
                    AudioListener atmp = fpsCam.GetComponent<AudioListener>();
                    if (atmp != null)
                        atmp.enabled = true;
                    // Relies on the main camera having a parent; reactivating that parent brings
                    // the main camera back.
                    fpsCam.transform.parent.gameObject.SetActive(true);
                }
            }
            else
            {
                // Entering flight starts at the main camera's position, when there is one, facing a
                // point 100 units along its forward direction. Deactivating the parent then
                // disables the main camera with it.
                if (fpsCam != null)
                {
                    transform.position = fpsCam.transform.position;
                    Ray ray = new Ray(fpsCam.transform.position, fpsCam.transform.rotation * Vector3.forward);
                    transform.LookAt(ray.GetPoint(100));
                }
                GetComponent<Camera>().enabled = true;
                GetComponent<AudioListener>().enabled = true;
                if (fpsCam != null)
                {
                    AudioListener atmp = fpsCam.GetComponent<AudioListener>();
                    if (atmp != null)
                        atmp.enabled = false;
                    fpsCam.transform.parent.gameObject.SetActive(false);
                }
            }
            // Flipped after the branch so the branch above acts on the state being left.
            isFlying = !isFlying; 
        }

        if (isFlying)
        {
            if (Input.GetKey(KeyCode.W))
            {
                // Moves are per frame, not scaled by deltaTime: 0.5 units at 60 frames per second
                // is 30 units per second, and two held keys add their moves.
                ctrl.Move((transform.rotation * Vector3.forward) * flyingSpeed);
            }

            if(Input.GetKey(KeyCode.S))
            {
                ctrl.Move((transform.rotation * Vector3.back) * flyingSpeed);
            }

            if(Input.GetKey(KeyCode.A))
            {
                ctrl.Move((transform.rotation * Vector3.left) * flyingSpeed);
            }

            if(Input.GetKey(KeyCode.D))
            {
                ctrl.Move((transform.rotation * Vector3.right) * flyingSpeed);
            }
        }

        Vector2 smoothedInput = GetSmoothedInput();
        // Yaw is read back from the transform and added to; pitch lives in rotationY because
        // localEulerAngles reports 0 to 360, which would defeat a clamp to -60..60.
        float rotationX = transform.localEulerAngles.y + smoothedInput.x;

        rotationY += smoothedInput.y;
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

        // Pitch is negated since a positive X rotation tilts the view down in Unity.
        transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
    }

    Vector2 GetSmoothedInput()
    {
        // get input
        Vector2 result;
        result.x = Input.GetAxisRaw("Mouse X");
        result.y = Input.GetAxisRaw("Mouse Y");

        // remember it
        inputBuffer.Add(result);

        // don't fill memory unnecessarily
        while (inputBuffer.Count > maxBufferLength)
        {
            inputBuffer.RemoveAt(0);
        }

        result = Vector2.zero;

        // for each entry in our buffer, result = result + input value * Math.Pow(weight, age in frames)
        float weight = 1;

        // Walks from newest to oldest, halving the weight each step.
        for (int i = inputBuffer.Count - 1; i >= 0; i--)
        {
            result += inputBuffer[i] * weight;
            weight *= sampleWeight;
        }

        // result = result / number of buffer entries
        result /= inputBuffer.Count;
        result.x *= mouseSensitivity.x;
        result.y *= mouseSensitivity.y;

        return result;
    }
}
