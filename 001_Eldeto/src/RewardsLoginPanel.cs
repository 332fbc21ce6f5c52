/*
 * Fills a six-day login reward panel from one LoginAwardRespUnit and loads the panel's prefab.
 * SetData starts from built-in entries, overwrites amounts and claimed flags with server values,
 * and marks the focus day as claimable with its amount as PrizeNum. It refuses an item whose focus
 * day is already claimed. ShowPanel instantiates the prefab under a parent object.
 */
using UnityEngine;
using Eldeto.Common;
using System.Collections.Generic;

public class RewardsLoginPanel : RewardsPopPanelBase
{
    /// <summary>
    /// Only as many slots as both this array and the six entries hold are filled.
    /// </summary>
    public LoginOneDayItem[] DayList = new LoginOneDayItem[6];

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
	
	}

    public override bool SetData(object awardData)
    {
        var data = (LoginAwardRespUnit)awardData;
        PrizeCategory = data.category;
        PrizeType = data.atype;

        List<PriseCfgVal> itemsData = data.Items;

        var itemList = new LoginOneDayItem.DayRewardsInfo[]
        {
            new LoginOneDayItem.DayRewardsInfo(1,true, false, 1500),
            new LoginOneDayItem.DayRewardsInfo(2,false, false, 2500),
            new LoginOneDayItem.DayRewardsInfo(3,false, false, 3500),
            new LoginOneDayItem.DayRewardsInfo(4,false, false, 5000),
            new LoginOneDayItem.DayRewardsInfo(5,false, false, 8000),
            new LoginOneDayItem.DayRewardsInfo(6,false, false, 12000),
        };

        // A count mismatch is only logged. With fewer server items, the later entries keep their
        // built-in values.
        if (itemsData.Count != itemList.Length)
        {
            Debug.LogError("-----RewardsLoginPanel.cs----Items.Count=" + itemsData.Count + "!=" + itemList.Length);
        }

        // focusday is 1-based: focusday 3 gives index 2. A focus day outside the items leaves
        // nothing claimable and PrizeNum unchanged.
        int focusIndex = data.focusday - 1;
        for (int i = 0; i < itemsData.Count; i++)
        {
            itemList[i].DrawNumber = itemsData[i].iValue;
            itemList[i].HasDraw = itemsData[i].Accepted;
            if (focusIndex == i)
            {
                if (itemsData[i].Accepted)
                {
                    Debug.LogError("-----RewardsLoginPanel.cs----data.focusday=" + data.focusday + "----Accepted=true");
                    return false;
                }
                itemList[i].CanDraw = true;
                PrizeNum = itemList[i].DrawNumber;
            }
        }

        int activeItem = Mathf.Min(DayList.Length, itemList.Length);
        for (int i = 0; i < activeItem; i++)
        {
            DayList[i].SetShowStyle(itemList[i]);
        }
        return true;
    }

    /// <summary>
    /// Loads the prefab from the module's resource path, parents it, keeps the prefab's scale, and
    /// places it at BASE_Z depth.
    /// </summary>
    public static RewardsPopPanelBase ShowPanel(GameObject parent)
    {
        var res = Resources.Load(RewardsModule.BASE_PATH + "Prefabs/RewardsLoginPanel") as GameObject;
        var pnlGo = Instantiate(res) as GameObject;
        pnlGo.transform.parent = parent.transform;
        pnlGo.transform.localScale = res.transform.localScale;
        pnlGo.transform.localPosition = new Vector3(0, 0, RewardsModule.BASE_Z);
        return pnlGo.GetComponent<RewardsLoginPanel>();
    }
}
