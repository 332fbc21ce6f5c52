/*
 * Checks whether the current player's tiles cover three or more tile types and, if so, triggers
 * the pig animation through PigUtil. AppendToScene attaches the component to the UI camera. Start
 * runs a coroutine that checks at 0.1 s, 1.1 s and 4.1 s, then removes the component 10 s after
 * the last check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Eldeto.Game.MaJiang.Base;


public class PigForceCheck : MonoBehaviour {


    public static void AppendToScene()
    {
        UICamera.mainCamera.gameObject.AddComponent<PigForceCheck>();
    }


    void Start()
    {
        StartCoroutine(DoCheckPig());
    }



    void Update()
    {
       
    }



    IEnumerator DoCheckPig()
    {
        yield return new WaitForSeconds(0.1f);
        CheckPig();

        yield return new WaitForSeconds(1.0f);
        CheckPig();

        yield return new WaitForSeconds(3.0f);
        CheckPig();

        yield return new WaitForSeconds(10.0f);
        GameObject.Destroy(this);

     }

    void CheckPig()
    {
        Debug.Log("----PigForceCheck.cs-----CheckPig()---");

        List<MaJiangPai> shouzhong = GamingData.CardPlayers[(byte)GamingData.CurrentIdx].pai.shouzhong.MjList;

        if (shouzhong == null)
            return;

        // Used as a set of distinct tile types across the hand and the drawn tile. A hand of two
        // types plus a drawn tile of a third type gives Count 3.
        Dictionary<MaJiangPaiTypes, bool> paiTypeColors = new Dictionary<MaJiangPaiTypes, bool>();

        for (int i = 0; i < shouzhong.Count; i++)
        {
            paiTypeColors[shouzhong[i].MjType] = true;
        }

        MaJiangPai newpai = GamingData.CardPlayers[(byte)GamingData.CurrentIdx].pai.mopai;
        if (newpai != null)
        {
            paiTypeColors[newpai.MjType] = true;
        }

        if (paiTypeColors.Count >= 3)
        {
            PigUtil.checkPigAni(true);
        }
    }

}
