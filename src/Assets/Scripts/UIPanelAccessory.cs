/*
 * Drives the accessory bag screen: a recycled scroll list of bag slots, an info box for the
 * selected slot, pendant and ring slots, and buttons to sell, equip, unequip, sort, mix and draw.
 * Selected holds a 0-based bag slot index, with -1 meaning none. GameDefine.Define._pendant and
 * _ring hold the equipped slot as index + 1, with 0 meaning empty, so every equipped check
 * compares Selected + 1. Show picks an initial selection and schedules InitializeScrollView, whose
 * cell callback fills each cell and applies that selection once. The sell, equip, unequip and draw
 * actions save through save_information and raise UIPanelMain._isNeedLabelUpdate.
 */
using UnityEngine;

public class UIPanelAccessory : UIPanelBasic
{
    [SerializeField] GameObject m_btnExit;
    [SerializeField] GameObject m_btnSell;
    [SerializeField] GameObject m_btnMix;
    [SerializeField] GameObject m_btnUnEquip;
    [SerializeField] GameObject m_btnEquip;
    [SerializeField] GameObject m_btnSlotPendant;
    [SerializeField] GameObject m_btnSlotRing;
    /// <summary>
    /// Draw buttons. Indexes 0 and 1 spend seals and 2 and 3 spend stones. Indexes 1 and 3 are the
    /// dearer draws with better grade odds. Awake wires the first four entries.
    /// </summary>
    [SerializeField] GameObject[] m_btnGacha;
    [SerializeField] GameObject m_btnBagSort;
    [SerializeField] GameObject m_obItemInfo;
    /// <summary>
    /// Grade pips. UpdateItemInfo shows as many of them as the item's grade.
    /// </summary>
    [SerializeField] GameObject[] m_obGrade;
    [SerializeField] UILabel m_strItemName;
    /// <summary>
    /// One label per buff line. Line i is shown only when i is below the item grade and buff[i] is
    /// positive.
    /// </summary>
    [SerializeField] UILabel[] m_strItemInfo;
    [SerializeField] UILabel m_strSellCost;
    [SerializeField] UILabel m_strStoneNum;
    [SerializeField] UILabel m_strSealNum;
    [SerializeField] ItemSlot m_slotPendant;
    [SerializeField] ItemSlot m_slotRing;
    [SerializeField] UIScrollViewRecycle m_scrollView;

    /// <summary>
    /// Draw prices, read through .Int. Buttons 0 and 1 cost 50 or 200 seals, and buttons 2 and 3
    /// cost 25 or 100 stones.
    /// </summary>
    AntiHackInt m_GachaSealCost1 = new AntiHackInt(50u);
    AntiHackInt m_GachaSealCost2 = new AntiHackInt(200u);
    AntiHackInt m_GachaStoneCost1 = new AntiHackInt(25u);
    AntiHackInt m_GachaStoneCost2 = new AntiHackInt(100u);

    /// <summary>
    /// Sell price per grade, indexed by grade - 1, so grades run 1 to 6. For example, a grade 3
    /// item sells for 200 coins.
    /// </summary>
    int[] m_sellCost = new int[] 
    {
        50,
        100,
        200,
        400,
        800,
        1600,
    };

    /// <summary>
    /// Setting the selection also toggles the equip pair. Unequip shows only when the slot is the
    /// equipped ring or pendant, and equip shows in every other case, including -1.
    /// </summary>
    public int Selected
    {
        get
        {
            return m_selected;
        }
        set
        {
            m_selected = value;
            // Equipped values are 1-based, so Selected 3 with _ring 4 counts as equipped. A stored
            // 0 never matches here because the first test keeps Selected + 1 at 1 or more.
            m_btnUnEquip.SetActive(m_selected > -1 && true == (m_selected + 1 == GameDefine.Define._ring.Int ||
                m_selected + 1 == GameDefine.Define._pendant.Int));
            m_btnEquip.SetActive(!m_btnUnEquip.activeSelf);
        }
    }

