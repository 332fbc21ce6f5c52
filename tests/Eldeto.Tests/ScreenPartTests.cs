using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Eldeto.Tests
{
    /// <summary>
    /// Parts of the screens that no job reaches with the input that shows them: the guest's random password,
    /// the fixed-width name text, and the dialogs' sizing and reuse, run directly under the engine stand-in.
    /// </summary>
    public class ScreenPartTests : IDisposable
    {
        private readonly GameObject m_camera = new GameObject("Camera");

        public ScreenPartTests()
        {
            m_camera.AddComponent<Camera>();
            m_camera.AddComponent<UICamera>();
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(m_camera);
            EngineHost.EndOfFrame();
        }

        [Fact]
        public void RandomPasswordsUseEveryDigitAndLetter()
        {
            HashSet<char> seen = new HashSet<char>();
            for (int i = 0; i < 300; i++)
            {
                string pw = StringUtil.getRandomPassword();
                Assert.Matches("^[0-9a-z]{6,9}$", pw);
                seen.UnionWith(pw);
            }
            Assert.Equal(36, seen.Count);
        }

        [Fact]
        public void FixLengthStringCutsWideTextToTheWidth()
        {
            Assert.Equal("ab王  ", StringUtil.getFixLengthString(6, "ab王"));
            Assert.Equal("ab王小", StringUtil.getFixLengthString(6, "ab王小明"));
            Assert.Equal("王小 ", StringUtil.getFixLengthString(5, "王小明和张三"));
            Assert.Equal("王小", StringUtil.getFixLengthString(4, "王小明和张三"));
        }

        /// <summary>A dialog with a 20-unit font, 16 characters a line and 3 lines: the background is 16 characters,
        /// both margins and one character wide; a last line of one character widens line and background by one character.</summary>
        [Fact]
        public void DialogWidensByOneCharacterForALoneLastCharacter()
        {
            GameObject prefab = (GameObject)Resources.Load("SydazoCommon/Prefabs/Dialog_OK", typeof(GameObject));
            Transform prompt = prefab.transform.Find("Label_prompt");
            prompt.localScale = new Vector3(20, 20, 1);
            prompt.gameObject.GetComponent<UILabel>().maxLineCount = 3;
            prefab.transform.Find("big_bg").localScale = new Vector3(300, 200, 1);

            foreach (int[] c in new[] { new[] { 20, 380, 320 }, new[] { 17, 400, 340 }, new[] { 65, 400, 340 } })
            {
                Dialog.Show(new string('好', c[0]), null, true, true);
                EngineHost.EndOfFrame();
                Transform dialog = m_camera.transform.Find("Dialog_OK(Clone)");
                Assert.Equal(c[1], dialog.Find("big_bg").localScale.x);
                Assert.Equal(c[2], dialog.Find("Label_prompt").gameObject.GetComponent<UILabel>().lineWidth);
            }
        }

        [Fact]
        public void MultiDialogShowsAgainAfterItsDialogWasClosed()
        {
            DialogCanMulti caller = new DialogCanMulti();
            caller.Show("first", null, 0);
            GameObject.Find("Camera/DialogCanMulti(Clone)").GetComponent<DialogCanMulti>().DoSure();
            EngineHost.EndOfFrame();
            Assert.Null(GameObject.Find("Camera/DialogCanMulti(Clone)"));

            caller.Show("second", null, 0);
            GameObject second = GameObject.Find("Camera/DialogCanMulti(Clone)/Label_prompt");
            Assert.NotNull(second);
            Assert.Equal("second", second.GetComponent<UILabel>().text);
        }
    }
}
