/*
 * Scene-wide controller reached through Instance: it switches every active AudioSource on or off
 * together and defers quitting to the next Update through a flag.
 */
using UnityEngine;

public class MaroonedMain : MonoBehaviour
{
    public bool m_AudioOn;
    private AudioSource[] m_AllAudioSources;

    public bool m_RequestExit;
    
    void Awake()
    {
        m_RequestExit = false;
    }

	// Update is called once per frame
	void Update () {
        if (m_RequestExit)
        {
            Quit();
        }
	}

    public void AudioControl(bool bAudio)
    {
        // FindObjectsOfType returns only active objects, and Play restarts each source from the
        // beginning; sources added or activated later are not affected.
        m_AllAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        m_AudioOn = bAudio;
        foreach (AudioSource audio in m_AllAudioSources)
        {
            if (bAudio)
            {
                audio.Play();
            }
            else
            {
                audio.Stop();
            }
        }
    }

    public void RequestExit()
    {
        m_RequestExit = true;
    }

    private static MaroonedMain main;
    /// <summary>
    /// Looks up the object named Marooned Main once and caches its component; while none is found
    /// it returns null and searches again on the next access.
    /// </summary>
    public static MaroonedMain Instance
    {
        get
        {
            if (main == null)
            {
                GameObject go = GameObject.Find("Marooned Main");
                if (go != null)
                {
                    main = go.GetComponent<MaroonedMain>();
                }
            }
            return main;
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
