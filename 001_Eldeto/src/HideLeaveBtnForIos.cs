/*
 * On iPhone players only, hides the leave-button area: it shifts each listed object right to fill
 * the space, then destroys HideLine and this component's own GameObject. On every other platform
 * nothing changes.
 */
using UnityEngine;

public class HideLeaveBtnForIos : MonoBehaviour
{
    public GameObject HideLine;
    public GameObject[] MoveObjects = new GameObject[4];

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        JudgeToHide();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void JudgeToHide()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The gap is the first child's x scale plus HideLine's x scale plus 40. For example,
            // scales of 100 and 2 give a shift of 142 units.
            float gap = transform.GetChild(0).transform.localScale.x;
            gap += HideLine.transform.localScale.x;

            gap += 40;
            DebugManager.Log("gap=" + gap);
            for (int i = 0; i < MoveObjects.Length; i++)
            {
                if (MoveObjects[i] == null)
                    continue;
                Vector3 v3 = MoveObjects[i].transform.localPosition;
                MoveObjects[i].transform.localPosition = new Vector3(v3.x + gap, v3.y, v3.z);
            }

            Destroy(HideLine);
            Destroy(this.gameObject);
        }
    }
}
