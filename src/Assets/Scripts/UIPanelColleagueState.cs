/*
 * Popup with one colleague's details: the name with level and any bonus levels, the two
 * description lines from UIPanelContentColleague, the portrait, and the matching skill's icon,
 * name and level-scaled text. The OK button closes it through OnOut.
 */
using UnityEngine;
using GameDefine;

public class UIPanelColleagueState : UIPanelBasic {
    [SerializeField]
    GameObject  m_btnOK;
    [SerializeField]
    UITexture   m_texPortrait;
    [SerializeField]
    UITexture   m_texSkill;
    [SerializeField]
    UILabel     m_strName;
    [SerializeField]
    UILabel     m_strDesc;
    [SerializeField]
    UILabel     m_strSkillName;
    [SerializeField]
    UILabel     m_strSkillDesc;
    //------------------------------------------------------------------
    void Awake()
    {
        Define.Instance.AddClickEventListener(m_btnOK, onClickExit);
    }

    void Start()
    {
    }

    public void Show(StaticData.iColleague data)
    {
        // Colleague IDs start at 1, so the level and skill arrays are read at ID-1.
        int lv = Define._armyLv.At(data.ID-1);
        int add = GPlayer.Instance.GetLastColleagueLvAdd();
        if (add > 0)
        {
            m_strName.text = string.Format("-{0}- Lv{1}(+{2})", Localization.Get(data.NameCode), lv, add);
        }
        else
        {
            m_strName.text = Localization.Get(data.NameCode) + " Lv " + lv;
        }
        // The bonus is added after the name is built, so with Lv 3 and +2 the descriptions and
        // skill text use level 5.
        lv += add;

        m_strDesc.text = UIPanelContentColleague.GetDesc1(data, lv) + "\n" + UIPanelContentColleague.GetDesc2(data, lv);
        m_texPortrait.mainTexture = data.GetIcon();

        var db = StaticData.SkillData.Instance.GetArrSkill[data.ID - 1];
        m_texSkill.mainTexture = db.GetIcon();
        m_strSkillName.text = Localization.Get(db.NameCode);
        m_strSkillDesc.text = db.GetDesc(lv);
    }

    void onClickExit(GameObject go)
    {
        OnOut();
    }
}
