/*
 * Plays the settlement coin effect, then opens the settlement screen through Count.Show. Show
 * either skips the effect when the local player's TotalScore is below 1 or spawns the Money
 * prefab, whose instance plays a sound and destroys itself after three seconds. The static isShow
 * flag blocks a second effect until the current one is destroyed.
 */
using UnityEngine;
using Eldeto.Game.MaJiang.Base;
using Eldeto.Common;

/// <summary>
/// 结算金币动态效果及声音
/// </summary>
public class Money : MonoBehaviour 
{
    float time = 0f;
    float second = 0f;
    static bool isShow = false;
    void Update()
    {
        time += Time.deltaTime;
        // Once three seconds have passed, the object removes itself and the settlement screen
        // follows.
        if (time >= 3f)
        {
            Destroy(gameObject);
            isShow = false;
            Count.Show();
        }
    }

    void Start()
    {
        SoundManager.Play("11-0-0-6", SoundType.EFFECT);
    }
    void OnDestroy()
    {
        isShow = false;
    }
    public static void Show()
    {
        if (isShow)
            return;
        Clock.CloseClock();
        GameObject obj;
        // Reads the result entry for the local seat; a score of 0 or less gets no coin effect.
        if (Count.result.HuRstList[(byte)GamingData.CurrentIdx].ExtendDefine.TotalScore < 1)
        {
            Count.Show();
            return;
        }
        else
        {
            obj = Instantiate(Resources.Load("Prefabs/Game/Money", typeof(GameObject))) as GameObject;
            obj.transform.parent = UICamera.mainCamera.transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            // A z of -25 places the effect in front of the other UI under the camera.
            obj.transform.localPosition = new Vector3(0f, 0f, -25);
            isShow = true;
        }
    }
}
