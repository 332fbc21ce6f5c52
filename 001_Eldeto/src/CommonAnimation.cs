/*
 * Plays a one-shot peng, gang, hu or zimo effect at a given position and then removes it.
 * startAnimation loads the prefab chosen by getPrefabName, parents it under PanelRoot and places
 * it. Each frame Update checks the sprite animation on the instance. Once that animation stops, it
 * is removed and the object is destroyed about 0.1 seconds later.
 */
using UnityEngine;

public class CommonAnimation : MonoBehaviour {

    public enum AniType : byte
    {
        Peng, Gang, Hu,Zimo
    }


    float elapsedTime = 0;
    bool startTimer = false;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
        UISpriteAnimation sprita = GetComponent<UISpriteAnimation>();

        // The component is destroyed once playback ends, so this check passes only once and the
        // delay timer starts one time.
        if (sprita != null && !sprita.isPlaying)
        {

            Destroy(sprita);

            UISprite sp = GetComponent<UISprite>();
            DebugManager.Log("@@@@dev@@@@     DiceAnimation " + sp);
            startTimer = true;
        }

        if (startTimer)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 0.1)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// point must hold at least two values, the x and y position under PanelRoot; z is fixed at
    /// -10, and the prefab's own scale is copied after parenting.
    /// </summary>
    public static void startAnimation(AniType aniType, int[] point)
    {
        GameObject panelRoot = GameObject.Find("PanelRoot");
        string prefabName = "Prefabs/Game/"+getPrefabName(aniType);
        GameObject prefab = (GameObject)Resources.Load(prefabName);
        GameObject instan = (GameObject)Instantiate(prefab);
        instan.transform.parent = panelRoot.transform;
        instan.transform.localScale = prefab.transform.localScale;

        instan.transform.localPosition = new Vector3(point[0], point[1], -10);
    }

    static string getPrefabName(AniType aniType)
    {
        switch (aniType)
        { 
            case AniType.Peng:
                return "PengAni";
            case AniType.Gang:
                return "GangAni";
            case AniType.Hu:
                return "HuAni";
            case AniType.Zimo:
                return "ZimoAni";
            default:
                return string.Empty;
        }
    }
}
