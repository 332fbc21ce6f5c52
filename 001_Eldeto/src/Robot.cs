/*
 * Shows or hides a robot marker for each seat, keeping one instantiated prefab per orientation in
 * a static dictionary; clean destroys every stored one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Eldeto.Game.MaJiang.Base;

//托管时的机器人
public class Robot : MonoBehaviour
{
    static Dictionary<Orientation, GameObject> OldObjList = new Dictionary<Orientation, GameObject>();

    public static void Show(SitDirection direction, bool State)
    {
        Orientation theDir = GamingData.translateTheDir(direction);

        // Hiding destroys the stored object but leaves its key in place.
        if (!State)
        {
            if (OldObjList.ContainsKey(theDir))
            {
                GameObject.Destroy(OldObjList[theDir]); 
            }
            return;
        }

        // In Unity, a destroyed object compares equal to null, so hiding and then showing again
        // creates a fresh marker.
        if (OldObjList.ContainsKey(theDir))
        {
            if (OldObjList[theDir] != null)
            {
                return;
            }
        }

        GameObject obj = MonoBehaviour.Instantiate(Resources.Load("Prefabs/Game/Robot", typeof(GameObject))) as GameObject;
        obj.transform.parent = UICamera.mainCamera.transform;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        // Activates the prefab child named after the lowercased orientation; for example,
        // Orientation.Left selects 'left'.
        GameObject spObj = obj.transform.FindChild(theDir.ToString().ToLower()).gameObject;
        spObj.SetActive(true);
        OldObjList[theDir] = obj;

    }

    public static void clean()
    { 
        foreach(GameObject obj in OldObjList.Values)
        {
            GameObject.Destroy(obj);
        }
    }
}
