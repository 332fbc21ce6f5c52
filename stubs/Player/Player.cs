// Stand-in for Unity's player and the game's scenes: the scene table (root objects and the project's
// MonoBehaviours on them, as placeholders), the frame loop and the commands that stand for a user's taps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

namespace EldetoPlayer
{
    public class Player
    {
        public const float FrameTime = 1f / 30;

        /// <summary>Scene name -> builds its objects. Every scene has the UI camera "Camera" (UIRoot, Camera, UICamera)
        /// with "Camera/Anchor" under it; GameObject.Find targets of the scripts are made here, the rest comes from placeholders.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
        {
            { "StartGame", delegate
            {
                UiCamera().AddComponent<GlobalInit>();
                GameObject logo = Obj("Camera/Anchor/Logo");
                logo.AddComponent<SydazoLogo>();
                logo.AddComponent<BGAdaption>();
                Obj("Camera/Anchor/Logo/PhoneLogin").AddComponent<ClickPhoneLoginButton>();
            } },
            { "JYLogin", delegate
            {
                UiCamera().AddComponent<GlobalInit>();
                GameObject login = Obj("Camera/Anchor/Login");
                login.AddComponent<Login>();
                login.AddComponent<BGAdaption>();
            } },
            { "connecting", delegate
            {
                UiCamera().AddComponent<CommModule>();
                Obj("Camera/Anchor/Connecting").AddComponent<Connecting>();
            } },
            { "verify", delegate
            {
                // Tabs card_btn0 (bound mobile, hidden unless a mobile is known) and card_btn1 (code) switch page0 / page1.
                UiCamera();
                GameObject go = Obj("Camera/Anchor/Verify");
                go.AddComponent<CommModule>();
                Verify verify = go.AddComponent<Verify>();
                GameObject tabs = Obj("Camera/Anchor/Verify/tabs");
                GameObject[] tab = { verify.card_btn0, verify.card_btn1 };
                for (int i = 0; i < 2; i++)
                {
                    tab[i].transform.parent = tabs.transform;
                    tab[i].AddComponent<ClickPageBtn>().index = i;
                }
                Obj("Camera/Anchor/Verify/page0/mobile_number").AddComponent<UILabel>();
                Obj("Camera/Anchor/Verify/page0/Input_mobile_code").AddComponent<UIInput>();
                Obj("Camera/Anchor/Verify/page1/Input_code").AddComponent<UIInput>();
                verify.page0.SetActive(false);
                verify.card_btn0.SetActive(false);
                PageCtrl ctrl = tabs.AddComponent<PageCtrl>();
                ctrl.Pages = new GameObject[] { verify.page0, verify.page1 };
                ctrl.currPageIndex = 1;
            } },
            { "PhoneNumberLogin", delegate
            {
                UiCamera().AddComponent<CommModule>();
                Obj("Camera/Anchor/VerifyPhone").AddComponent<VerifyPhone>();
            } },
            { "hall", delegate
            {
                GameObject cam = UiCamera();
                cam.AddComponent<CommModule>();
                cam.AddComponent<GlobalInit>();
                foreach (string name in new string[] { "taskHint", "task", "UserName", "header", "setting", "mute", "OnlinePlayer", "g1", "g2", "g3" })
                    Obj("Camera/Anchor/RootPanel/" + name);
                Obj("Camera/Anchor/PopMsgPanel");
                GameObject root = Obj("Camera/Anchor/RootPanel");
                root.AddComponent<RootPanel>();
                root.AddComponent<HandleMessage>();
                Link(root.AddComponent<RewardsModule>(), root);
                Obj("Camera/Anchor/RootPanel/LoginRewards/Handler").AddComponent<RewardsLoginHandler>();
            } },
            { "RegisterInfo", delegate
            {
                GameObject cam = UiCamera();
                cam.AddComponent<CommModule>();
                cam.AddComponent<GlobalInit>();
                Obj("Camera/Anchor/Register/headPic");
                Obj("Camera/Anchor/Register/Label_pw");
                Obj("Camera/Anchor/Register/Username_edit");
                Obj("Camera/Anchor/Register/Nickname_edit");
                Register register = Obj("Camera/Anchor/Register").AddComponent<Register>();
                register.u_manCheckbox.radioButtonRoot = register.transform;
                register.u_womanCheckbox.radioButtonRoot = register.transform;
                Obj("Camera/Anchor/Register/back").AddComponent<RegisterBack>();
            } },
            { "modifyPwScene", delegate
            {
                UiCamera().AddComponent<CommModule>();
                ModifyPW pw = Obj("Camera/Anchor/ModifyPW").AddComponent<ModifyPW>();
                pw.SetPW_Input.transform.parent = pw.setPanel.transform;
                pw.OldPw_Input.transform.parent = pw.ModifyPanel.transform;
                pw.NewPw_Input.transform.parent = pw.ModifyPanel.transform;
            } },
            { "help", delegate
            {
                // Tabs Top/rule, Top/question, Top/about and their pages main/content_*; the rule tab is selected.
                UiCamera();
                foreach (string tab in new string[] { "rule", "question", "about" })
                {
                    Obj("Camera/Anchor/Help/Top/" + tab).AddComponent<UISprite>().spriteName = tab + (tab == "rule" ? "_1" : "_2");
                    Obj("Camera/Anchor/Help/main/content_" + tab).SetActive(tab == "rule");
                }
                Obj("Camera/Anchor/Help").AddComponent<Help>();
            } },
            { "game", delegate
            {
                GameObject cam = UiCamera();
                cam.AddComponent<CommModule>();
                cam.AddComponent<GlobalInit>();
                foreach (string name in new string[] { "signal", "power/progress", "base_score", "remain" })
                    Obj("Camera/Anchor/TopBar/" + name);
                Obj("Camera/Anchor/TopBar").AddComponent<TopBar>();
                Obj("Camera/Anchor/PopMsgPanel");
                GameObject root = Obj("Camera/Anchor/PanelRoot");
                root.AddComponent<GameRootPanel>();
                root.AddComponent<GameButtonMessager>();
                Obj("Camera/Anchor/ChangeDesk").AddComponent<ChangeDesk>();
                Obj("Camera/Anchor/Bg").AddComponent<BgClick>();
                Obj("Camera/Anchor/PrepareLeaveTime").AddComponent<PrepareLeaveTime>();
                GameObject box = Obj("Camera/Anchor/TreasureBox");
                Link(box.AddComponent<RewardsModule>(), root);
                box.AddComponent<RewardsGameTimeHandler>();
            } },
            { "Task", delegate
            {
                UiCamera().AddComponent<CommModule>();
                foreach (string name in new string[] { "Panel", "message", "prizeMessage", "content_dayTask", "lifeAni", "content_lifeTask", "CompleteText", "CompleteRate", "main" })
                    Obj("Camera/Anchor/task/" + name);
                Obj("Camera/Anchor/task").AddComponent<Task>();
            } },
        };

