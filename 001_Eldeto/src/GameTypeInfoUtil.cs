/*
 * Builds up to three game-type entries from a downloaded XML document plus the hall's server
 * lists. loadGameTypeXml must run as a coroutine and finish without netError before
 * iniGameTypeInfo parses the stored text. For each child node, iniGameTypeInfo reads fee,
 * baseScore and condition, links the entry to its level's room id and rates how full it is;
 * ClickRoom.getServer(int) then reads entries by index.
 */
using UnityEngine;
using System.Collections;
using System.Security;
using Mono.Xml;
using Eldeto.Common;

public class GameTypeInfoUtil {

	private const string url="http://www.config-host.example/mobile/gameConfig.xml";
	public static bool netError = false;

    /// <summary>
    /// Empty until a download succeeds; a failed download leaves the previous text in place.
    /// </summary>
    private static string xml=string.Empty;
    internal static  GameTypeInfoUtil.GameTypeInfo[] gameTypeInfos;

    public class GameTypeInfo
    {
        internal string[] serverIDs;

        internal int fee;

		internal int baseScore;

        internal int condition;

        internal Status status;

    }

    public enum Status { empty, normal, full };

    internal static GameTypeInfoUtil.GameTypeInfo[] getGameTypeInfo()
    {
        return gameTypeInfos;
    }

    internal static  IEnumerator loadGameTypeXml()
    {

		netError = false;
		WWW www=new WWW(url);
		yield return www;
		
		if(www.error != null)
		{
			netError = true;
			yield break;
		}
		else
		{   xml=www.text;
			DebugManager.Log(" get server text  " + xml);
		}


    }


    internal static void iniGameTypeInfo()
    {
        gameTypeInfos = new GameTypeInfo[3];
        
        SecurityParser xmldoc = new SecurityParser();
        xmldoc.LoadXml(xml);
        SecurityElement root = xmldoc.ToXml();

        System.Collections.Hashtable levelserverlist = HallLogic.levelserverlist;

        // Entries beyond the XML's child count stay null, e.g. two children leave gameTypeInfos[2]
        // null.
        int count = Mathf.Min(root.Children.Count, gameTypeInfos.Length);

        for (int i = 0; i < count; i++)
        {

            gameTypeInfos[i] = new GameTypeInfo();
            SecurityElement node = (SecurityElement)root.Children[i];

            gameTypeInfos[i].fee = int.Parse(node.Attributes["fee"].ToString());
            gameTypeInfos[i].baseScore = int.Parse(node.Attributes["baseScore"].ToString());
            // Kept in whole units of 10000 with the remainder dropped, e.g. 25000 becomes 2.
            gameTypeInfos[i].condition = int.Parse(node.Attributes["condition"].ToString()) / 10000;
            
            int index = i + 1;
            // Game type i maps to level i+1; a level without a room (missing, or kept as null) gets
            // no server ids, so it shows as full and entering it finds no room.
            if (levelserverlist[index] != null)
            {
                ServerRoom room= (ServerRoom ) levelserverlist[index];
                gameTypeInfos[i].serverIDs = new string[] { room.server_id.ToString() };
            }
            else
            {
                gameTypeInfos[i].serverIDs = new string[0];
            }
            gameTypeInfos[i].status = getStatus(gameTypeInfos[i]);
        }                
    }

    /// <summary>
    /// Adds up the current and full counts from the HallLogic.serverlist rows that match the
    /// entry's ids. At or over capacity is full, from 80% is normal, and below that is empty, e.g.
    /// a capacity of 100 with 85 users is normal and with 50 is empty.
    /// </summary>
    private static GameTypeInfoUtil.Status getStatus(GameTypeInfoUtil.GameTypeInfo gameTypeInfo)
    {
        int totalUser = 0;
        int totalFull = 0;
        foreach (string id in gameTypeInfo.serverIDs)
        {
            foreach (string[] serverInfo in HallLogic.serverlist)
            {
                string server_id = serverInfo[0];
                if (id.Equals(server_id))
                {
                    DebugManager.Log("caulate user   " + totalUser + "  " + totalFull );
                    int server_current_count = int.Parse(serverInfo[2]);
                    int server_full_count = int.Parse(serverInfo[3]);
                    totalUser += server_current_count;
                    totalFull += server_full_count;
                }
            }
        }
        DebugManager.Log("getStatus totalUser  " + totalUser + "  " + totalFull  );
            if (totalUser >= totalFull)
                {
                    return GameTypeInfoUtil.Status.full;
                }
            else if (totalUser >= totalFull * 4 / 5)
                {
                    return GameTypeInfoUtil.Status.normal;
                }
                else
                {
                    return GameTypeInfoUtil.Status.empty;
                }

       

    }
}
