/*
 * A prompt dialog that can be opened as separate copies. Show instantiates the DialogCanMulti
 * prefab under the UI camera, gives the copy the callback and message, places it at a chosen depth
 * and scales it in. Each button passes true or false to the callback and then destroys the dialog.
 * Update runs a small timer that moves from State_start to State_end after EndTime seconds and
 * then resets to 0.
 */
using UnityEngine;

public class DialogCanMulti : MonoBehaviour
{
    private const int State_start = 1;
    private const int State_end = 2;


    private UILabel u_PromptLabel;
    /// <summary>
    /// Length in seconds of both the open tween and the Update timer.
    /// </summary>
    private float EndTime = 0.2f;
    private string PromptMessage;
    private int Dialog_State;
    private float duringTime;

    private bool isShow;
    private GameObject Obj;

    void Start()
    {
        if (u_PromptLabel != null)
        {
            u_PromptLabel.text = PromptMessage;
        }
    }

    public delegate void ClickDelegate(bool isOK);
    public ClickDelegate clickBtn = null;

    /// <summary>
    /// init data for reuse
    /// </summary>
    private void resetData()
    {
        Dialog_State = 0;
    }

    public void DoCancel()
    {
        if (clickBtn != null)
        {
            clickBtn(false);
        }
        CloseDialog();
    }

    public void DoSure()
    {
        if (clickBtn != null)
        {
            clickBtn(true);
        }
        CloseDialog();
    }

    private void CloseDialog()
    {
        isShow = false;
        Destroy(Obj);
        Destroy(gameObject);
    }

    /// <summary>
    /// 单个按钮的提示框
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="target"></param>
    /// <param name="deltaZ">z轴偏移量</param>
    public void Show(string msg, ClickDelegate target, float deltaZ)
    {
        // The guard uses this instance's isShow and Obj, so repeated Show calls on the same
        // component give one dialog while it is open; the copy's own fields are not touched.
        if (isShow && Obj != null)
        {
            return;
        }
        Obj = Instantiate(Resources.Load("SydazoCommon/Prefabs/DialogCanMulti", typeof(GameObject))) as GameObject;
        if (Obj == null)
        {
            return;
        }
        isShow = true;
        DialogCanMulti script = Obj.GetComponent<DialogCanMulti>();
        // The callback is stored on the copy's own script, not on this one.
        script.clickBtn = target;

        GameObject promptObj = Obj.transform.Find("Label_prompt").gameObject;
        if (promptObj != null)
        {
            promptObj.GetComponent<UILabel>().text = msg;
        }
        Obj.transform.parent = UICamera.mainCamera.transform;
        // The base depth is -290 on z and deltaZ shifts it: deltaZ 10 gives -280, so several
        // dialogs can sit at distinct depths.
        Obj.transform.localPosition = new Vector3(0, 0, -290+deltaZ);
        Obj.transform.localScale = new Vector3(1, 1, 1);

        // Grows the dialog linearly from half size to full size over EndTime (0.2 s).
        TweenScale tween = UITweener.Begin<TweenScale>(Obj, this.EndTime);
        tween.from = new Vector3(0.5f, 0.5f, 1);
        tween.to = new Vector3(1, 1, 1);
         tween.method = UITweener.Method.Linear;

    }



    void Test() {
        Debug.Log("Test");
    }

    void Update()
    {
        // With Dialog_State at 0, neither case runs and Update does nothing. After State_end,
        // resetData sets the state back to 0, while duringTime keeps its value.
        switch (Dialog_State)
        {
            case State_start:
                if (this.duringTime < this.EndTime)
                {
                    this.duringTime += Time.deltaTime;
                }
                else
                {
                    this.Dialog_State = State_end;
                }
                break;
            case State_end:
                Debug.Log("obj " + Obj);
                resetData();
               
                break;
        }
    }
}
