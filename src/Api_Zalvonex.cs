/*
 * Drives phone-number registration against a web service: it checks whether a number is already
 * registered, subscribes it, confirms it with a code, and can unsubscribe the saved number. Each
 * step runs in a coroutine that posts a form with the normalized number to Url plus an endpoint
 * suffix. The JSON reply is parsed with Newtonsoft, and a "result" of 1 counts as success. The
 * subscribe step stores the typed number in Number and swaps the Sub panel for Verfys, so
 * _VerfyAction only works after a successful subscribe. A successful check or verify records the
 * registration in SaveData and loads the "MainMenus" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Api_Zalvonex : MonoBehaviour {


    /// <summary>
    /// Set in Awake to the most recently awakened instance, giving other scripts static access.
    /// </summary>
    public static Api_Zalvonex Instance;

    /// <summary>
    /// Base address of the service; requests append "check", "verify" or "unsub", and the subscribe
    /// request posts to it unchanged.
    /// </summary>
    public string Url;
    public InputField inputMobileNumber;
    public InputField inputVerfyCode;
    public GameObject Sub;
    public GameObject Verfys;
    public GameObject Object;
    /// <summary>
    /// Number as typed, kept between the subscribe reply and verification.
    /// </summary>
    private string Number;
    public Text txtNumberShow;

    // Use this for initialization
    void Awake () {
        Instance = this;
    }

    void Start () {
        // A saved registration is rechecked against the service on every start; otherwise the
        // registration panels are shown straight away.
        if (SaveData.Registre_MCI == true)
        {
            Check_Sub(SpilitNumber(SaveData.Mobile));
        }
        else
        {
            Object.SetActive(true);
            Sub.SetActive(true);
        }
    }

    public void Check_Sub(string number)
    {
        // The callback decides the UI: a confirmed number spawns the RewardOP prefab from
        // Resources, and anything else falls back to the registration panels.
        StartCoroutine(_Check_Sub(number, (bool status) => {
            bool _res = status;
            if (_res == true)
            {
                Instantiate(Resources.Load("RewardOP") as GameObject);
            }
            else
            {
                Object.SetActive(true);
                Sub.SetActive(true);
            }
        }));
    }

    /// <summary>
    /// Coroutine behind Check_Sub. It reports through the callback rather than a return value,
    /// calling it once with true only when the request succeeded and the reply's "result" parses to
    /// 1.
    /// </summary>
    public IEnumerator _Check_Sub(string _number, System.Action<bool> result)
    {
        bool res = false;
        WWWForm form = new WWWForm();
        form.AddField("phone_number", _number);
        form.AddField("opt_type",2);
        string _Url = Url + "check";
        using UnityWebRequest www = UnityWebRequest.Post(_Url, form);
        yield return www.SendWebRequest();
        // Short-circuit order matters here: the body is parsed only after both error checks pass.
        if (!www.isNetworkError && !www.isHttpError && int.Parse(JObject.Parse(www.downloadHandler.text)["result"].ToString()) == 1)
        {
            res = true;
        }
        else
        {
            res = false;
        }
        yield return res;
        print(res);
        if (res)
        {
            result(true);
        }
        else
        {
            result(false);
        }
    }

	/// <summary>
	/// Rewrites a number that starts with '0' by dropping that zero and prefixing "98", e.g.
	/// "09121234567" becomes "989121234567"; every request here sends numbers in this form.
	/// </summary>
	public string SpilitNumber( string _number )
	{
		string str = "98";
        if (_number[0] == '0')
        {
            for (int i = 1; i < _number.Length; i++)
            {
                str += _number[i].ToString();
            }
        }
		return str;
	} 

	/// <summary>
	/// Button handler for the number field: it validates locally before any request and hides the
	/// wait indicator again in each rejected case.
	/// </summary>
	public void _Check_Action()
    {
        MenuManager.instance.Wait.SetActive(true);
        if (inputMobileNumber.text == string.Empty)
        {
            MenuManager.instance.Wait.SetActive(false);
            Message.Instance.Show_Message("شماره نمی تواند خالی باشد", "بازگشت", 1, 0);
        }
        else if (inputMobileNumber.text.Length < 11)
        {
            MenuManager.instance.Wait.SetActive(false);
            Message.Instance.Show_Message("شماره تلفن 11 رقمی صحیح می باشد", "بازگشت", 1, 0);
        }
        else if (inputMobileNumber.text.StartsWith("091") || inputMobileNumber.text.StartsWith("099"))
        {
			StartCoroutine(IE_Check(SpilitNumber(inputMobileNumber.text)));
        }
        else
        {
            MenuManager.instance.Wait.SetActive(false);
			Message.Instance.Show_Message("شماره صحیح نمی باشد", "بازگشت", 1, 0);
        }
    }

    /// <summary>
    /// First step of registration: asks the service whether the number is already registered before
    /// subscribing it.
    /// </summary>
    private IEnumerator IE_Check(string _number)
    {
        WWWForm form = new WWWForm();
        form.AddField("phone_number", _number);
        form.AddField("opt_type", 2);
        string _Url = Url + "check";
        using UnityWebRequest www = UnityWebRequest.Post(_Url, form);
        yield return www.SendWebRequest();
        JObject json = www.downloadHandler.text.StartsWith("{") ? JObject.Parse(www.downloadHandler.text) : null;
        if (www.isNetworkError || www.isHttpError)
        {
            MenuManager.instance.Wait.SetActive(false);
            Message.Instance.Show_Message(json == null ? www.error : json["error"].ToString(), "بازگشت", 1, 0);
        }
        else
        {
            // A result of 1 means the number is already registered, so it is saved and the main
            // menu loads without verification; any other result goes on to subscribe.
            if (int.Parse(json["result"].ToString()) == 1)
            {
                MenuManager.instance.Wait.SetActive(false);
                SaveData.Registre_MCI = true;
				SaveData.Mobile = inputMobileNumber.text;
				SceneManager.LoadScene("MainMenus");
			}else{
				StartCoroutine(IE_Sub(_number));
			}
		}
	}

	/// <summary>
	/// Subscribe step, posted to the base Url with no suffix. On result 1 it switches to the
	/// verification panel; any other result only hides the wait indicator.
	/// </summary>
	private IEnumerator IE_Sub(string _number)
    {
        WWWForm form = new WWWForm();
        form.AddField("phone_number", _number);
        form.AddField("opt_type", 2);
        using UnityWebRequest www = UnityWebRequest.Post(Url, form);
        yield return www.SendWebRequest();
        JObject json = www.downloadHandler.text.StartsWith("{") ? JObject.Parse(www.downloadHandler.text) : null;
        print(www.responseCode);
        print(www.error);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            MenuManager.instance.Wait.SetActive(false);
            Message.Instance.Show_Message(json == null ? www.error : json["error"].ToString(), "بازگشت", 1, 0);
            print(System.Collections.Fa.Fix(json == null ? www.error : json["error"].ToString()));
        }
        else
        {
            MenuManager.instance.Wait.SetActive(false);
            print(int.Parse(json["result"].ToString()));
            if (int.Parse(json["result"].ToString()) == 1)
            {
                // Number must be set here, because IE_Verfy and the final save read it after the
                // user enters the code.
                Number = inputMobileNumber.text;
                Sub.SetActive(false);
                Verfys.SetActive(true);
                txtNumberShow.text = Number;
            }

        }
    }

    /// <summary>
    /// Returns from the verification panel to number entry; Number keeps its value until the next
    /// successful subscribe.
    /// </summary>
    public void BackToSub()
    {
        Sub.SetActive(true);
        Verfys.SetActive(false);
    }

    /// <summary>
    /// Button handler for the code field; codes shorter than 4 characters are rejected without a
    /// request.
    /// </summary>
    public void _VerfyAction()
    {
        MenuManager.instance.Wait.SetActive(true);
        if (inputVerfyCode.text == string.Empty || inputVerfyCode.text.Length < 4)
        {
            MenuManager.instance.Wait.SetActive(false);
            Message.Instance.Show_Message("کد تائید صحیح  نمی باشد", "تائید", 1, 0);
        }
        else
        {
            // Uses the number stored by IE_Sub rather than the field, so editing the number field
            // after subscribing doesn't change what is verified.
            StartCoroutine(IE_Verfy(SpilitNumber(Number)));
        }

    }

    /// <summary>
    /// Posts the number with the typed code to "verify". Result 1 saves the registration and loads
    /// the main menu; other results show an error and leave the panels as they are.
    /// </summary>
    private IEnumerator IE_Verfy(string _number)
    {
        WWWForm form = new WWWForm();
        form.AddField("phone_number", _number);
        form.AddField("code", inputVerfyCode.text);
        string _Url = Url + "verify";
        using UnityWebRequest www = UnityWebRequest.Post(_Url, form);
        yield return www.SendWebRequest();
        JObject json = www.downloadHandler.text.StartsWith("{") ? JObject.Parse(www.downloadHandler.text) : null;
        print(www.responseCode);
        print(www.error);
        if (www.isNetworkError || www.isHttpError)
        {
            MenuManager.instance.Wait.SetActive(false);
            Debug.Log(www.error);
            Message.Instance.Show_Message(json == null ? www.error : json["error"].ToString(), "بازگشت", 1, 0);
            print(System.Collections.Fa.Fix(json == null ? www.error : json["error"].ToString()));
        }
        else
        {
            MenuManager.instance.Wait.SetActive(false);
            print(int.Parse(json["result"].ToString()));
            if (int.Parse(json["result"].ToString()) == 1)
            {
                print(System.Collections.Fa.Fix("ثبت نام با موفقیت انجام شد"));

                SaveData.Registre_MCI = true;
                // Stores the unprefixed form, which Start and IE_UnSub pass through SpilitNumber
                // again.
                SaveData.Mobile = Number;
                SceneManager.LoadScene("MainMenus");
            }
            else
            {
                Message.Instance.Show_Message("کد تائید صحیح  نمی باشد", "تائید", 1, 0);
            }

        }
    }
    /// <summary>
    /// Unsubscribes the saved number with no local validation; the request goes out immediately.
    /// </summary>
    public void _UnSubAction()
    {
        MenuManager.instance.Wait.SetActive(true);
       
            StartCoroutine(IE_UnSub());
    }
    private IEnumerator IE_UnSub()
    {
        WWWForm form = new WWWForm();
        // The number comes from SaveData, so this works without the registration fields being
        // filled.
        form.AddField("phone_number",SpilitNumber( SaveData.Mobile));
        string _Url = Url + "unsub";
        using UnityWebRequest www = UnityWebRequest.Post(_Url, form);
        yield return www.SendWebRequest();
        JObject json = www.downloadHandler.text.StartsWith("{") ? JObject.Parse(www.downloadHandler.text) : null;
        print(www.responseCode);
        print(www.error);
        if (www.isNetworkError || www.isHttpError)
        {
            MenuManager.instance.Wait.SetActive(false);
            Debug.Log(www.error);
            Message.Instance.Show_Message(7, 0, 1, 0);
            print(System.Collections.Fa.Fix(json == null ? www.error : json["error"].ToString()));
        }
        else
        {
            MenuManager.instance.Wait.SetActive(false);
            print(int.Parse(json["result"].ToString()));
            if (int.Parse(json["result"].ToString()) == 1)
            {
                      // Clears the saved flag so the next Start shows the registration panels
                      // instead of rechecking.
                      SaveData.Registre_MCI = false;
                      Message.Instance.Show_Message(8, 2, 1, 2);
            }

        }
    }
}
