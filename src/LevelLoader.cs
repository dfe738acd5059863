/*
 * Load stores the target scene name in a static field and opens the Loader scene. Start in that
 * scene then loads the stored name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour {

    static string bufferSceneName;

    void Start()
    {
        if(bufferSceneName != string.Empty)
            SceneManager.LoadScene (bufferSceneName);
    }

    public static void Load (string sceneName)
    {
        bufferSceneName = sceneName;
        SceneManager.LoadScene ("Loader");
    }
}
