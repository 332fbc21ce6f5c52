// Stand-in for NGUI 2's NGUITools and ByteReader (the members the game calls).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume { get; set; } = 1f;

    /// <summary>Adds a child "Sprite" with a UISprite showing the named sprite, drawn above the object's other widgets.</summary>
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        int depth = 0;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
            depth = Math.Max(depth, w.depth + 1);
        GameObject child = new GameObject("Sprite");
        child.transform.parent = go.transform;
        UISprite sprite = child.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        sprite.depth = depth;
        return sprite;
    }

    public static void AddWidgetCollider(GameObject go)
    {
        if (go.FindComponent(typeof(Collider)) == null)
            go.AddComponent<Collider>();
    }

    public static Camera FindCameraForLayer(int layer)
    {
        return UnityEngine.Object.FindObjectOfType(typeof(Camera)) as Camera;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.gameObject.FindComponent(typeof(T)) as T;
            if (comp != null)
                return comp;
        }
        return null;
    }

    /// <summary>Plays the clip on the scene's listener (adding one to the main camera when there is none).</summary>
    public static AudioSource PlaySound(AudioClip clip)
    {
        if (clip == null || soundVolume <= 0.01f)
            return null;
        AudioListener listener = UnityEngine.Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
        if (listener == null)
        {
            Camera cam = Camera.main;
            if (cam == null)
                return null;
            listener = cam.gameObject.AddComponent<AudioListener>();
        }
        AudioSource source = listener.gameObject.FindComponent(typeof(AudioSource)) as AudioSource ?? listener.gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = soundVolume;
        source.Play();
        return source;
    }

    /// <summary>Removes NGUI colour codes: [rrggbb] and [-].</summary>
    public static string StripSymbols(string text)
    {
        return text == null ? null : Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", "");
    }
}

public class ByteReader
{
    readonly string mText;

    public ByteReader(TextAsset asset)
    {
        mText = asset.text;
    }

    /// <summary>"key = value" lines (split at the first '='; "//" comments and empty values skipped; "\n" in a value is a newline).</summary>
    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (string raw in mText.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("//"))
                continue;
            string[] parts = line.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2)
            {
                string value = parts[1].Trim().Replace("\\n", "\n");
                if (value.Length > 0)
                    dict[parts[0].Trim()] = value;
            }
        }
        return dict;
    }
}
