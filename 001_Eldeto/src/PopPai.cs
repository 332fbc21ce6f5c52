/*
 * Pops up the tile a seat has just discarded, plays its voice and effect sounds, then stores the
 * tile in that player's discard list and redraws the desk. Show places the prefab under the UI
 * camera according to the seat's orientation. It keeps at most one popup by destroying the
 * previous one, and each popup destroys itself after 3 s in Update.
 */
using UnityEngine;
using Eldeto.Game.MaJiang.Base;

//表现弹出牌
public class PopPai : MonoBehaviour
{
    private static GameObject OldObj = null;
    private float time = 0;
    void Update()
    {
        time += Time.deltaTime;
        if (time >= 3)
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    public static void Show(SitDirection direction, MaJiangPai pai)
    {
        Vector3 From = new Vector3(0, 0, 0);
        Vector3 BgRotation = new Vector3(0, 0, 0);
        Vector3 MJOffset = new Vector3(0, 0, 0);

        Orientation theDir = GamingData.translateTheDir(direction);

        switch (theDir)
        {
            case Orientation.Self:
                From = new Vector3(-320, -90, -30);

                BgRotation =  new Vector3(0, 0, 0);
                MJOffset = new Vector3(0, 10, -0.001f);
                break;
            case Orientation.Right:
                From = new Vector3(320, 70, -30);

                BgRotation = new Vector3(0, 180, 0);
                MJOffset = new Vector3(0, 10, -0.001f);
                break;
            case Orientation.Against:
                From = new Vector3(-215, 110, -30);

                // For the opposite seat the background turns 180° about y and z, and the tile is
                // shifted down instead of up.
                BgRotation = new Vector3(0, 180, 180);
                MJOffset = new Vector3(0, -10, -0.001f);
                break;
            case Orientation.Left: 
                From = new Vector3(-320, 70, -30);

                BgRotation = new Vector3(0, 0, 0);
                MJOffset = new Vector3(0, 10, -0.001f);
                break;
        }

        // OldObj is static, so a popup from any seat replaces the previous one.
        if (OldObj != null)
        {
            GameObject.Destroy(OldObj);
        }

        GameObject obj = MonoBehaviour.Instantiate(Resources.Load("Prefabs/Game/PopPai", typeof(GameObject))) as GameObject;
        obj.transform.parent = UICamera.mainCamera.transform;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.localPosition = From;
        obj.transform.FindChild("Bg").Rotate(BgRotation);

        //改变牌的位置
        Transform MJTransform = obj.transform.FindChild("MJ");
        MJTransform.localPosition = MJOffset;

        MJTransform.GetComponent<UISprite>().spriteName = pai.getSpriteName();

   
        OldObj = obj;

        // The voice path is built from these parts in order. First '0-'. Then '0-' when the
        // orientation's value is 0, else '1-'. Then '1-' when the player's Sex is true, else '0-'.
        // Last, the tile value plus an offset: 9 for Tiao, 19 for Tong, −1 otherwise. A Tong 5
        // therefore ends in 24.
        string path = "0-";
        path += (byte)theDir == 0 ? "0-" : "1-";
        // Player data is indexed by the seat direction, while the layout uses the translated
        // orientation.
        path += GamingData.CardPlayers[(byte)direction].Sex ? "1-" : "0-";

        int type = -1;
        switch (pai.MjType)
        {
            case MaJiangPaiTypes.Tiao:
                type += 10;
                break;
            case MaJiangPaiTypes.Tong:
                type += 20;
                break;
        }
        path += (byte)pai.MjValue + type;

        SoundManager.Play(path, SoundType.SPEAK);
        SoundManager.Play("11-0-0-5", SoundType.EFFECT);


        // The discard is stored before the desk is redrawn from that list.
        GamingData.CardPlayers[(byte)direction].pai.dachu.MjList.Add(pai);//做数据
        ShowOnesPai.Instance.showMajiangPai(direction, DrawMJPai_Type.drawDesk);

    }


}
