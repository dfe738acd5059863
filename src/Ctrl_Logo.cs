/*
 * Drives the logo scene. Start runs a connectivity check, stores the result in HaveInternet and
 * shows or hides the quit message. End hides the logos and either loads MainMenus or shows the
 * quit message. In Keniya mode the logo animation and logos are switched off and End is called
 * straight from the check callback; in other modes nothing in this class calls End.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Ctrl_Logo : MonoBehaviour
{
    public bool HaveInternet;
    public GameObject Logo_Zalvonex;
    public GameObject Logo_Ralrero;
    public GameObject Logo_Infinity_War;
    public GameObject Mssage_Quit;

    public void CheckInternet()
    {
        // Check runs inside StartCoroutine itself, blocking this call; the callback runs when the
        // coroutine resumes after its single yield, a frame later.
        StartCoroutine(_CheckInternet((bool status) =>
        {
            HaveInternet = status;
            if (!HaveInternet)
                Mssage_Quit.SetActive(true);
            else
                Mssage_Quit.SetActive(false);
            if (SaveData.publish_mode == SaveData.Publish_Mode.Keniya)
                End();
        }));
    }

    private void Start()
    {
        if (SaveData.publish_mode == SaveData.Publish_Mode.Keniya)
        {
            GetComponent<Animator>().enabled = false;
            Logo_Zalvonex.SetActive(false);
            Logo_Ralrero.SetActive(false);
            Logo_Infinity_War.SetActive(false);
        }

        CheckInternet();
    }

    public static IEnumerator _CheckInternet(System.Action<bool> result)
    {
        bool res = ConnectionTest.Check();
        yield return res;

        if (res)
        {
            result(true);
        }
        else
        {
            result(false);
        }
    }

    public void End()
    {
        Logo_Zalvonex.SetActive(false);
        Logo_Ralrero.SetActive(false);
        if (SaveData.publish_mode != SaveData.Publish_Mode.Keniya)
            Logo_Infinity_War.SetActive(true);

        // HaveInternet is set only by the check callback, so End called before that callback sees
        // false and shows the quit message.
        if (HaveInternet)
            SceneManager.LoadScene("MainMenus");
        else
        {
            Mssage_Quit.SetActive(true);
            Debug.Log(HaveInternet);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
        print("Quit");
    }

    public void TryAgain()
    {
        // Reloading the Logo scene runs Start again and so repeats the connectivity check.
        SceneManager.LoadScene("Logo");
    }
}