        /// <summary>Prefab path (Resources.Load) -> the project's MonoBehaviours on it that the code never asks for by GetComponent.</summary>
        public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
        {
            { "Prefabs/Pai", new Type[] { typeof(PaiOperation) } },
            { "Prefabs/Setting", new Type[] { typeof(Setting) } },
            { "Prefabs/Game/ScoreSetting", new Type[] { typeof(ScoreSetting) } },
            { "Prefabs/Game/ScoreAccept", new Type[] { typeof(ScoreSetting) } },
            { "Prefabs/Game/Count", new Type[] { typeof(Count) } },
            { "Prefabs/Game/Money", new Type[] { typeof(Money) } },
            { "Prefabs/Game/PopPai", new Type[] { typeof(PopPai) } },
            { "Prefabs/Game/Speak", new Type[] { typeof(Speak) } },
            { "Prefabs/Game/Chat", new Type[] { typeof(Chat) } },
            { "Prefabs/Game/Robot", new Type[] { typeof(Robot) } },
            { "Prefabs/Game/PengAni", new Type[] { typeof(CommonAnimation) } },
            { "Prefabs/Game/GangAni", new Type[] { typeof(CommonAnimation) } },
            { "Prefabs/Game/HuAni", new Type[] { typeof(CommonAnimation) } },
            { "Prefabs/Game/ZimoAni", new Type[] { typeof(CommonAnimation) } },
            { "WelraTia/Prefabs/Mall", new Type[] { typeof(Mall) } },
        };

