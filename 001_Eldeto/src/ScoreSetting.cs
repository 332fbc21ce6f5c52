/*
 * Runs the base-score and timeout negotiation dialogs for a mahjong game. Static handlers react to
 * server messages: a setting request stores the allowed options and opens the setting prefab, a
 * wait message shows a leave dialog, and a chosen-setting message stores the values and opens the
 * accept prefab for the other seats. Instance methods on the spawned prefab handle its buttons and
 * send the replies. All of this state is static, so handlers and dialogs share one score, one time
 * and one isShow flag.
 */
using System;
using UnityEngine;
using Eldeto;
using Eldeto.Game;
using Object=UnityEngine.Object;
using Eldeto.Game.MaJiang.Base;

public class ScoreSetting : MonoBehaviour
{
    /// <summary>
    /// Set from the first allowed option, from a clicked label, or from an incoming setting; read
    /// by ConfirmScore and ShowAccept.
    /// </summary>
    public static int score;
    public static int time = 10;
    private static uint[] CanSetScores ;
    private static byte[] CanSetTimeout;
    /// <summary>
    /// Stops a second dialog from opening while one is up; cleared by every button handler and by
    /// OnDestroy.
    /// </summary>
    private static bool isShow;
    private static GameObject _DialogWait;

    void ScoreChange(GameObject obj)
    {
        // Reads the number from the clicked button's label, which ShowSetting filled from
        // CanSetScores.
        score = int.Parse(obj.GetComponentInChildren<UILabel>().text);
    }

    void OnDestroy()
    {
        // Clears the flag however the dialog is destroyed, so the next Show call is not blocked.
        isShow=false;
    }
    void TimeChange(GameObject obj)
    {
        time = int.Parse(obj.GetComponentInChildren<UILabel>().text);
    }
    void CancelScore()
    {
        Object.Destroy(gameObject);
        isShow = false;
        MaJiangGameModule.Instance.ExitGame();
        GameMain.LoadAppScenes("hall");
    }

    void ConfirmScore()
    {
        Object.Destroy(gameObject);
        isShow=false;
        TopBar.Score=score;
        MsgUserScoreSetting msg = new MsgUserScoreSetting();
        // time comes from the byte array CanSetTimeout or from a byte TimeOut, so the cast back
        // keeps its value.
        msg.BaseScore=(uint)score;
        msg.TimeOut=(byte)time;
        // Tags the sender's seat so receivers can skip showing the accept dialog to the setter.
        msg.UserIdx=GamingData.CurrentIdx;
        MaJiangGameModule.Instance.SendMsg(msg);
        DebugManager.Log("----------------------send----- score="+score+"|time="+time);
    }

    void Accept()
    {
        Object.Destroy(gameObject);
        isShow = false;
        MsgUserAgreeScoreSet msgAccept = new MsgUserAgreeScoreSet();
        MaJiangGameModule.Instance.SendMsg(msgAccept);
        // Agreeing moves straight on to preparing for the round.
        PrepareUtil.autoStart();
        PrepareUtil.Prepare();
        
    }

    void UnAccept()
    {
        Object.Destroy(gameObject);
        isShow = false;
        MsgUserRefuseScoreSet msgRefuse = new MsgUserRefuseScoreSet();
        MaJiangGameModule.Instance.SendMsg(msgRefuse);
        
        MaJiangGameModule.Instance.ExitGame();
        GameMain.LoadAppScenes("hall");
    }
    public  static void ShowSetting()
    {
        if(isShow)
            return;
        
        // Shows nothing once the current seat's shouzhong MjList holds any entry.
        if(GamingData.CardPlayers[(int)GamingData.CurrentIdx].pai.shouzhong.MjList.Count>0)
            return;
        GameObject Difen = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game/ScoreSetting",typeof(GameObject))) as GameObject;
        Difen.transform.parent=UICamera.mainCamera.transform;
        var scores=Difen.transform.FindChild("Score").GetComponentsInChildren<UILabel>();
        var times =Difen.transform.FindChild("Time").GetComponentsInChildren<UILabel>();
        // Needs at least three entries in both arrays and three labels under each prefab child.
        for (int i = 0; i < 3; i++)
        {
            scores[i].text = CanSetScores[i].ToString();
            times[i].text = CanSetTimeout[i].ToString();
        }
        Difen.transform.localScale =new Vector3(1,1,1);
     
        Difen.transform.localPosition =new Vector3(0,0,-30);  
        isShow = true;
        
    }

