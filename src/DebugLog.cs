/*
 * Shows recent messages on screen, newest first, each fading out as its timer runs down, and also
 * sends every message to the Unity console.
 */
using System.Collections.Generic;
using UnityEngine;
public class DebugLog : MonoBehaviour {

    static List<DebugLogItem> logs = new List<DebugLogItem>();
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        foreach (var l in logs) {
            l.duration -= Time.deltaTime;
        }

        // Entries stay one second past zero; a default 5 s entry is fully opaque until about 4.83
        // s, fades to invisible at 5 s and is removed at 6 s.
        logs.RemoveAll(i => i.duration <= -1);
    }

    private void OnGUI() {
        GUILayout.Label(string.Empty);
        foreach (var l in logs) {
            Color c = l.color;
            c.a = Mathf.Clamp01(l.duration * 6);
            GUI.color = c;
            GUILayout.Label("     Log : " + l.text);
        }
    }

    public static void AddLog(object obj) {
        AddLog(obj, Color.black, 5f);
    }
    public static void AddLog(object obj, Color c) {
        AddLog(obj, c, 5f);
    }
    public static void AddLog(object obj, Color c, float d) {
        DebugLogItem item = new DebugLogItem();
        item.color = c;
        // obj must not be null.
        item.text = obj.ToString();
        item.duration = d;
        logs.Insert(0, item);

        Debug.Log(obj);
    }
}

public class DebugLogItem {
    public string text;
    public Color color;
    public float duration;
}
