/*
 * On Awake, begins loading sceneToLoad additively, keeping the current scene, without waiting for
 * completion.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevels : MonoBehaviour
{
    public string sceneToLoad;

    void Awake(){
        SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
    }
}
