/*
 * Decides whether the device is online in two stages: Unity's reachability flag first, then a real
 * HTTP GET to a fixed address whose body must come back non-empty. The request is synchronous, so
 * Check blocks the calling thread until a response or an exception arrives.
 */
using System.Net;
using System.IO;
using UnityEngine;

public class ConnectionTest : MonoBehaviour
{
    public static bool Check()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("No connection");
            return false;
        }
        else
        {
            string HtmlText = GetHtmlFromUri("http://google.com");
            if (HtmlText == string.Empty)
            {
                Debug.Log("No connection");
                return false;
            }
        }
        return true;
    }

    private static string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Only status 200 through 298 counts as success; any other code leaves html empty,
                // which Check treats as offline.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        // All 10 buffer slots are appended even if Read fills fewer, so any 2xx
                        // response yields a 10-character string and is never empty.
                        char[] cs = new char[10];
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            return string.Empty;
        }
        return html;
    }
}
