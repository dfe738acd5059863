/*
 * Wraps a Java billing result, reading its message and response code once at construction so later
 * reads don't cross into Java.
 */
using UnityEngine;

public class IabResult
{

    string message;
    int response;

    public IabResult(AndroidJavaObject androidObj)
    {
        message = androidObj.Call<string>("getMessage");
        response = androidObj.Call<int>("getResponse");
    }

    /// <summary>
    /// Returns null for a null Java object, so callbacks can pass a missing result through.
    /// </summary>
    public static IabResult newInstance(AndroidJavaObject androidObj)
    {
        if (androidObj == null)
            return null;
        else return new IabResult(androidObj);
    }

    public string getMessage()
    {
        return message;
    }
    public int getResponse()
    {
        return response;
    }

    public bool isSuccess()
    {
        return response == 0; // 0 == billingresponse.result_ok
    }

    public bool isFailure()
    {
        return !isSuccess();
    }
}
