// Stand-in for the Amaroid analytics SDK (plain, no network): records and logs the id, tags and page views it is given.
using System.Collections.Generic;
using UnityEngine;

public static class Amaroid
{
    public static string amaroidId;
    public static string tags;
    public static readonly List<string> pageViews = new List<string>();

    public static void setAmaroidId(string id)
    {
        amaroidId = id;
        Debug.Log("Amaroid id: " + id);
    }

    public static void setTags(string tags)
    {
        Amaroid.tags = tags;
        Debug.Log("Amaroid tags: " + tags);
    }

    public static void submitEventPageView(string page)
    {
        pageViews.Add(page);
        Debug.Log("Amaroid page view: " + page);
    }
}