    public  static void ShowAccept()
    {
        if(isShow)
        {
            DebugManager.Log("----ShowAccept---isShow=true--");
            return;
        }
        if(GamingData.CardPlayers[(int)GamingData.CurrentIdx].pai.shouzhong.MjList.Count>0)
            return;
        GameObject Difen = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game/ScoreAccept",typeof(GameObject))) as GameObject;
        Difen.name = "ScoreAccept";
        Difen.transform.parent=UICamera.mainCamera.transform;
        Difen.transform.localScale =new Vector3(1,1,1);
        Difen.transform.localPosition =new Vector3(0,0,-30);
        // GameObject.Find searches the whole scene, so it reads the first matching "Number"
        // object.
        GameObject.Find("Number/Score").GetComponent<UILabel>().text=score.ToString();
        GameObject.Find("Number/Time").GetComponent<UILabel>().text = time.ToString();
        isShow = true;
    }

    public static void HandleMsgRequstBaseScoreSetting(MsgBase msg)
    {
        MsgRequstBaseScoreSetting msgInfo = msg as MsgRequstBaseScoreSetting;
        DebugManager.Log("------------Receive---MsgRequstBaseScoreSetting");
        CanSetScores = msgInfo.CanSetScores;
        CanSetTimeout = msgInfo.CanSetTimeout;
        // Defaults to the first option, so confirming without a click still sends a listed value.
        score = (int)CanSetScores[0];
        time = (int)CanSetTimeout[0];
        UnityEngine.Object.Destroy(_DialogWait);
        
        ShowSetting();
    }
    public  static void HandleMsgWaitBaseScoreSetting(MsgBase msg)
    {
        DebugManager.Log("------------Receive---MSG_GAME_WAIT_SCORE_SET");
        // The callback ignores isOk: closing the wait dialog always leaves the game for the hall.
        _DialogWait = Dialog.ShowLeave(GameMain.Get("wait_setting_base_score"),
                                       delegate(bool isOk)
                                       {
                                           UnityEngine.Object.Destroy(_DialogWait);
                                           MaJiangGameModule.Instance.ExitGame();
                                           GameMain.LoadAppScenes("hall");

                                       });
    }
    public static  void HandleMsgUserScoreSetting(MsgBase msg)
    {

        MsgUserScoreSetting msgInfo = msg as MsgUserScoreSetting;
        DebugManager.Log("------------Receive---MsgUserScoreSetting");
        score = (int) msgInfo.BaseScore;
        TopBar.Score=score;
      
        time = msgInfo.TimeOut;
        Object.Destroy(_DialogWait);
        UnityEngine.Debug.Log("setUserIdx="+msgInfo.UserIdx+"|currentIdx="+GamingData.CurrentIdx);
       
        DebugManager.Log("----------------------receive----- score="+score+"|time="+time+"--UserIdx="+msgInfo.UserIdx+"--CurrentIdx="+GamingData.CurrentIdx );
        // The seat that made the setting already agreed, so only the other seats are asked to
        // accept.
        if (msgInfo.UserIdx != GamingData.CurrentIdx)
        {
            ShowAccept();
        }
    }

    public   static void HandleMsgBaseScore(MsgBase msg)
    {
        MsgBaseScore msgInfo = msg as MsgBaseScore;
        // Only refreshes the displayed score; score and time here stay unchanged.
        TopBar.Score=(int)msgInfo.Score;
    }
 }
