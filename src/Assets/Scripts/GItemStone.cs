/*
 * Holy stone pickup: initialize plays a drop sound and targets the stone UI position, and on
 * arrival it increments the global stone count, flags the labels for refresh and destroys itself.
 */
using UnityEngine;
using EasyMotion2D;
using Pnix.GameUtil;
using GameDefine;

public class GItemStone : GItemObject
{
    SpriteAnimation m_anim;

    private void Awake()
    {
        m_anim = gameObject.GetComponent<SpriteAnimation>();
    }

    private void Start()
    {
        m_collider = GetComponent<BoxCollider>();
    }

    private void OnEnable()
    {
        m_strSoundName = "take_item";
    }


    public void initialize()
    {
        InitializeItemObject();

        m_tposition = GPlayer.Instance.GetUIPosition("StonePosition");

        GameRuns.Instance.play_wave("drop_holystone", false);
    }

    private void Update()
    {
        if (GameDefine.Define._isPause)
        {
            return;
        }

        if (!m_isAlive)
        {
            return;
        }

        // The reward is applied once, because m_isAlive is cleared and the object destroyed in the
        // same frame.
        if (UpdateItemDrop())
        {
            m_isAlive = false;
            GameDefine.Define._stoneCount.Int++;
            UIPanelMain._isNeedLabelUpdate = true;
            UnityEngine.GameObject.DestroyImmediate(gameObject);
        }
    }

    private void EndAnimation(SpriteAnimationEvent e) { }
}
