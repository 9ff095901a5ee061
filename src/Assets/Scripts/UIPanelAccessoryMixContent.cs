/*
 * One entry in the mix panel's candidate list, which remembers its bag slot in IndexPath and shows
 * the item's icon and grade. Clicking an unfocused entry offers it to
 * UIPanelAccessoryMix.SelectedMixMaterialItem. The focus frame lights only if a material slot took
 * the entry, and the panel clears it through UnSelected when that material is removed.
 */
using UnityEngine;

public class UIPanelAccessoryMixContent : MonoBehaviour 
{
    [SerializeField] GameObject m_obFocus;
    [SerializeField] UITexture m_tex;
    [SerializeField] UILabel m_strGrade;

    AccessoryManager.iAccessory m_data;
    int m_indexPath;

    public int IndexPath
    {
        get { return m_indexPath; }
        set { m_indexPath = value; }
    }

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

    public void initialize(AccessoryManager.iAccessory item, int index)
    {
        // An item ID missing from the static table leaves the entry untouched, IndexPath included.
        if (StaticData.ItemData.Instance.GetArrItem.ContainsKey(item.itemID))
        {
            IndexPath = index;
            StaticData.iItem itemData = StaticData.ItemData.Instance.GetArrItem[item.itemID];
            m_obFocus.SetActive(false);
            m_tex.mainTexture = itemData.GetIcon();
            m_strGrade.text = item.grade.Int.ToString();
        }
    }

    public void UnSelected()
    {
        m_obFocus.SetActive(false);
    }

    void onClickSelect(GameObject go)
    {
        if (!m_obFocus.activeSelf)
        {
            UIPanelAccessoryMix mpnl = GameRuns.Instance.GetPanel(GameRuns.ePanelType.AccessoryMix) as
                UIPanelAccessoryMix;

            if (mpnl.SelectedMixMaterialItem(IndexPath))
            {
                m_obFocus.SetActive(true);
            } 
        }
    }
}