    int m_selected;
    /// <summary>
    /// Stays true from OnEnable until the scroll list first builds the selected cell, so the
    /// initial selection is applied once per opening.
    /// </summary>
    bool m_first;

// ------------------------------------------------------------------------------------------
#region MonoBehaviour 리소스 함수
    void Awake()
    {
        // Each button is routed to its handler by GameObject. The draw buttons below share one
        // handler, which tells them apart by identity.
        GameDefine.Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
        GameDefine.Define.Instance.AddClickEventListener(m_btnSell, onClickSell);
        GameDefine.Define.Instance.AddClickEventListener(m_btnMix, onClickMix);
        GameDefine.Define.Instance.AddClickEventListener(m_btnUnEquip, onClickUnEquip);
        GameDefine.Define.Instance.AddClickEventListener(m_btnEquip, onClickEquip);
        GameDefine.Define.Instance.AddClickEventListener(m_btnSlotPendant, onClickSlotPendant);
        GameDefine.Define.Instance.AddClickEventListener(m_btnSlotRing, onClickSlotRing);
        GameDefine.Define.Instance.AddClickEventListener(m_btnBagSort, onClickBagSort);


        for (int i = 0; i < 4; i++)
            GameDefine.Define.Instance.AddClickEventListener(m_btnGacha[i], onClickGacha);

        // Create
        m_scrollView.getProfileImage = GetProfileImage;
        // The scroll view calls back into this panel to build cells. Only the cell builder has a
        // body; the other hooks are empty or return an empty string.
        m_scrollView.cellForRowAtIndexPath = CellForRowAtIndexPathDelegate;
        m_scrollView.removeCellContents = RemoveCellContentsDelegate;
        m_scrollView.requestNextInformation = RequestNextInformationDelegate;
        m_scrollView.requestPrevInformation = RequestPrevInformationDelegate;
        m_scrollView.onDragFinished = onDragFinishedDelegate;
        m_scrollView.onCompleteAsyncInitialize = onCompleteAsyncInitializeDelegate;
    }

	void Start () 
    {
	
	}

    /// <summary>
    /// Each opening clears the selection and re-arms the first-build selection. It also pauses the
    /// game and enables the main panel's 3D effect, which OnDisable reverses.
    /// </summary>
    void OnEnable()
    {
        Selected = -1;
        m_first = true;

        GameRuns.Instance.SetGamePause(true);
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(true);
    }

    void OnDisable()
    {
        GameRuns.Instance.SetGamePause(false);
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(false);
    }

    void Update()
    {
        
    }
#endregion
// ------------------------------------------------------------------------------------------




    public void InitializeScrollView()
    {
        // _invenCount + 1 = Add 버튼
        int bagCount = GameDefine.Define._invenCount.Int;

        // Adds one extra cell for the bag-extend button while the bag has fewer than 50 slots; at
        // 50 or more the list holds item slots only. For example, 30 slots give 31 cells, the last
        // being the add button.
        if (bagCount < 50)
            bagCount += 1;

        m_scrollView.initialize(bagCount, true);
        m_scrollView.isRemoveAllWhenDisable = false;

        // Refreshes the currency counts and the sell price once the list exists.
        SetLabelUpdate();    
    }

    public void Show()
    {
        // 선택 항목
        for (int i = 0; i < AccessoryManager.Instance.GetItems.Count; i ++)
        {
            // Selects the first slot holding an item (itemID above 0). If no slot does, Selected
            // keeps its previous value, which is -1 after OnEnable.
            if (AccessoryManager.Instance.GetItems[i].itemID > 0)
            {
                Selected = i;
                break;
            }
        }

        // 선택 탬 정보창
        m_obItemInfo.SetActive(AccessoryManager.Instance.GetItemCount() > 0);


        // 장신구 슬롯 초기화
        m_slotPendant.gameObject.SetActive(GameDefine.Define._pendant.Int > 0);

        // The slot object is shown only when something is equipped. The stored value is converted
        // back to a 0-based bag index for GetItem.
        if (m_slotPendant.gameObject.activeSelf)
            m_slotPendant.initialize(AccessoryManager.Instance.GetItem(GameDefine.Define._pendant.Int - 1));

        // 반지 슬롯 초기화
        m_slotRing.gameObject.SetActive(GameDefine.Define._ring.Int > 0);

        if (m_slotRing.gameObject.activeSelf)
            m_slotRing.initialize(AccessoryManager.Instance.GetItem(GameDefine.Define._ring.Int - 1));

        // Invoke finds InitializeScrollView by name and runs it 0.1 seconds later. Renaming that
        // method would stop the list from being built.
        Invoke("InitializeScrollView", 0.1f);
    }

    public void RestoreScrollView()
    {
        // Redraws the existing cells from current data after items are added, removed or sorted.
        m_scrollView.RestoreItems();
    }

