/*
 * Shows the result of an accessory mix in a popup. Show points the viewport at the first game
 * camera, turns the spine animation on only when the quality flag allows it, hides the name and
 * clears the icon, then starts OpenAccessory. That coroutine waits, looks the item up in the
 * static item table by itemID, and fills in the localized name, the grade number and the icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDefine;

public class UIPanelAccessoryMixResult : UIPanelBasic {
    [SerializeField]
    GameObject  m_btnExit;
    [SerializeField]
    UILabel     m_strName;
    [SerializeField]
    UITexture   m_tex;
    [SerializeField]
    UILabel     m_strGrade;
    [SerializeField]
    UIViewport  m_viewport;
    [SerializeField]
    SkeletonAnimation   m_anim;
    //------------------------------------------------------------------
    void Awake()
    {
        Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
    }

    void Start()
    {
    }

    //------------------------------------------------------------------
    public void Show(AccessoryManager.iAccessory item)
    {
        m_viewport.sourceCamera = GameRuns.Instance.m_camera[0];

        m_anim.gameObject.SetActive( Define._enablequality );
        if (m_anim.gameObject.activeSelf) 
        {
            m_anim.Reset();
        }

        m_strName.gameObject.SetActive(false);
        m_tex.mainTexture = null;

        StartCoroutine( OpenAccessory( item ) );
    }

    System.Collections.IEnumerator OpenAccessory( AccessoryManager.iAccessory item )
    {
        // The wait is 0.6 s while the animation is active and 0.1 s when Show switched it off.
        float delayTime = 0.6f;

        if (!m_anim.gameObject.activeSelf)
        {
            delayTime = 0.1f;
        }

        yield return new WaitForSeconds( delayTime );

        StaticData.iItem db = StaticData.ItemData.Instance.GetArrItem[ item.itemID ];

        m_strName.gameObject.SetActive(true);
        m_strName.text = Localization.Get( db.NameCode );

        m_strGrade.text = item.grade.Int.ToString();
        m_tex.mainTexture = db.GetIcon();
    }

    void onClickExit( GameObject go )
    {
        // Show clears the texture, so exit clicks are ignored until OpenAccessory has assigned the
        // icon.
        if (m_tex.mainTexture == null)
        {
            return;
        }

        OnOut();
    }
}
