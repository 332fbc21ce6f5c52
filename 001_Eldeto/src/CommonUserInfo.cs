/*
 * Holds the current user's profile values and decides from the login name whether the user is a
 * visitor; Init clears the fields so the object can be reused, but Sex keeps its current value.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class CommonUserInfo  
{
    public long Uid = 0;
    public string Nickname;
    public bool Sex = false;
    public string LoginName;
    public int Coin = 0;
    public int Golden = 0;
    public string win = "0%";
    public string escape = "0%";
    /// <summary>
    /// 判断用户是否为游客
    /// </summary>
    /// <returns>true 是游客 false 不是游客</returns>
    public bool IsVisitor()
    {
        if (string.IsNullOrEmpty(LoginName))
        {
            return true;
        }
        
        // The lazy group can match nothing, so any name starting with "GOLD" counts,
        // case-sensitive: "GOLD" and "GOLD123" match, "gold1" does not.
        Regex regex = new Regex("^GOLD(.*?)");

        if (regex.IsMatch(LoginName))
        {
            return true;
        }

        return false;
    }

    public void Init()
    {
        Uid = 0;
        Nickname = "";
        LoginName = "";
        Coin = 0;
        Golden = 0;
        win = "0%";
        escape = "0%";
      
    }
}
