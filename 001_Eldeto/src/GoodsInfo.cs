/*
 * Holds one shop item plus the buyer and game ids. ToString turns it into a form-style query
 * string that escapes the text fields, writes numbers as digits and writes hot as True or False.
 */
using System.IO.Compression;

public class GoodsInfo
{
    public int sortid;
    public int codepayid;
    public int gameid;

    public long uid;
    public string nickName;
    public string loginName;

    public int itemid;
    public string name;
    public int price;
    public bool hot;
    public string rate;
    public int count;
    public string subinfo;

    public override string ToString()
    {
        return "uid=" + uid + "&nickname=" + UnityEngine.WWW.EscapeURL(nickName) + "&loginname=" + UnityEngine.WWW.EscapeURL(loginName) + "&sortid=" + sortid + "&codepayid=" + codepayid + "&gameid=" + gameid + "&itemid=" + itemid + "&name=" + UnityEngine.WWW.EscapeURL(name) + "&price=" + price + "&hot=" + hot + "&rate=" + UnityEngine.WWW.EscapeURL(rate) + "&count=" + count + "&subinfo=" + UnityEngine.WWW.EscapeURL(subinfo);
    }
}
