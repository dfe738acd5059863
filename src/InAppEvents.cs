/*
 * Bridges Java billing callbacks into C#. Each proxy class implements the Java callback interface
 * named in its base constructor and wraps the incoming Java objects in IabResult, Purchase or
 * Inventory. It then forwards them to the matching static delegate on InAppEvents. InAppHelper
 * hands new proxy instances to the Java side, and game code subscribes to the delegates to receive
 * results.
 */
using UnityEngine;

public class OnConsumeFinishedCallback : AndroidJavaProxy
{

    public OnConsumeFinishedCallback() : base("net.jhoobin.unitywrapper.OnConsumeFinishedCallback")
    {

    }

    /// <summary>
    /// The method name and parameters must match the Java interface method, since the proxy is
    /// invoked by name; the same holds for each proxy below.
    /// </summary>
    public void onConsumeFinished(AndroidJavaObject resultObject, AndroidJavaObject purchaseObject)
    {
        IabResult result = IabResult.newInstance(resultObject);
        Purchase purchase = Purchase.newInstance(purchaseObject);
        InAppEvents.OnConsumeFinished(result, purchase);
    }

}

public class OnPurchaseFinishedCallback : AndroidJavaProxy
{

    public OnPurchaseFinishedCallback() : base("net.jhoobin.unitywrapper.OnPurchaseFinishedCallback")
    {

    }

    public void onPurchaseFinished(AndroidJavaObject resultObject, AndroidJavaObject purchaseObject)
    {
        IabResult result = IabResult.newInstance(resultObject);
        Purchase purchase = Purchase.newInstance(purchaseObject);
        InAppEvents.OnPurchaseFinished(result, purchase);
    }

}

public class OnSetupFinishedCallback : AndroidJavaProxy
{

    public OnSetupFinishedCallback() : base("net.jhoobin.unitywrapper.OnSetupFinishedCallback")
    {

    }

    public void onSetupFinished(AndroidJavaObject resultObject)
    {
        IabResult result = IabResult.newInstance(resultObject);
        InAppEvents.OnSetupFinished(result);
    }

}

public class QueryInventoryFinishedCallback : AndroidJavaProxy
{

    public QueryInventoryFinishedCallback() : base("net.jhoobin.unitywrapper.QueryInventoryFinishedCallback")
    {

    }

    public void onQueryInventoryFinished(AndroidJavaObject resultObject, AndroidJavaObject inventoryObject)
    {
        IabResult result = IabResult.newInstance(resultObject);
        Inventory inventory = Inventory.newInstance(inventoryObject);
        InAppEvents.OnQueryInventoryFinished(result, inventory);
    }

}



public class InAppEvents : MonoBehaviour
{
    public delegate void Setup(IabResult result);
    public delegate void Quary(IabResult result, Inventory inventory);
    public delegate void Action(IabResult result, Purchase purchase);

    /// <summary>
    /// Each delegate starts as an empty method so the proxies can invoke it with no subscribers;
    /// assigning with = instead of += replaces it and any other handlers.
    /// </summary>
    public static Setup OnSetupFinished = delegate (IabResult result) { return; };
    public static Quary OnQueryInventoryFinished = delegate (IabResult a, Inventory b) { return; };
    public static Action OnPurchaseFinished = delegate (IabResult a, Purchase b) { return; };
    public static Action OnConsumeFinished = delegate (IabResult a, Purchase b) { return; };

}