        /// <summary>Prefab path -> fills in the widgets under it that the code reaches by GetComponentsInChildren or GameObject.Find.</summary>
        public static readonly Dictionary<string, Action<GameObject>> PrefabContent = new Dictionary<string, Action<GameObject>>
        {
            // the base score dialog: three score and three turn-time buttons, each label's text is its value
            { "Prefabs/Game/ScoreSetting", p => Widgets<UILabel>(p, "Score/score1/Label", "Score/score2/Label", "Score/score3/Label", "Time/time1/Label", "Time/time2/Label", "Time/time3/Label") },
            { "Prefabs/Game/ScoreAccept", p => Widgets<UILabel>(p, "Number/Score", "Number/Time") },
            // the swap's four heaps of three tiles
            { "Prefabs/Game/Change3Cards", p => Widgets<UISprite>(p, "u_Top/mj1", "u_Top/mj2", "u_Top/mj3", "u_Bottom/mj1", "u_Bottom/mj2", "u_Bottom/mj3",
                "u_Left/mj1", "u_Left/mj2", "u_Left/mj3", "u_Right/mj1", "u_Right/mj2", "u_Right/mj3") },
        };

        public TextWriter Out = TextWriter.Null;

        public Player(string resourcesRoot, string prefsFile, bool android)
        {
            EngineHost.ResourcesRoot = resourcesRoot;
            EngineHost.PlayerPrefsFile = prefsFile;
            EngineHost.Platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
            EngineHost.SceneBuilder = delegate(string name)
            {
                Action build;
                if (Scenes.TryGetValue(name, out build))
                    build();
                else
                    UnityEngine.Debug.LogError("No scene named " + name);
            };
            EngineHost.PrefabBuilder = delegate(string path, GameObject prefab)
            {
                Type[] scripts;
                if (Prefabs.TryGetValue(path, out scripts))
                    foreach (Type c in scripts)
                        prefab.AddComponent(c.Name);
                Action<GameObject> content;
                if (PrefabContent.TryGetValue(path, out content))
                    content(prefab);
            };
        }

        public string Scene { get { return EngineHost.SceneName; } }
        public bool HasQuit { get { return EngineHost.QuitRequested; } }

        /// <summary>Loads the first scene, StartGame.</summary>
        public void Start()
        {
            EngineHost.LoadScene("StartGame");
        }

        public void RunFrame()
        {
            EngineHost.RunFrame(FrameTime);
        }

        /// <summary>Runs frames for the given seconds of game time, paced at about 30 a second of real time.</summary>
        public void Wait(float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 1; i <= frames && !HasQuit; i++)
            {
                RunFrame();
                int ahead = (int)(i * FrameTime * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                    Thread.Sleep(ahead);
            }
        }

        public GameObject Find(string path)
        {
            return EngineHost.Find(path);
        }

        /// <summary>The active objects (under path, if given), one line each: path and what a user sees on it.</summary>
        public List<string> Show(string path = null)
        {
            List<string> lines = new List<string>();
            GameObject under = path == null ? null : Find(path);
            if (path != null && under == null)
                return lines;
            foreach (GameObject go in EngineHost.ActiveObjects(under))
                lines.Add(EngineHost.PathOf(go) + Describe(go));
            return lines;
        }

        /// <summary>What a user sees on the object: label="…", sprite="…", input="…", checkbox=on|off.</summary>
        public static string Describe(GameObject go)
        {
            StringBuilder b = new StringBuilder();
            UILabel label = Has<UILabel>(go);
            UISprite sprite = Has<UISprite>(go);
            UIInput input = Has<UIInput>(go);
            UICheckbox box = Has<UICheckbox>(go);
            if (label != null)
                b.Append(" label=").Append(Quote(label.text));
            if (sprite != null)
                b.Append(" sprite=").Append(Quote(sprite.spriteName));
            if (input != null)
                b.Append(" input=").Append(Quote(input.text));
            if (box != null)
                b.Append(" checkbox=").Append(box.isChecked ? "on" : "off");
            return b.ToString();
        }

