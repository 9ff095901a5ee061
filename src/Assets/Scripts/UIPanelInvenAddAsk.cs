/*
 * Confirmation dialog for buying five more inventory slots with stones. Show writes the cost and
 * message. OK deducts the cost, adds five slots and five empty accessory entries, saves, refreshes
 * the main labels and the accessory scroll view, then calls OnOut. Cancel only calls OnOut.
 */
using UnityEngine;

public class UIPanelInvenAddAsk : UIPanelBasic
{
    [SerializeField] private GameObject m_btnCancel;
    [SerializeField] private GameObject m_BtnOK;

    [SerializeField] private UILabel m_strCost;
    [SerializeField] private UILabel m_strContent;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnCancel,onClickExit);
        GameDefine.Define.Instance.AddClickEventListener(m_BtnOK,onClickExtend);
    }

    void Start()
    {
        
    }

    /// <summary>
    /// Only fills the labels from the current bag extension cost.
    /// </summary>
    public void Show()
    {
        m_strCost.text = "x"+AccessoryManager.Instance.GetBagExtendCost();
        m_strContent.text = Localization.Get("ExtendBag",AccessoryManager.Instance.GetBagExtendCost());
    }

    private void onClickExtend(GameObject go)
    {
        GameRuns.Instance.play_wave("draw",false);

        // The cost is deducted before _invenCount grows by 5.
        GameDefine.Define._stoneCount.Int -= AccessoryManager.Instance.GetBagExtendCost();
        GameDefine.Define._invenCount.Int += 5;

        // Adds one empty accessory entry per new slot, so the item list grows with _invenCount.
        for(int i = 0; i < 5; ++i)
        {
            AccessoryManager.iAccessory data = new AccessoryManager.iAccessory();
            AccessoryManager.Instance.GetItems.Add(data);
        }

        GameDefine.Define.Instance.save_information();
        GameRuns.Instance.m_panelMain.SetLabelUpdate();

        UIPanelAccessory panel = GameRuns.Instance.GetPanel(GameRuns.ePanelType.Accessory) as UIPanelAccessory;
        // Rebuilds the accessory list so the new empty slots appear.
        panel.InitializeScrollView();

        OnOut();
    }

    private void onClickExit(GameObject go)
    {
        OnOut();
    }
}
