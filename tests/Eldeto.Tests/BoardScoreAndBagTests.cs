/*
 * Three xUnit facts that set static game state directly and reach non-public static methods and
 * fields through reflection, then check the statuses, score and bag contents that result. The
 * first and third tests reset the static lists they read. The props handler map is initialised
 * only when it is still null, so it is shared by later runs in the same process.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Eldeto.Common;
using UnityEngine;
using Xunit;

namespace Eldeto.Tests
{
    /// <summary>
    /// What no job reaches with the servers' stand-in: a room board whose level has no room, the top bar's
    /// base score read back, and the props bag's made-up replies (the props mall has no caller).
    /// </summary>
    public class BoardScoreAndBagTests
    {
        /// <summary>
        /// Covers public and non-public static members, so Call and the field lookups find private
        /// helpers as well as public ones.
        /// </summary>
        private const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Looks the method up by name only, so an overloaded name throws AmbiguousMatchException
        /// and a missing one a NullReferenceException; an exception thrown by the method itself
        /// comes back wrapped in TargetInvocationException.
        /// </summary>
        private static object Call(System.Type type, string method, params object[] args)
        {
            return type.GetMethod(method, Static).Invoke(null, args);
        }

        [Fact]
        public void AGameTypeWhoseLevelHasNoRoomShowsFull()
        {
            // The hall lists are static and shared across the run, so they are cleared first;
            // level 1 gets a room, level 2 is stored as null and level 3 has no entry at all.
            HallLogic.serverlist.Clear();
            HallLogic.serverlist.Add(new string[] { "1", "新手场", "10", "400", "0" });
            HallLogic.levelserverlist.Clear();
            HallLogic.levelserverlist.Add(1, new ServerRoom(1, "新手场", 10, 400, 0));
            HallLogic.levelserverlist.Add(2, null); // HallModule keeps a level without a room as null
            // The private static xml field is replaced before iniGameTypeInfo runs, giving three g
            // entries to match the three infos checked below.
            typeof(GameTypeInfoUtil).GetField("xml", Static).SetValue(null,
                "<root><g fee=\"100\" baseScore=\"100\" condition=\"10000\"/><g fee=\"500\" baseScore=\"500\" condition=\"100000\"/>"
                + "<g fee=\"2000\" baseScore=\"2000\" condition=\"500000\"/></root>");
            Call(typeof(GameTypeInfoUtil), "iniGameTypeInfo");
            var infos = (GameTypeInfoUtil.GameTypeInfo[])Call(typeof(GameTypeInfoUtil), "getGameTypeInfo");
            FieldInfo status = typeof(GameTypeInfoUtil.GameTypeInfo).GetField("status", BindingFlags.Instance | BindingFlags.NonPublic);
            // Only the level with a room reads empty; the null level and the missing level are
            // both expected as full.
            Assert.Equal(GameTypeInfoUtil.Status.empty, status.GetValue(infos[0]));
            Assert.Equal(GameTypeInfoUtil.Status.full, status.GetValue(infos[1]));
            Assert.Equal(GameTypeInfoUtil.Status.full, status.GetValue(infos[2]));
        }

        [Fact]
        public void TheTopBarsBaseScoreReadsBackAsANumber()
        {
            // A GameObject named base_score with a UILabel is made before TopBar.Score is used,
            // and the score written is expected to come back as the same number.
            new GameObject("base_score").AddComponent<UILabel>();
            TopBar.Score = 200;
            Assert.Equal(200, TopBar.Score);
        }

        [Fact]
        public void UsingAnItemTakesThatItemOutOfTheBag()
        {
            // Items 1 to 4 get counts 4, 3, 2, 1 and iSta 1, 0, 1, 0 (i % 2).
            Props.MyProps = new List<ItemData>();
            for (int i = 1; i < 5; i++)
                Props.MyProps.Add(new ItemData { iItemID = i, iItemNum = 5 - i, iSta = i % 2 });
            System.Type handle = typeof(Props).Assembly.GetType("PropsMsgHandle");
            // init runs only while _map is still null, so the handlers are set up once however
            // often this test runs in one process.
            if (handle.GetField("_map", Static).GetValue(null) == null)
                Call(handle, "init");
            System.Type fake = typeof(Props).Assembly.GetType("PropsTest");
            // The fake replies for items 2 and 4 are expected to leave only items 1 and 3 in
            // MyProps, in their original order.
            Call(fake, "SEND_MSG_WPServer_ItembagUpdate", 2);
            Call(fake, "SEND_MSG_WPServer_ItembagUpdate", 4);
            Assert.Equal(new[] { 1, 3 }, Props.MyProps.Select(p => p.iItemID));
        }
    }
}
