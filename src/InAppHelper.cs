/*
 * Static wrappers that call the Java billing helper class by name. The setup, inventory query,
 * purchase and consume calls each pass a new proxy from InAppEvents.cs, so their results arrive
 * later through the InAppEvents delegates rather than as return values. Calls that need an Android
 * context fetch the application context from the current Unity player activity each time.
 */
using UnityEngine;

public class InAppHelper : MonoBehaviour {
    public static void toastDebug(string message)
    {
        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("toast", context, message);
    }

    /// <summary>
    /// Starts the Java helper; its outcome arrives only through InAppEvents.OnSetupFinished, so
    /// subscribe to it before calling.
    /// </summary>
    public static void initHelper(string publicKey, string secretKey_1, string secretKey_2, bool forceToUseSDK)
    {
        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("initIabHelper", context, publicKey, secretKey_1, secretKey_2, forceToUseSDK, new OnSetupFinishedCallback());
    }

    /// <summary>
    /// Passes the number and its editable flag straight to the Java helper, without a context or
    /// callback.
    /// </summary>
    public static void setMsisdn(string msisdn, bool editAble)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("setMsisdn", msisdn, editAble);
    }

    public static void setDelayPayment(int delayPayment)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("setDelayPayment", delayPayment);
    }

    public static void removeAccount()
    {
        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("removeAccount");
    }
    /// <summary>
    /// The result, including the Inventory wrapper, comes back through
    /// InAppEvents.OnQueryInventoryFinished.
    /// </summary>
    public static void queryInventory(string[] skus)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("queryInventory", skus, new QueryInventoryFinishedCallback());
    }
    /// <summary>
    /// The C# wrapper is turned back into a Java object through getAndroidObj, because the Java
    /// consume call takes the Java type; the result comes through OnConsumeFinished.
    /// </summary>
    public static void consumePurchase(Purchase purchase)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("consume", purchase.getAndroidObj(), new OnConsumeFinishedCallback());
    }

    /// <summary>
    /// Both purchase flows report through OnPurchaseFinished, so one handler receives one-time and
    /// subscription results alike.
    /// </summary>
    public static void launchPurchase(string sku, string extraData)
    {
        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("launchPurchaseFlow", context, sku, extraData, new OnPurchaseFinishedCallback());
    }


    /// <summary>
    /// Same as launchPurchase, but calls the Java subscription flow.
    /// </summary>
    public static void launchSubscriptionPurchase(string sku, string extraData)
    {
        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("launchSubscriptionPurchaseFlow", context, sku, extraData, new OnPurchaseFinishedCallback());
    }


    /// <summary>
    /// No callback is passed here, so nothing is reported back to C#.
    /// </summary>
    public static void destroyHelper()
    {
        AndroidJavaClass javaClass = new AndroidJavaClass("net.jhoobin.unitywrapper.InAppHelper");
        javaClass.CallStatic("destroyIabHelper");
    }
}
