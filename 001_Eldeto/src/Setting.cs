/*
 * Runs the settings panel. Awake copies the current GameMain values into the sliders and
 * checkboxes. Each change handler writes its value back to GameMain and then calls every
 * registered SettingChange callback. The static isShow flag lets Show create the prefab only while
 * no panel is open, and closing or destroying the panel clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Setting : MonoBehaviour {
    public GameObject OBgMusic;
    public GameObject OMusic;
    public GameObject OQuiet;
    public GameObject OAutoStart;
    public GameObject OSpeck;
    public GameObject OHint;

    /// <summary>
    /// Set by Show and cleared by OnClose and OnDestroy, so at most one panel is created through
    /// Show at a time.
    /// </summary>
    private static bool isShow = false;
    /// <summary>
    /// Static, so callbacks outlive any single panel. Nothing here removes them, and a callback
    /// registered twice is called twice.
    /// </summary>
    private static List<SettingChange> ReceiveList = new List<SettingChange>();

    public static void RegisterReceive(SettingChange fun)
    {
        ReceiveList.Add(fun);
    }

    private void OnSettingChange()
    {
        // Callbacks run in registration order, after GameMain already holds the new value.
        foreach (SettingChange fun in ReceiveList)
        {
            fun();
        }
    }

    private void Awake()
    {
        OBgMusic.GetComponent<UISlider>().sliderValue = GameMain.BgMusic;
        OMusic.GetComponent<UISlider>().sliderValue = GameMain.Music;
        OQuiet.GetComponent<UICheckbox>().startsChecked = GameMain.IsQuiet;
        OHint.GetComponent<UICheckbox>().startsChecked = GameMain.IsHint;
        OSpeck.GetComponent<UICheckbox>().startsChecked = GameMain.IsSpeak;
        OAutoStart.GetComponent<UICheckbox>().startsChecked = GameMain.IsAutoStart;
    }

    private void OnDestroy()
    {
        isShow = false;
    }

    private void OnBgMusicChange(float val)
    {
        GameMain.BgMusic = val;
        OnSettingChange();
    }

    private void OnMusicChange(float val)
    {
        GameMain.Music = val;
        OnSettingChange();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so isShow is also cleared here right away to
    /// let Show open a new panel.
    /// </summary>
    private void OnClose(GameObject obj)
    {
        Destroy(gameObject);
        isShow = false;
    }

    private void OnQuiet(bool state)
    {
        GameMain.IsQuiet = state;
        OnSettingChange();
    }

    private void OnAutoStart(bool state)
    {
        GameMain.IsAutoStart = state;
        OnSettingChange();
    }

    private void OnSpeak(bool state)
    {
        GameMain.IsSpeak = state;
        OnSettingChange();
    }

    private void OnHint(bool state)
    {
        GameMain.IsHint = state;
        OnSettingChange();
    }

    public static void Show()
    {
        if (isShow)
        {
            return;
        }

        GameObject instance = Instantiate(Resources.Load("Prefabs/Setting", typeof(GameObject))) as GameObject;

        instance.transform.parent = UICamera.mainCamera.transform;
        instance.transform.localScale = new Vector3(1, 1, 1);
        // z -200 sets the panel's depth relative to the UI camera.
        instance.transform.localPosition = new Vector3(0, 0, -200);

        isShow = true;
    }

    public delegate void SettingChange();
}