    int GetItemSellCost(AccessoryManager.iAccessory item)
    {
        // Empty slots (itemID 0 or less) sell for 0. Any other item uses its grade to pick from
        // m_sellCost, so grade 1 gives 50.
        return item.itemID > 0 ? m_sellCost[item.grade.Int - 1] : 0;
    }

    void SetLabelUpdate()
    {
        m_strStoneNum.text = GameDefine.Define._stoneCount.Int.ToString();
        m_strSealNum.text = GameDefine.Define._sealCount.Int.ToString();

        // The sell price is rewritten only while a slot is selected. After deselection the label
        // keeps its last value.
        if (Selected > -1)
        {
            AccessoryManager.iAccessory item = AccessoryManager.Instance.GetItem(Selected);
            m_strSellCost.text = GetItemSellCost(item).ToString("#,##0");
        }
    }

    bool isCurEquipAccessory()
    {
        if (Selected + 1 == GameDefine.Define._ring.Int)
            return true;

        if (Selected + 1 == GameDefine.Define._pendant.Int)
            return true;

        return false;
    }

    public void UpdateItemInfo(AccessoryManager.iAccessory item)
    {
        // Only IDs found in the static item table are shown; any other ID hides the whole info
        // box.
        if (StaticData.ItemData.Instance.GetArrItem.ContainsKey(item.itemID))
        {
            m_obItemInfo.SetActive(true);

            for (int i = 0; i < m_obGrade.Length; i++)
                m_obGrade[i].SetActive(i < item.grade.Int);

            StaticData.iItem wdata = StaticData.ItemData.Instance.GetArrItem[item.itemID];

            m_strItemName.text = Localization.Get(wdata.NameCode);

            // An equipped item can be neither sold nor equipped again until it is taken off.
            GameDefine.Define.Instance.SetButtonEnable(m_btnSell, !isCurEquipAccessory());
            GameDefine.Define.Instance.SetButtonEnable(m_btnEquip, !isCurEquipAccessory());

            for (int i = 0; i < m_strItemInfo.Length; i++)
            {
                m_strItemInfo[i].gameObject.SetActive(i < item.grade.Int && item.buff[i] > 0);

                if (m_strItemInfo[i].gameObject.activeSelf)
                {
                    // Each buff type picks a localized caption. Percent types append %, flat types
                    // print the bare value, and ColleagueLvAdd puts + before it. A shown line
                    // whose type has no case keeps its old text.
                    switch ((GameDefine.eBuffType)item.buff[i])
                    {
                        case GameDefine.eBuffType.Attack_Point:
                            m_strItemInfo[i].text = string.Format("{0} {1}", 
                                                                    Localization.Get("AttackPower"), 
                                                                    item.point.At(i));
                            break;

                        case GameDefine.eBuffType.Attack_Percent:
                            m_strItemInfo[i].text = string.Format("{0} {1}%",
                                                                     Localization.Get("AttackPower"),
                                                                     item.point.At(i));
                            break;

                        case GameDefine.eBuffType.Health_Point:
                            m_strItemInfo[i].text = string.Format("{0} {1}", 
                                                                     Localization.Get("HealthPoint"),
                                                                     item.point.At(i));
                            break;

                        case GameDefine.eBuffType.Health_Percent:
                            m_strItemInfo[i].text = string.Format("{0} {1}%",
                                                                     Localization.Get("HealthPoint"),
                                                                     item.point.At(i));
                            break;

                        case GameDefine.eBuffType.Critical_Percent:
                            m_strItemInfo[i].text = string.Format("{0} {1}%", 
                                                                     Localization.Get("CriticalPoint"),
                                                                     item.point.At(i));
                            break;

                        case GameDefine.eBuffType.Critical_Damage:
                            m_strItemInfo[i].text = string.Format("{0} {1}%",
                                                                     Localization.Get("CriticalPower"),
                                                                     item.point.At(i));
                            break;

                        case GameDefine.eBuffType.Avoid_Percent:
                            m_strItemInfo[i].text = string.Format("{0} {1}%",
                                                                     Localization.Get("AvoidPoint"),
                                                                     item.point.At(i));
                            break;

                        case GameDefine.eBuffType.ObtainGold_Percent:
                            m_strItemInfo[i].text = string.Format("{0} {1}%",
                                                                     Localization.Get("ObtainGoldKill"),
                                                                     item.point.At(i));
                            break;

                        case GameDefine.eBuffType.AttackSpeed:
                            m_strItemInfo[i].text = string.Format("{0} {1}%",
                                                                     Localization.Get("AttackSpeed"),
                                                                     item.point.At(i));
                            break;

                        case GameDefine.eBuffType.HealthRegen:
                            m_strItemInfo[i].text = string.Format("{0} {1}",
                                                                     Localization.Get("AutoRegen"),
                                                                     item.point.At(i));
                            break;

                        case GameDefine.eBuffType.ColleagueLvAdd:
                            m_strItemInfo[i].text = string.Format("{0} +{1}",
                                                                     Localization.Get("ColleagueLvUP"),
                                                                     item.point.At(i));
                            break;
                    }
                }
            }

            // Refreshes the counts and the sell price of Selected, which need not be the item
            // passed in.
            SetLabelUpdate();
        }
        else
        {
            m_obItemInfo.SetActive(false);
        }
    }


