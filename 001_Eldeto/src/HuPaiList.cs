/*
 * Singleton view over GamingData.CardPlayers' win lists for the win panel. It provides seat names,
 * seat sprites and fan totals, and it holds no data of its own.
 */
using UnityEngine;
using Eldeto.Game.MaJiang.Base;
using System.Collections.Generic;

public class HuPaiList
{
    private static HuPaiList instance = new HuPaiList();
    public static HuPaiList ins() { return instance; }
    public HuPaiList()
    {

    }
    /// <summary>
    /// Appends ten sample entries per seat, with fan values that vary by seat.
    /// </summary>
    public void addTestHuPai()
    {
        for (int i = 0; i < 4; i++)
        {
            List<HuMaJiangPai> pais = GamingData.CardPlayers[i].HuPaiList;
            //自摸的方向还是当前用户的方向,相对用户来说
            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 3));
            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 3 + i));
            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 2));
            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 1));

            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 3));
            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 3 + i));
            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 2));

            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 1));
            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 1));
            pais.Add(new HuMaJiangPai(new MaJiangPai(MaJiangPaiTypes.Wan, MaJiangPaiValues.V3), Orientation.Self, 1));
        }
    }

    public List<HuMaJiangPai> getHuMaJiangPaiList(int userIndex)
    {
        return GamingData.CardPlayers[userIndex].HuPaiList;
    }


    /// <summary>
    /// Sums fan over the seat's entries. With the test data, seat i totals 20 + 2i, e.g. 20 for
    /// seat 0 and 26 for seat 3.
    /// </summary>
    public int getHuPaiCount(int userIndex)
    {
        List<HuMaJiangPai> pais = GamingData.CardPlayers[userIndex].HuPaiList;
        int count = 0;

        foreach (HuMaJiangPai pai in pais)
        {
            count += pai.fan;
        }
        return count;
    }

    /// <summary>
    /// Indices 0–3 give seat sprites, and index 4 is used for the banker's seat.
    /// </summary>
    private static string[] OrientationNames = 
        new string[] {
            "east1",
            "south1",
            "west1",
            "north1",
            "maker1"
        };



    public string getUserName(int userIndex)
    {
        return GamingData.CardPlayers[userIndex].Nickname;
    }

    public string getSprite(int userIndex)
    {
        // The banker's seat shows the index 4 sprite instead of its own.
        if (userIndex == (byte)GamingData.Banker)
        {
            userIndex = 4;
        }
        return OrientationNames[userIndex];
    }



}
