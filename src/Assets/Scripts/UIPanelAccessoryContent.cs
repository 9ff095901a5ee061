/*
 * A recycled cell in the accessory bag list that shows either one bag slot or the bag-extend
 * button. Which one depends on whether m_obType[0] (item) or m_obType[1] (add) is active.
 * UIPanelAccessory's cell builder calls initialize or initializeAddType, and RestoreUpdate redraws
 * item cells from current data. Clicking an item cell moves the focus frame to it, makes it the
 * panel's selection and clears its new-item mark. Clicking the add cell offers to extend the bag.
 */
using UnityEngine;

public class UIPanelAccessoryContent : UIScrollViewRecycleCell 
{
    [SerializeField] GameObject[] m_obType;
    [SerializeField] UILabel m_strGrade;
    [SerializeField] GameObject m_obCheck;
    [SerializeField] GameObject m_obFocus;
    [SerializeField] GameObject m_obEnable;
    [SerializeField] GameObject m_obNew;
    AccessoryManager.iAccessory m_item;
    int m_indexPath;

    bool m_isNew;

// ------------------------------------------------------------------------------------------
#region MonoBehaviour 리소스 함수
    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(gameObject, onClickSelect);
    }

	void Start () 
    {
	
	}
#endregion
// ------------------------------------------------------------------------------------------

    public override void RestoreUpdate()
    {
        // Add-button cells are left as they are; only item cells re-read their slot.
        if (m_obType[0].activeSelf)
            initialize(m_indexPath);   
    }

    /// <summary>
    /// 하나 더보기 버튼용
    /// </summary>
    public void initializeAddType()
    {
        m_obType[0].SetActive(false);
        m_obType[1].SetActive(true);
    }

    /// <summary>
    /// 아이탬 컨텐츠
    /// </summary>
    public void initialize(int indexPath)
    {
        m_indexPath = indexPath;

        m_obType[0].SetActive(true);
        m_obType[1].SetActive(false);
        m_item = AccessoryManager.Instance.GetItems[indexPath];

        if (StaticData.ItemData.Instance.GetArrItem.ContainsKey(m_item.itemID))
        {
            m_strGrade.text = m_item.grade.Int.ToString();
            m_profile.mainTexture = StaticData.ItemData.Instance.GetArrItem[m_item.itemID].GetIcon();
            m_obEnable.SetActive(true);
        }
        else
        {
            m_profile.mainTexture = null;
            m_obEnable.SetActive(false);
        }

        // Equipped values are stored as slot index + 1, so cell 0 gets the check mark when
        // _pendant or _ring is 1.
        int ind = m_indexPath + 1;
        m_obCheck.SetActive(ind == GameDefine.Define._pendant.Int ||
            ind == GameDefine.Define._ring.Int);

        UIPanelAccessory ac = GameRuns.Instance.GetPanel(GameRuns.ePanelType.Accessory) as UIPanelAccessory;
        m_obFocus.SetActive(m_indexPath == ac.Selected);

        // A PlayerPrefs key of NewItem plus the slot index marks an unseen item; onClickSelect
        // deletes that key.
        m_isNew = PlayerPrefs.HasKey("NewItem" + indexPath);
        m_obNew.SetActive(m_isNew);
    }

    public void onClickSelect(GameObject go)
    {
        if (m_obType[1].activeSelf)
        {
            onClickAddSlot();
        }
        else
        {
            // Turns the focus frame off on every cell in the scene except this one.
            UIPanelAccessoryContent[] items = GameObject.FindObjectsOfType<UIPanelAccessoryContent>();
            foreach (UIPanelAccessoryContent item in items)
            {
                item.m_obFocus.SetActive(this == item);
            }

            UIPanelAccessory ac = GameRuns.Instance.GetPanel(GameRuns.ePanelType.Accessory) as UIPanelAccessory;
            ac.Selected = m_indexPath;
            ac.UpdateItemInfo(m_item);

            if (m_isNew)
            {
                PlayerPrefs.DeleteKey("NewItem" + m_indexPath);
                m_obNew.SetActive(false);
                m_isNew = false;
            }
        }
    }

    void onClickAddSlot()
    {
        // With too few stones, a message shows the extend cost. Otherwise the confirmation panel
        // takes over.
        if (GameDefine.Define._stoneCount.Int < AccessoryManager.Instance.GetBagExtendCost())
        {
            int cost = AccessoryManager.Instance.GetBagExtendCost();
            GameRuns.Instance.ShowOneButtonMessagebox(Localization.Get("ExtendBagTitle"),
                                                       Localization.Get("ExtendBag", cost));
            return;
        }

        UIPanelInvenAddAsk invenAddPanel = GameRuns.Instance.GetPanel(GameRuns.ePanelType.InvenAddAsk) as UIPanelInvenAddAsk;
        invenAddPanel.Show();
    }
}
