/*
 * Lets the player pick mix materials for an accessory. Show builds a list of bag items that match
 * the chosen item's grade and type, skipping equipped slots, by cloning a template entry into a
 * grid. Tapping an entry fills the first free material slot, and tapping a filled slot removes
 * that material. Mix becomes available once at least five slots are filled. Mixing clears the
 * material slots' items and creates one item a grade higher, then refreshes the accessory panel
 * and shows the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelAccessoryMix : UIPanelBasic
{
    [SerializeField] GameObject m_btnExit;
    [SerializeField] GameObject m_btnMixOK;
    [SerializeField] ItemSlot[] m_slotMaterial;

    [SerializeField] UIGrid m_grid;
    [SerializeField] GameObject m_obContent;
    [SerializeField] UIScrollBar m_scrollBar;

    /// <summary>
    /// Cloned list entries created by Show; OnDisable destroys and forgets them.
    /// </summary>
    List<UIPanelAccessoryMixContent> m_arrContent = new List<UIPanelAccessoryMixContent>();

// ------------------------------------------------------------------------------------------
#region MonoBehaviour 리소스 함수
	void Awake () 
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
        GameDefine.Define.Instance.AddClickEventListener(m_btnMixOK, onClickMixOK);

        for (int i = 0; i < m_slotMaterial.Length; i++)
            GameDefine.Define.Instance.AddClickEventListener(m_slotMaterial[i].gameObject, onClickSelectSlotMaterial);
	}

    void Start()
    {
    }

    void OnEnable()
    {
        GameDefine.Define.Instance.SetButtonEnable(m_btnMixOK, false);
    }

    void OnDisable()
    {
        foreach(var it in m_arrContent)
            GameObject.DestroyImmediate(it.gameObject);

        m_arrContent.Clear();
    }
#endregion
// ------------------------------------------------------------------------------------------

    public void Show(int select)
    {
        // Empties the list without destroying objects; destruction is left to OnDisable.
        m_arrContent.Clear();

        var accessoryManager = AccessoryManager.Instance;
        var instItemData = StaticData.ItemData.Instance;
        var selectItem = accessoryManager.GetItem(select);

        // A selection with itemID 0 leaves the panel unchanged.
        if (selectItem.itemID == 0)
            return;

        // The template is active while cloning so the clones start active. It is hidden afterwards
        // so it does not show in the grid itself.
        m_obContent.SetActive(true);

        // 같은 등급인지 확인
        // 같은 아이탬 종류인지 확인
        // 장착 하지 않은 템인지 확인
        for (int i = 0; i < accessoryManager.GetItems.Count; i++)
        {
            var item = accessoryManager.GetItems[i];
            if (item.grade.Int == selectItem.grade.Int)
            {
                if (instItemData.GetArrItem[item.itemID].Type ==
                    instItemData.GetArrItem[selectItem.itemID].Type)
                {
                    // Equipped slots, where index + 1 equals _pendant or _ring, cannot be
                    // materials. The selected item itself stays in the list when it is not
                    // equipped.
                    if (i + 1 == GameDefine.Define._pendant.Int || 
                        i + 1 == GameDefine.Define._ring.Int)
                    {
                        continue;
                    }

                    GameObject contentObject = GameObject.Instantiate(m_obContent);
                    // Names each clone by its slot index padded to four digits, so slot 7 becomes
                    // 0007.
                    contentObject.name = i.ToString("D4");
                    contentObject.transform.parent = m_grid.transform;
                    contentObject.transform.localScale = Vector3.one;
                    contentObject.transform.localPosition = Vector3.zero;
                    UIPanelAccessoryMixContent ui = contentObject.GetComponent<UIPanelAccessoryMixContent>();
                    ui.initialize(item, i);
                    m_arrContent.Add(ui);   
                }
            }
        }

        m_obContent.SetActive(false);

        m_grid.repositionNow = true;
        m_scrollBar.value = 0f;

        for (int i = 0; i < m_slotMaterial.Length; i++)
        {
            // All material slots start empty, marked by Identity -1 and a hidden object.
            m_slotMaterial[i].Identity = -1;
            m_slotMaterial[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 합성 재료로 선택된 아이탬
    /// </summary>
    /// <param name="index"></param>
    public bool SelectedMixMaterialItem(int index)
    {
        // Returns false when every material slot is already filled, and the caller then leaves the
        // entry unfocused.
        bool ret = false;
        // 빈 슬롯 찾기
        for (int i = 0; i < m_slotMaterial.Length; i++)
        {
            if (!m_slotMaterial[i].gameObject.activeSelf)
            {
                m_slotMaterial[i].Identity = index;
                m_slotMaterial[i].initialize(AccessoryManager.Instance.GetItem(index));
                m_slotMaterial[i].gameObject.SetActive(true);
                ret = true;
                break;
            }
        }

        int count = 0;
        for (int i = 0; i < m_slotMaterial.Length; i++)
        {
            if (m_slotMaterial[i].gameObject.activeSelf)
                count++;
        }

        // OK is enabled at five or more filled slots.
        GameDefine.Define.Instance.SetButtonEnable(m_btnMixOK, count >= 5);
        return ret;
    }
// ------------------------------------------------------------------------------------------
#region 클릭
    void onClickExit(GameObject go)
    {
        OnOut();
    }

    /// <summary>
    /// Removing a material finds the list entry with the same slot index, unfocuses it, empties the
    /// slot and disables mix again.
    /// </summary>
    void onClickSelectSlotMaterial(GameObject go)
    {
        for (int i = 0; i < m_slotMaterial.Length; i++)
        {
            if (go == m_slotMaterial[i].gameObject &&
                m_slotMaterial[i].gameObject.activeSelf &&
                m_slotMaterial[i].Identity > -1)
            {
                foreach (var it in m_arrContent)
                {
                    if (it.IndexPath == m_slotMaterial[i].Identity)
                    {
                        it.UnSelected();
                        m_slotMaterial[i].Identity = -1;
                        m_slotMaterial[i].empty();
                        m_slotMaterial[i].gameObject.SetActive(false);
                        GameDefine.Define.Instance.SetButtonEnable(m_btnMixOK, false);
                        break; 
                    }
                }
                    
                break;
            }
        }
    }

    void onClickMixOK(GameObject go)
    {
        AccessoryManager.iAccessory item = AccessoryManager.Instance.GetItem(m_slotMaterial[0].Identity);

        if (item.itemID > 0)
        {
            // The result grade is the first material's grade + 1. With grade 6 materials the mix
            // stops before any slot is cleared.
            int gradeUP = item.grade.Int + 1;
            // Type 2 makes the new item a neck item, just as the accessory panel treats type 2 as
            // a pendant.
            bool isNeck = StaticData.ItemData.Instance.GetArrItem[item.itemID].Type == 2 ? true : false;

            if (gradeUP > 6)
            {
                return;
            }

            for (int i = 0; i < m_slotMaterial.Length; i++)
            {
                // Clears each material slot's item before the new item is created.
                AccessoryManager.Instance.ResetItem(m_slotMaterial[i].Identity);
            }

            AccessoryManager.iAccessory ret = new AccessoryManager.iAccessory();
            AccessoryManager.Instance.CreateItem(gradeUP, isNeck, ref ret);

            UIPanelAccessory pnl = GameRuns.Instance.GetPanel(GameRuns.ePanelType.Accessory) as UIPanelAccessory;
            pnl.RestoreScrollView();
            pnl.UpdateItemInfo(ret);

            UIPanelAccessoryMixResult mres = GameRuns.Instance.GetPanel(GameRuns.ePanelType.AccessoryMixResult) as UIPanelAccessoryMixResult;
            mres.Show(ret);

            OnOut();
        }
    }
    #endregion
}
