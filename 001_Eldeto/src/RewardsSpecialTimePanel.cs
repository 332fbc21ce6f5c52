/*
 * Loads and places a special-time reward panel, and fills it from one SpecialTimeAwardRespUnit.
 * ShowPanel only creates and positions the panel. The caller must then pass the data to SetData,
 * which rejects a unit with no items or an already accepted first item.
 */
using UnityEngine;

using Eldeto.Common;
public class RewardsSpecialTimePanel : RewardsPopPanelBase
{
    public UILabel PrizeTypeLabel = null;
    public UILabel PrizeNumLabel = null;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    public override bool SetData(object awardData)
    {
        // 参考IPri服务器响应非独登时段礼包的数据结构来分析
        SpecialTimeAwardRespUnit unit = (SpecialTimeAwardRespUnit)awardData;
        // 返利礼包只接受一个PriseCfgValSpec
        if (unit.Items.Count <= 0)
        {
            Debug.LogError("---RewardsSpecialTimePanel.cs---SpecialTimeAwardRespUnit.Items.Count=0---");
            return false;
        }
        // Only the first item is used; any further items are ignored.
        PriseCfgValSpec item = unit.Items[0];
        if (item.Accepted)
        {
            Debug.LogError("---RewardsSpecialTimePanel.cs---PriseCfgValSpec.Accepted=true---");
            return false;
        }
        PrizeCategory = unit.category;
        PrizeType = unit.atype;
        PrizeNum = 1000;
        PrizeNum = item.iValue;
        // The label's prefab text holds the literal "1000", which is swapped for the real amount,
        // so this works only once per panel; a second call finds no "1000" to replace.
        PrizeNumLabel.text = PrizeNumLabel.text.Replace("1000", PrizeNum.ToString());
        return true;
    }
    public static RewardsPopPanelBase ShowPanel(GameObject parent)
    {
        // load rewards pref
        GameObject prefab = Resources.Load("WelraTia/Modules/Rewards/Prefabs/RewardsSpecialTimePanel") as GameObject;

        // create the panel object
        GameObject Panel = GameObject.Instantiate(prefab) as GameObject;
        Panel.transform.parent = parent.transform;
        Panel.transform.localScale = prefab.transform.localScale;
        Panel.transform.localPosition = new Vector3(0f, 0f, RewardsModule.BASE_Z);

        // The returned component has no data yet; SetData must follow, and the caller should check
        // its result.
        return Panel.GetComponent<RewardsSpecialTimePanel>();
    }
}