        static T Has<T>(GameObject go) where T : Component
        {
            foreach (Component c in EngineHost.Components(go))
                if (c is T)
                    return (T)c;
            return null;
        }

        static string Quote(string s)
        {
            return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
        }

        /// <summary>What a tap does: SendMessage(method) on the object at path, then the frame's end (Destroy, LoadLevel).
        /// arg: an object's path for a GameObject parameter, else text. Returns how many scripts had the method (-1: no object).</summary>
        public int Send(string path, string method, string arg = null)
        {
            GameObject go = Find(path);
            if (go == null)
                return -1;
            object value = arg;
            if (arg != null && Find(arg) != null)
                value = Find(arg);
            // NGUI's UICamera delivers a real tap by raycast to a collider, sending OnPress(true),
            // OnPress(false) and then OnClick. Here only the named method goes to the object at
            // the path.
            int count = EngineHost.SendMessage(go, method, value);
            EngineHost.EndOfFrame();
            return count;
        }

        /// <summary>Types text into the UIInput at path (its whole text). False when there is none.</summary>
        public bool Type(string path, string text)
        {
            GameObject go = Find(path);
            UIInput input = go == null ? null : Has<UIInput>(go);
            if (input == null)
                return false;
            // The whole text is set at once, so maxChars and the per-character validation that
            // NGUI's UIInput applies while typing never run. No submit message is sent either.
            input.text = text;
            EngineHost.EndOfFrame();
            return true;
        }

        /// <summary>Quits the way Application.Quit does (OnApplicationQuit on the scripts).</summary>
        public void Quit()
        {
            Application.Quit();
        }

        /// <summary>Runs one command line: show [path] | send path method [arg] | type path text | wait seconds | scene | quit.
        /// Paths and texts with spaces go in double quotes.</summary>
        public void Execute(string line)
        {
            List<string> a = Split(line);
            if (a.Count == 0)
                return;
            switch (a[0])
            {
                case "show":
                    foreach (string s in Show(a.Count > 1 ? a[1] : null))
                        Out.WriteLine(s);
                    break;
                case "send":
                    if (a.Count < 3)
                        goto default;
                    int n = Send(a[1], a[2], a.Count > 3 ? a[3] : null);
                    if (n <= 0)
                        Out.WriteLine(n < 0 ? "no object " + a[1] : "no method " + a[2]);
                    break;
                case "type":
                    if (a.Count < 2)
                        goto default;
                    if (!Type(a[1], a.Count > 2 ? a[2] : ""))
                        Out.WriteLine("no input " + a[1]);
                    break;
                case "wait":
                    float seconds;
                    if (a.Count < 2 || !float.TryParse(a[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                        goto default;
                    Wait(seconds);
                    break;
                case "scene":
                    Out.WriteLine(Scene);
                    break;
                case "quit":
                    Quit();
                    break;
                default:
                    Out.WriteLine("usage: show [path] | send <path> <method> [arg] | type <path> <text> | wait <seconds> | scene | quit");
                    break;
            }
            Out.Flush();
        }

        static List<string> Split(string line)
        {
            List<string> parts = new List<string>();
            StringBuilder cur = null;
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    cur = cur ?? new StringBuilder();
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (cur != null)
                        parts.Add(cur.ToString());
                    cur = null;
                }
                else
                    (cur = cur ?? new StringBuilder()).Append(c);
            }
            if (cur != null)
                parts.Add(cur.ToString());
            return parts;
        }

        // ---- scene building ----

        static GameObject UiCamera()
        {
            GameObject cam = Obj("Camera");
            cam.AddComponent<UIRoot>();
            cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            Obj("Camera/Anchor");
            return cam;
        }

        static void Widgets<T>(GameObject prefab, params string[] paths) where T : Component
        {
            foreach (string p in paths)
                prefab.transform.Find(p).gameObject.AddComponent<T>();
        }

        static GameObject Obj(string path)
        {
            return EngineHost.CreatePlaceholder(path);
        }

        // Points RewardsModule.RootPanel at the panel; the placeholder the stand-in made for the field goes.
        static void Link(RewardsModule module, GameObject panel)
        {
            UnityEngine.Object.Destroy(module.RootPanel);
            module.RootPanel = panel;
        }
    }
}