    /// <summary>
    /// Shared draw step, reached only after onClickGacha has checked bag space and funds. i picks
    /// which currency and price to deduct. The new item of the given grade and kind is then
    /// created, saved, and shown in both the result panel and the info box.
    /// </summary>
    void onGachaItem(int i, int grade, bool isNeck)
    {
        switch (i)
        {
            case 0: GameDefine.Define._sealCount.Int -= m_GachaSealCost1.Int; break;
            case 1: GameDefine.Define._sealCount.Int -= m_GachaSealCost2.Int; break;
            case 2: GameDefine.Define._stoneCount.Int -= m_GachaStoneCost1.Int; break;
            case 3: GameDefine.Define._stoneCount.Int -= m_GachaStoneCost2.Int; break;
        }

        UIPanelMain._isNeedLabelUpdate = true;

        AccessoryManager.iAccessory ret = new AccessoryManager.iAccessory();

        // CreateItem fills ret and returns the slot it used. When it returns -1 or less, the
        // selection is left as it was.
        int index = AccessoryManager.Instance.CreateItem(grade, isNeck, ref ret);
        if (index > -1)
        {
            // 새로운 아이템입니다.
            Selected = index;
        }

        // Persists the deducted currency and the new item before the list is redrawn.
        GameDefine.Define.Instance.save_information();

        RestoreScrollView();

        SetLabelUpdate();

        GameRuns.Instance.play_wave("draw", false);

        UIPanelAccessoryMixResult mresult = GameRuns.Instance.GetPanel(GameRuns.ePanelType.AccessoryMixResult) as UIPanelAccessoryMixResult;
        mresult.Show(ret);

        UpdateItemInfo(ret);
    }


    /// <summary>
    /// Runs when the sell confirmation is accepted. It re-reads the selected slot and pays out only
    /// if that slot still holds an item.
    /// </summary>
    void onItemSellOK()
    {
        AccessoryManager.iAccessory item = AccessoryManager.Instance.GetItem(Selected);

        if (item.itemID > 0)
        {
            GameRuns.Instance.play_wave("sell", false);

            // The price is taken before ResetItem clears the slot, because an emptied slot would
            // sell for 0.
            GameDefine.Define.Instance.AddCoin(GetItemSellCost(item));
            AccessoryManager.Instance.ResetItem(Selected);

            RestoreScrollView();

            // The sold slot is now empty, so the selection is cleared; this also hides unequip and
            // shows equip.
            Selected = -1;

            GameDefine.Define.Instance.save_information();

            SetLabelUpdate();

            UIPanelMain._isNeedLabelUpdate = true;
        }
    }

    /// <summary>
    /// Called by the cell builder for the remembered selection. The cell's own click handler then
    /// moves the focus frame and fills the info box.
    /// </summary>
    public void onSelectItem(int indexPath, UIPanelAccessoryContent cell)
    {
        m_btnEquip.SetActive(true);
        m_btnUnEquip.SetActive(true);
        Selected = indexPath;
        cell.onClickSelect(cell.gameObject);
        SetLabelUpdate();
    }

    #region 콜백 메소드

    string GetProfileImage(UIScrollViewRecycle scrollView, int indexPath)
    {
        return string.Empty;
    }

