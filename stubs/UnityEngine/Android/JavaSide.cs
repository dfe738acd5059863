// Stand-in for the Java side of Android (plain): com.unity3d.player.UnityPlayer and the store's
// net.jhoobin.unitywrapper.InAppHelper, played by small C# classes. Billing answers unpaid unless
// JhoobinInAppHelper.Paid is set (only code among the tests sets it). Callbacks are immediate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class JavaSide
    {
        internal static object GetStatic(string className, string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return UnityPlayerJava.currentActivity;
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }

        internal static void CallStatic(string className, string methodName, object[] args)
        {
            if (className == "net.jhoobin.unitywrapper.InAppHelper")
                Android.JhoobinInAppHelper.CallStatic(methodName, args);
            else
                throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }
    }

    internal static class UnityPlayerJava
    {
        /// <summary>
        /// Unlike a real Android Context, this object has no methods of its own: a getX or isX call
        /// reads a field that is never set and gives the type's default, and any other call throws.
        /// </summary>
        static readonly AndroidJavaObject context = new AndroidJavaObject("android.content.Context");

        /// <summary>
        /// A real Android activity answers many methods; this one answers only
        /// getApplicationContext, handing back the shared context object, and throws
        /// NoSuchMethodError for any other name.
        /// </summary>
        internal static readonly AndroidJavaObject currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity")
        {
            methods = (name, args) => name == "getApplicationContext" ? context
                : throw new Exception("java.lang.NoSuchMethodError: UnityPlayerActivity." + name)
        };
    }
}

namespace UnityEngine.Android
{
    // Plays net.jhoobin.unitywrapper.InAppHelper: setup succeeds, purchases answer unpaid (user cancelled)
    // unless Paid; a paid purchase is owned until consumed, and the inventory lists what is owned.
    public static class JhoobinInAppHelper
    {
        // Test-only switch: nothing in src/, stubs/ or example/ sets it.
        public static bool Paid;

        static readonly Dictionary<string, AndroidJavaObject> owned = new Dictionary<string, AndroidJavaObject>();
        static string msisdn = "";
        static int orders;

        internal static void CallStatic(string name, object[] a)
        {
            switch (name)
            {
                case "initIabHelper":
                    Callback(a[5], "onSetupFinished", Result(0, "Setup successful."));
                    break;
                case "queryInventory":
                    Callback(a[1], "onQueryInventoryFinished", Result(0, "Inventory refresh successful."), Inventory());
                    break;
                case "launchPurchaseFlow":
                    Buy((string)a[1], (string)a[2], "inapp", a[3]);
                    break;
                case "launchSubscriptionPurchaseFlow":
                    Buy((string)a[1], (string)a[2], "subs", a[3]);
                    break;
                case "consume":
                    AndroidJavaObject purchase = (AndroidJavaObject)a[0];
                    string sku = purchase.Call<string>("getSku");
                    bool ok = sku != null && owned.TryGetValue(sku, out AndroidJavaObject p) && p.Call<string>("getToken") == purchase.Call<string>("getToken");
                    if (ok) owned.Remove(sku);
                    Callback(a[1], "onConsumeFinished", ok ? Result(0, "Successful consume of sku " + sku) : Result(8, "Item not owned."), purchase);
                    break;
                case "setMsisdn":
                    msisdn = (string)a[0] ?? "";
                    break;
                case "toast":
                    Debug.Log("[toast] " + a[1]);
                    break;
                case "setDelayPayment":
                case "removeAccount":
                case "destroyIabHelper":
                    break;
                default:
                    throw new Exception("java.lang.NoSuchMethodError: net.jhoobin.unitywrapper.InAppHelper." + name);
            }
        }

        static void Buy(string sku, string payload, string itemType, object callback)
        {
            if (!Paid)
            {
                Callback(callback, "onPurchaseFinished", Result(-1005, "User canceled."), null);
                return;
            }
            AndroidJavaObject p = new AndroidJavaObject("com.android.billingclient.util.Purchase");
            orders++;
            p.Set("mItemType", itemType);
            p.Set("mOrderId", "order-" + orders);
            p.Set("mPackageName", "");
            p.Set("mSku", sku);
            p.Set("mPurchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            p.Set("mPurchaseState", 0);
            p.Set("mDeveloperPayload", payload);
            p.Set("mToken", Guid.NewGuid().ToString("N"));
            p.Set("mOriginalJson", "{\"productId\":\"" + sku + "\",\"orderId\":\"order-" + orders + "\"}");
            p.Set("mSignature", "");
            p.Set("mIsAutoRenewing", itemType == "subs");
            p.Set("mMSISDN", msisdn);
            owned[sku] = p;
            Callback(callback, "onPurchaseFinished", Result(0, "Success"), p);
        }

        static AndroidJavaObject Inventory()
        {
            return new AndroidJavaObject("net.jhoobin.unitywrapper.Inventory")
            {
                methods = (name, args) =>
                {
                    owned.TryGetValue((string)args[0], out AndroidJavaObject p);
                    switch (name)
                    {
                        case "hasPurchase": return p != null;
                        case "getPurchase": return p;
                        case "hasDetails": return false;
                        case "getSkuDetails": return null;
                    }
                    throw new Exception("java.lang.NoSuchMethodError: Inventory." + name);
                }
            };
        }

        static AndroidJavaObject Result(int response, string message)
        {
            AndroidJavaObject r = new AndroidJavaObject("net.jhoobin.unitywrapper.IabResult");
            r.Set("mResponse", response);
            r.Set("mMessage", message);
            return r;
        }

        static void Callback(object proxy, string method, params object[] args)
        {
            ((AndroidJavaProxy)proxy).Invoke(method, args);
        }
    }
}
