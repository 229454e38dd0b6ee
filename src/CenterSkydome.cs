using UnityEngine;

public class CenterSkydome : MonoBehaviour
{
    public Transform skyDome;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Moves the dome with this object so the viewer stays at its centre.
        skyDome.position = transform.position;
    }
}