    /// <summary>
    /// Rows below the item count are bag slots. The single row past the end exists only when
    /// InitializeScrollView added it, and it becomes the bag-extend button.
    /// </summary>
    void CellForRowAtIndexPathDelegate(UIScrollViewRecycle scrollView, UIScrollViewRecycleContent content, int indexPath)
    {
        if (indexPath < AccessoryManager.Instance.GetItems.Count)
        {
            UIPanelAccessoryContent cell = (UIPanelAccessoryContent)content.cell;
            cell.initialize(indexPath);

            // Only the first build after OnEnable re-selects, so later recycling of the same row
            // does not repeat the click logic.
            if (m_first && Selected == indexPath)
            {
                // 선택했던 아이탬으로
                onSelectItem(indexPath, cell);
                m_first = false;
            }
        }
        else
        {
            // 하나 더보기 추가
            UIPanelAccessoryContent cell = (UIPanelAccessoryContent)content.cell;
            cell.initializeAddType();
        }
    
    }

    void RemoveCellContentsDelegate(UIScrollViewRecycle scrollView, int indexPath)
    {
    }

    void RequestNextInformationDelegate(UIScrollViewRecycle scrollView)
    {
    }

    void RequestPrevInformationDelegate(UIScrollViewRecycle scrollView)
    {
    }

    void onDragFinishedDelegate()
    {
    }

    void onCompleteAsyncInitializeDelegate()
    {
    }
    #endregion

    #region 클릭 이벤트 메소드

    void onClickExit(GameObject go)
    {
        OnOut();
    }

    /// <summary>
    /// Asks for confirmation, showing the item name and price. The actual sale happens in
    /// onItemSellOK.
    /// </summary>
    void onClickSell(GameObject go)
    {
        if (Selected > -1)
        {
            AccessoryManager.iAccessory item = AccessoryManager.Instance.GetItem(Selected);

            if (item.itemID > 0)
            {
                int cost = GetItemSellCost(item);
                string itemName = Localization.Get(StaticData.ItemData.Instance.GetArrItem[item.itemID].NameCode);
                UIPanelMessageBox msgbox = GameRuns.Instance.GetPanel(GameRuns.ePanelType.MessageBox) as UIPanelMessageBox;
                msgbox.Show(UIPanelMessageBox.eType.TowButto, Localization.Get("OK"), 
                    Localization.Get("ItemSell", itemName, cost), onItemSellOK);
            }
        }
    }

    /// <summary>
    /// Opens the mix panel with the selected slot as the item whose grade and type the materials
    /// must match.
    /// </summary>
    void onClickMix(GameObject go)
    {
        if (Selected > -1)
        {
            UIPanelAccessoryMix mixpanel = GameRuns.Instance.GetPanel(GameRuns.ePanelType.AccessoryMix) as UIPanelAccessoryMix;
            mixpanel.Show(Selected);
        }
    }

    void onClickUnEquip(GameObject go)
    {
        if (Selected > -1)
        {
            AccessoryManager.iAccessory item = AccessoryManager.Instance.GetItem(Selected);
            StaticData.iItem data = StaticData.ItemData.Instance.GetArrItem[item.itemID];
            // Type 2 is handled as a pendant and type 1 as a ring. Setting the stored value to 0
            // marks that equip slot empty.
            if (data.Type == 2)
            {
                m_slotPendant.empty();
                GameDefine.Define._pendant.Int = 0;
            }
            else if (data.Type == 1)
            {
                m_slotRing.empty();
                GameDefine.Define._ring.Int = 0;
            }

            m_btnUnEquip.SetActive(false);
            m_btnEquip.SetActive(true);
            // Redraws the cell so its equipped check mark goes away, then recomputes max health
            // with the change.
            m_scrollView.GetCell(Selected).Restore();
            GPlayer.Instance.UpdateMaxHealthPoint(true);
            GameDefine.Define.Instance.save_information();
            UIPanelMain._isNeedLabelUpdate = true;
        }
    }

