/*
 * Coin pickup that, once the base item's drop-and-fly motion ends, adds its stored amount to the
 * player's coins, flags the main panel labels for refresh and destroys itself. A gold-gain effect
 * is spawned near its resting point when it starts flying toward the gold UI position.
 */
using System;
using UnityEngine;
using EasyMotion2D;
using Pnix.GameUtil;
using Pnix.Network;
using Pnix.Client;
using Pnix.UI;
using Pnix.Util;
using Pnix.Net.MessagePack.Rpc;
using Pnix.Client.GameEntity;
using StaticData;
using GameDefine;


public class GItemCoin : GItemObject
{
    private AntiHackLong m_cost;

    public static bool _isLuck = false;

    private void Awake()
    {
        m_cost = new AntiHackLong(0);
    }

    private void Start()
    {
        m_collider = GetComponent<BoxCollider>();
    }

    private void OnEnable()
    {
        m_strSoundName = "take_coin";
    }

    public void initialize(long cost)
    {
        // m_cost is created in Awake, so this must run after Awake has fired or m_cost is still
        // null here.
        m_cost.Long = cost;
        InitializeItemObject();

        m_tposition = GPlayer.Instance.GetUIPosition("GoldPosition");
        GameRuns.Instance.play_wave("drop_coin", false);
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

        if (UpdateItemDrop())
        {
            m_isAlive = false;
            GameDefine.Define.Instance.AddCoin(m_cost.Long);
            UIPanelMain._isNeedLabelUpdate = true;
            UnityEngine.GameObject.DestroyImmediate(gameObject);
        }
        // The counter becomes 1 on the first frame of the flight toward the gold UI position.
        if (m_isGoldWaitEnd == 1)
        {
            m_lastWaitPos.y += UnityEngine.Random.Range(0.0f, 30.0f);
            UIPanelEffect.Instance.CreateGoldGet(m_cost.Long,
            GPlayer.Instance.GetMainCamera.WorldToViewportPoint(m_lastWaitPos));
        }
    }

    private void EndAnimation(SpriteAnimationEvent e) { }
}
