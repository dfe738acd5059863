/*
 * Loads the scene whose name is passed to GotoMenu, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuLevel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void GotoMenu(string str)
    {
        SceneManager.LoadScene(str);
    }
}
