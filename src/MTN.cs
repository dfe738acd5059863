/*
 * Runs the MTN subscription flow through an in-app billing helper, plus a wrapper for SKU data.
 * SkuDetails copies each field from an Android Java object once, at construction. MTN's Start
 * either initialises the helper when already registered or shows the intro; the chain then runs
 * setup, an inventory query for the subscription SKU and, if no purchase exists, a subscription
 * purchase, with each handler detaching itself before the next event is hooked. Results go to
 * SaveData, and UnSubAction cancels through a web request built from the stored token.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkuDetails
{
    private string itemType;
    private string sku;
    private string type;
    private string price;
    private long priceAmountMicros;
    private string priceCurrencyCode;
    private string title;
    private string description;
    private string json;

    public SkuDetails(AndroidJavaObject androidObj)
    {
        // Values are fetched once here, so the getters return a snapshot and make no further Java
        // calls.
        this.itemType = androidObj.Call<string>("getItemType", new object[0]);
        this.sku = androidObj.Call<string>("getSku", new object[0]);
        this.type = androidObj.Call<string>("getType", new object[0]);
        this.price = androidObj.Call<string>("getPrice", new object[0]);
        this.priceAmountMicros = androidObj.Call<long>("getPriceAmountMicros", new object[0]);
        this.priceCurrencyCode = androidObj.Call<string>("getPriceCurrencyCode", new object[0]);
        this.title = androidObj.Call<string>("getTitle", new object[0]);
        this.description = androidObj.Call<string>("getDescription", new object[0]);
        this.json = androidObj.Call<string>("toString", new object[0]);
    }

    public static SkuDetails newInstance(AndroidJavaObject androidObj)
    {
        // Returns null instead of letting the constructor call methods on a null object.
        if (androidObj == null)
        {
            return null;
        }
        return new SkuDetails(androidObj);
    }

    public string getItemType()
    {
        return this.itemType;
    }

    public string getSku()
    {
        return this.sku;
    }

    public string getType()
    {
        return this.type;
    }

    public string getPrice()
    {
        return this.price;
    }

    public long getPriceAmountMicros()
    {
        return this.priceAmountMicros;
    }

    public string getPriceCurrencyCode()
    {
        return this.priceCurrencyCode;
    }

    public string getTitle()
    {
        return this.title;
    }

    public string getDescription()
    {
        return this.description;
    }

    public string getJson()
    {
        return this.json;
    }
}

public class MTN : MonoBehaviour
{
    public static MTN Instance;
    public GameObject BG;
    public GameObject Intro1;
    public GameObject Intro2;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Registered users still go through setup and the inventory check; others must first
        // accept the intro, which starts the same chain.
        if (SaveData.Registre_MTN)
        {
            InAppEvents.OnSetupFinished += new InAppEvents.Setup(onSetupFinished);
            InAppHelper.initHelper(SaveData.RSA, SaveData.secret1, SaveData.secret2, false);
        }
        else
        {
            ShowIntro();
        }
    }

    public void onSetupFinished(IabResult result)
    {
        if (result.isSuccess())
        {
            // Detaching before the query stops a later setup event from starting a second query;
            // on a failed setup nothing further happens and the handler stays attached.
            InAppEvents.OnSetupFinished -= onSetupFinished;

            InAppEvents.OnQueryInventoryFinished += new InAppEvents.Quary(onQueryInventoryFinished);

            string[] SKU_sub = { "IW_charkhooneh_app_sku" };
            InAppHelper.queryInventory(SKU_sub);
        }
    }

    public void onQueryInventoryFinished(IabResult result, Inventory inventory)
    {
        if (inventory != null && inventory.hasPurchase("IW_charkhooneh_app_sku"))
        {
            InAppEvents.OnQueryInventoryFinished -= onQueryInventoryFinished;

            SaveData.Sub_Token = inventory.getPurchase("IW_charkhooneh_app_sku").getToken();
            // A 0 is prepended to the returned MSISDN before it is stored as the mobile number.
            SaveData.Mobile = "0" + inventory.getPurchase("IW_charkhooneh_app_sku").getMsisdn();

            // With an existing subscription the helper is destroyed, the wait screen hidden and a
            // reward prefab loaded from Resources; no purchase is launched.
            InAppHelper.destroyHelper();
            MenuManager.instance.Wait.SetActive(false);
            SaveData.Registre_MTN = true;
            GameObject Reward = Instantiate(Resources.Load("RewardOP") as GameObject);
        }
        else
        {
            // A null inventory and a missing purchase both lead here, so a failed query also
            // launches the subscription purchase.
            InAppEvents.OnQueryInventoryFinished -= onQueryInventoryFinished;

            InAppEvents.OnPurchaseFinished += new InAppEvents.Action(onPurchaseFinished);
            InAppHelper.launchSubscriptionPurchase("IW_charkhooneh_app_sku", "Vas");
        }
    }

    public void onPurchaseFinished(IabResult result, Purchase purchase)
    {
        if (result.isSuccess() && purchase != null)
        {
            // A successful purchase that is not auto-renewing changes no state here: the handler
            // stays attached and the wait screen stays up, while the helper is still destroyed
            // below.
            if (purchase.isAutoRenewing())
            {
                InAppEvents.OnPurchaseFinished -= onPurchaseFinished;

                SaveData.Sub_Token = purchase.getToken();
                SaveData.Mobile = "0" + purchase.getMsisdn();

                MenuManager.instance.Wait.SetActive(false);
                SaveData.Registre_MTN = true;
                SceneManager.LoadScene("MainMenus");
            }
        }
        else
        {
            InAppEvents.OnPurchaseFinished -= onPurchaseFinished;

            MenuManager.instance.Wait.SetActive(false);
            SaveData.Registre_MTN = false;
            SceneManager.LoadScene("MainMenus");
        }
        // Runs on every path, so the helper must be initialised again, as AcceptIntro does, before
        // any further billing call.
        InAppHelper.destroyHelper();
    }

    public void ShowIntro()
    {
        BG.SetActive(true);
        Intro1.SetActive(true);
        Intro2.SetActive(false);
    }

    public void ShowIntro2()
    {
        BG.SetActive(true);
        Intro1.SetActive(false);
        Intro2.SetActive(true);
    }

    public void AcceptIntro()
    {
        BG.SetActive(false);
        MenuManager.instance.Wait.SetActive(true);
        InAppEvents.OnSetupFinished += onSetupFinished;
        InAppHelper.initHelper(SaveData.RSA, SaveData.secret1, SaveData.secret2, false);
    }

    public void UnSubAction()
    {
        MenuManager.instance.Wait.SetActive(true);
        StartCoroutine(IE_UnSub());
    }

    IEnumerator IE_UnSub()
    {
        WWWForm form = new WWWForm();
        // The cancel request path is built from the stored Sub_Token, which a purchase or
        // inventory query must already have set.
        string _Url = "https://seller.jhoobin.com/ws/androidpublisher/v2/applications/com.amytisgames.infinitywar/purchases/subscriptions/IW_charkhooneh_app_sku/tokens/" + SaveData.Sub_Token + ":cancel?access_token=YOUR_ACCESS_TOKEN";
       
        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(_Url);
        yield return www.SendWebRequest();
       
        JObject json = JObject.Parse(www.downloadHandler.text);
        // Only status 200 counts as cancelled: registration is cleared and message 8 shown; any
        // other code shows message 7 and leaves Registre_MTN unchanged.
        if (www.responseCode == 200)
        {
            MenuManager.instance.Wait.SetActive(false);
            SaveData.Registre_MTN = false;
            Message.Instance.Show_Message(8, TextId.Alert, BtnAction.Get, BtnAction.Call_Sub_UnSub_Chat);
        }
        else
        {
            MenuManager.instance.Wait.SetActive(false);
            Debug.Log(www.error);
            Message.Instance.Show_Message(7, TextId.Error, BtnAction.Close_Message, 0);
        }
    }
}
