/*
 * Shows the result of a summon. Show hides the name, clears the portrait and resets the spine
 * animation only when quality is on. It then schedules InvokeFunc after 0.6 s, or 0.1 s without
 * the animation. InvokeFunc fills in the colleague's name and a portrait sized and placed from
 * fixed per-index tables. OK closes the panel only after the portrait is set.
 */
using UnityEngine;

public class UIPanelSummonResult : UIPanelBasic {
    [SerializeField] private UILabel m_strName;
    [SerializeField] private UITexture m_texPort;
    [SerializeField] private GameObject m_btnOK;
    [SerializeField] private UIViewport m_viewport;
    [SerializeField] private SkeletonAnimation m_anim;

    /// <summary>
    /// One-based colleague id. InvokeFunc subtracts 1 to get array indexes.
    /// </summary>
    private int m_armyID = 0;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnOK,    this.onClickOK);
    }

	void Start () {
	}
    
    public void Show(int armyID) {
        float invokeTime = 0.6f;
        m_viewport.sourceCamera = GameRuns.Instance.m_camera[0];
        m_anim.gameObject.SetActive(GameDefine.Define._enablequality);
        if(m_anim.gameObject.activeSelf) {
            m_anim.Reset();
        }
        else {
            invokeTime = 0.1f;
        }

        m_armyID = armyID;
        m_strName.gameObject.SetActive(false);
        // Clearing the texture here is what stops onClickOK from closing the panel before
        // InvokeFunc has run.
        m_texPort.mainTexture = null;

        Invoke("InvokeFunc", invokeTime);
    }

    void InvokeFunc()
    {
        // For example, armyID 3 gives index 2, the resource name play_army_img02 (D2 pads to two
        // digits) and the third entry of each table. The tables hold 14 entries, so ids 1 to 14
        // are the valid range.
        int index = m_armyID-1;
        StaticData.iColleague colleague = StaticData.ColleagueData.Instance.GetArrColleague[index];

        Texture2D portTex = Resources.Load("Texture/Army/play_army_img" + index.ToString("D2")) as Texture2D;

        int[] TexSizeWidth = {142,  85,  109,  149,  150,  129,  104,  97 ,  158,  118,  168,  120,  126,  130};
        int[] TexSizeHeight = {141,  149,  163,  151,  162,  146,  146,  158,  160,  157,  171,  149,  172,  149};
        int[] TexSizePosX = {27 , 15 , 22 , 22 , 22 , 31 ,-10 ,  0 ,  38 ,  22 ,  38 ,  8 , 8  ,  22};

        m_strName.gameObject.SetActive(true);
        m_strName.text = Localization.Get(colleague.NameCode);
        m_texPort.mainTexture = portTex;
        m_texPort.width  = TexSizeWidth[index];
        m_texPort.height = TexSizeHeight[index];
        Vector3 v = m_texPort.transform.localPosition;
        v.x = TexSizePosX[index];
        // Y is fixed at 37 for every portrait, and only X comes from the table.
        v.y = 37;
        m_texPort.transform.localPosition = v;
    }

	#region callback

    private void onClickOK(GameObject go) {
        if(m_texPort.mainTexture == null) {
            return;
        }

        OnOut();
    }

    #endregion
}
