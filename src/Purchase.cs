/*
 * Holds a purchase reported by Java billing as plain C# values, read through the Java getters once
 * in the constructor. getAndroidObj goes the other way, building a new Java purchase object from
 * those values so it can be handed back to Java calls such as consume.
 */
using UnityEngine;

public class Purchase
{

    string itemType;
    string orderId;
    string packageName;
    string sku;
    long purchaseTime;
    int purchaseState;
    string developerPayload;
    string token;
    string originalJson;
    string signature;
    bool autoRenewing;

    string msisdn;

    /// <summary>
    /// Each getter call crosses into Java, so reading everything here keeps the later accessors
    /// local; a getter missing on the Java object would throw during construction.
    /// </summary>
    public Purchase(AndroidJavaObject androidObj)
    {
        itemType = androidObj.Call<string>("getItemType");
        orderId = androidObj.Call<string>("getOrderId");
        packageName = androidObj.Call<string>("getPackageName");
        sku = androidObj.Call<string>("getSku");
        purchaseTime = androidObj.Call<long>("getPurchaseTime");
        purchaseState = androidObj.Call<int>("getPurchaseState");
        developerPayload = androidObj.Call<string>("getDeveloperPayload");
        token = androidObj.Call<string>("getToken");
        originalJson = androidObj.Call<string>("getOriginalJson");
        signature = androidObj.Call<string>("getSignature");
        autoRenewing = androidObj.Call<bool>("isAutoRenewing");

        msisdn = androidObj.Call<string>("getMSISDN");
    }

    /// <summary>
    /// Returns null for a null Java object, so callbacks without a purchase pass null on.
    /// </summary>
    public static Purchase newInstance(AndroidJavaObject androidObj)
    {
        if (androidObj == null)
            return null;
        else return new Purchase(androidObj);
    }

    public AndroidJavaObject getAndroidObj()
    {
        // Creates the Java object with its no-argument constructor and sets its fields directly by
        // name, so these strings and types must match the Java class's fields.
        AndroidJavaObject obj = new AndroidJavaObject("com.android.billingclient.util.Purchase");

        obj.Set<string>("mItemType", getItemType());
        obj.Set<string>("mOrderId", getOrderId());
        obj.Set<string>("mPackageName", getPackageName());
        obj.Set<string>("mSku", getSku());
        obj.Set<long>("mPurchaseTime", getPurchaseTime());
        obj.Set < int>("mPurchaseState", getPurchaseState());
        obj.Set<string>("mDeveloperPayload", getDeveloperPayload());
        obj.Set<string>("mToken", getToken());
        obj.Set<string>("mOriginalJson", getOriginalJson());
        obj.Set<string>("mSignature", getSignature());
        obj.Set<bool>("mIsAutoRenewing", isAutoRenewing());
        obj.Set<string>("mMSISDN",getMsisdn());

        return obj;
    }

    public string getItemType()
    {
        return itemType;
    }
    public string getOrderId()
    {
        return orderId;
    }
    public string getPackageName()
    {
        return packageName;
    }
    public string getSku()
    {
        return sku;
    }
    public long getPurchaseTime()
    {
        return purchaseTime;
    }

    public int getPurchaseState()
    {
        return purchaseState;
    }

    public string getDeveloperPayload()
    {
        return developerPayload;
    }

    public string getToken()
    {
        return token;
    }

    public string getOriginalJson()
    {
        return originalJson;
    }

    public string getSignature()
    {
        return signature;
    }

    public bool isAutoRenewing()
    {
        return autoRenewing;
    }


    public string getMsisdn()
    {
        return msisdn;
    }

}