    /// <summary>
    /// Equipping replaces whatever sat in the matching slot. The old 1-based value is kept in
    /// unequip so that cell can be redrawn without its check mark. For example, Selected 4 with
    /// _ring 2 stores 5, then redraws cell 1 and cell 4.
    /// </summary>
    void onClickEquip(GameObject go)
    {
        if (Selected > -1)
        {
            int unequip = 0;
            AccessoryManager.iAccessory item = AccessoryManager.Instance.GetItem(Selected);
            StaticData.iItem data = StaticData.ItemData.Instance.GetArrItem[item.itemID];
            if (data.Type == 2)
            {
                m_slotPendant.gameObject.SetActive(true);
                m_slotPendant.initialize(item);

                unequip = GameDefine.Define._pendant.Int;

                GameDefine.Define._pendant.Int = Selected + 1;
            }
            else if (data.Type == 1)
            {
                m_slotRing.gameObject.SetActive(true);
                m_slotRing.initialize(item);

                unequip = GameDefine.Define._ring.Int;

                GameDefine.Define._ring.Int = Selected + 1;
            }

            m_btnUnEquip.SetActive(true);
            m_btnEquip.SetActive(false);

            // A value of 0 means nothing was equipped, so there is no old cell to redraw.
            if (unequip > 0)
                m_scrollView.GetCell(unequip - 1).Restore();

            m_scrollView.GetCell(Selected).Restore();

            GPlayer.Instance.UpdateMaxHealthPoint(true);

            UIPanelMain._isNeedLabelUpdate = true;

            GameDefine.Define.Instance.save_information();

            // Only the sell button is disabled here; the lines above have already hidden the equip
            // button.
            GameDefine.Define.Instance.SetButtonEnable(m_btnSell, !isCurEquipAccessory());
        }
    }

    void onClickSlotPendant(GameObject go)
    {

    }

    void onClickSlotRing(GameObject go)
    {

    }

    /// <summary>
    /// Sorts the bag, redraws it, and selects slot 0, showing its info. Does nothing when the bag
    /// holds no items.
    /// </summary>
    void onClickBagSort(GameObject go)
    {
        if (AccessoryManager.Instance.GetItemCount() > 0)
        {
            AccessoryManager.Instance.SortItemSlot();
            m_scrollView.RestoreItems();

            Selected = 0;

            UpdateItemInfo(AccessoryManager.Instance.GetItems[0]);
            GameDefine.Define.Instance.save_information();
        }
    }

    /// <summary>
    /// Picks the draw from the button that was clicked. A full bag stops every draw with a message.
    /// Too little currency leaves the switch without doing anything and shows no message.
    /// </summary>
    void onClickGacha(GameObject go)
    {
        if (AccessoryManager.Instance.isBagFull())
        {
            GameRuns.Instance.ShowOneButtonMessagebox(Localization.Get("OK"),
                                                       Localization.Get("BagFull"));
            return;
        }

        for (int i = 0; i < m_btnGacha.Length; i++)
        {
            if (go == m_btnGacha[i])
            {
                switch (i)
                {
                    case 0:
                    case 2:
                        if ((i == 0 && GameDefine.Define._sealCount.Int < m_GachaSealCost1.Int)
                            || (i == 2 && GameDefine.Define._stoneCount.Int < m_GachaStoneCost1.Int))
                        {
                            break;
                        }

                        int gradeA = 0;
                        // Random.Range with int arguments returns 0 to 99, so this is a 50% chance
                        // of a neck item.
                        bool isNeckA = UnityEngine.Random.Range(0, 100) < 50 ? true : false;

                        float valueA = UnityEngine.Random.Range(0, 100);
                        // Cheap draw odds over 0..99: grade 1 at 40%, grade 2 at 30% (40-69),
                        // grade 3 at 20% (70-89) and grade 4 at 10% (90-99).
                        if (valueA < 40)
                            gradeA = 1;
                        else if (valueA < 70)
                            gradeA = 2;
                        else if (valueA < 90)
                            gradeA = 3;
                        else gradeA = 4;

                        onGachaItem(i, gradeA, isNeckA);
                        break;

                    case 1:
                    case 3:
                        if ((i == 1 && GameDefine.Define._sealCount.Int < m_GachaSealCost2.Int)
                            || (i == 3 && GameDefine.Define._stoneCount.Int < m_GachaStoneCost2.Int))
                        {
                            break;
                        }

                        int gradeB = 0;
                        bool isNeckB = UnityEngine.Random.Range(0, 100) < 50 ? true : false;

                        float valueB = UnityEngine.Random.Range(0, 100);
                        // Dear draw odds: grade 2 at 30%, grade 3 at 35% (30-64), grade 4 at 20%
                        // (65-84), grade 5 at 10% (85-94) and grade 6 at 5% (95-99). These buttons
                        // never give grade 1.
                        if (valueB < 30)
                            gradeB = 2;
                        else if (valueB < 65)
                            gradeB = 3;
                        else if (valueB < 85)
                            gradeB = 4;
                        else if (valueB < 95)
                            gradeB = 5;
                        else gradeB = 6;

                        onGachaItem(i, gradeB, isNeckB);
                        break;
                }

                // Ends the search once the clicked button is found, whether or not a draw took
                // place.
                break;
            }
        }
    }
    #endregion
}
