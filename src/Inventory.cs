/*
 * Thin wrapper over a Java inventory object: it keeps the reference, forwards each lookup to Java
 * on every call, and wraps returned Java objects in SkuDetails or Purchase.
 */
using UnityEngine;

public class Inventory
{

    AndroidJavaObject androidObj;

    public Inventory(AndroidJavaObject androidObj)
    {
        this.androidObj = androidObj;
    }

    /// <summary>
    /// Returns null for a null Java object, matching how the query callback passes a missing
    /// inventory.
    /// </summary>
    public static Inventory newInstance(AndroidJavaObject androidObj)
    {
        if (androidObj == null)
            return null;
        else return new Inventory(androidObj);
    }

    public SkuDetails getSkuDetails(string sku)
    {
        AndroidJavaObject details = androidObj.Call<AndroidJavaObject>("getSkuDetails", sku);
        return SkuDetails.newInstance(details);
    }

    public bool hasDetails(string sku)
    {
        return androidObj.Call<bool>("hasDetails", sku);
    }

    public Purchase getPurchase(string sku)
    {
        AndroidJavaObject purchase = androidObj.Call<AndroidJavaObject>("getPurchase", sku);
        return Purchase.newInstance(purchase);
    }

    public bool hasPurchase(string sku)
    {
        return androidObj.Call<bool>("hasPurchase", sku);
    }
}
