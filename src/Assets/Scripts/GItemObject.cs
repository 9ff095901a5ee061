/*
 * Shared motion for dropped pickups: InitializeItemObject places the item near the enemy rect with
 * random speeds, and UpdateItemDrop, called each frame by a subclass, moves it through a bouncing
 * fall, a wait on the floor until a tap or timeout, and a flight to m_tposition. Subclasses set
 * m_tposition and m_collider and give their reward when it returns true.
 */
using System;
using UnityEngine;
using Pnix.GameUtil;

public class GItemObject : GObject
{
    //! アイテムの残存時間
    protected const float ItemWaitTime = 6.0f;

    //! 有効の判定
    protected bool m_isAlive;

    protected BoxCollider m_collider;
    protected float m_speedy;
    protected float m_speedx;
    protected float m_accelerat;

    protected Vector3 m_tposition;
    protected float m_timerWait;
    //! 表示
    protected Vector3 m_lastWaitPos;
    protected int m_isGoldWaitEnd = 0;

    private float m_lastIdleTime;

    protected string m_strSoundName = "take_coin";

    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
    }

    protected void InitializeItemObject()
    {
        m_isAlive = true;

        m_speedx = UnityEngine.Random.Range(100, 600);
        m_speedy = UnityEngine.Random.Range(14.0f, 18.0f);
        m_accelerat = -10.8f;
        m_timer = 1.0f;

        Vector3 pos = transform.localPosition;

        pos.x = GameRuns.Instance.GetEnemyRect.x + UnityEngine.Random.Range(50, 100);
        pos.y = GameRuns.Instance.GetEnemyRect.y - 70.0f;
        pos.z = 1.0f;

        transform.localPosition = pos;

        m_isGoldWaitEnd = 0;

        // Each level removes 2.4 seconds: level 1 gives 3.6, level 2 gives 1.2, and level 3 gives
        // -1.2, which the clamp raises to 0.05.
        m_lastIdleTime = ItemWaitTime;

        if (GameDefine.Define._itemIdleTimeLv.Int >= 1)
        {
            m_lastIdleTime -= GameDefine.Define._itemIdleTimeLv.Int * 2.4f;
        }

        m_lastIdleTime = Mathf.Clamp(m_lastIdleTime, 0.05f, ItemWaitTime);
    }

    //! クリックされたか
    private bool isClicked()
    {
        //タッチ処理
        if (InputHelper.IsPressed && m_collider != null)
        {
            Ray ray = GPlayer.Instance.GetMainCamera.ScreenPointToRay(InputHelper.TouchPos);

            Vector3 pos = ray.origin;

            // With z at 0, the ray is tested only against this item's own collider, and a hit
            // plays the pickup sound.
            pos.z = 0.0f;

            ray.origin = pos;

            RaycastHit rayhit;

            if (m_collider.Raycast(ray, out rayhit, Mathf.Infinity))
            {
                GameRuns.Instance.play_wave(m_strSoundName, false);

                return true;
            }
        }

        return false;
    }

    protected bool UpdateItemDrop()
    {
        if (!m_isAlive)
        {
            return false;
        }

        Vector3 pos = transform.localPosition;

        // Each floor hit keeps 40% of vertical and 50% of horizontal speed; starting speeds of 14
        // to 18 fall to 5.6 to 7.2, then to 2.24 to 2.88, so the fall ends at the second hit.
        if (m_speedy > 3.0f)
        {
            float height = GameRuns.FLOOR;

            if (MoveCoin(ref pos))
            {
                pos.y = height + 0.1f;
                m_speedy = m_speedy * 0.4f;
                m_speedx = m_speedx * 0.5f;
                m_timer = 0.0f;
                MoveCoin(ref pos);
            }
            // Reloaded on each falling frame, so the idle countdown starts only after the fall.
            m_timerWait = m_lastIdleTime;

            transform.localPosition = pos;

            m_lastWaitPos = pos;
        }
        else if (m_timerWait <= 0.0f)
        {
            Vector3 toTarget = m_tposition - pos;
            toTarget.z = 0.0f;
            float distBefore = toTarget.magnitude;
            toTarget.Normalize();
            pos += toTarget * 2000.0f * Time.deltaTime;
            toTarget = m_tposition - pos;
            toTarget.z = 0.0f;

            // Arrival is within 10 units, or when the step overshot and the distance grew.
            if (toTarget.magnitude < 10.0f || distBefore < toTarget.magnitude)
            {
                return true;
            }

            transform.localPosition = pos;

            m_isGoldWaitEnd++;
        }
        else
        {
            if (isClicked())
            {
                // A tap ends the wait this frame, and the flight starts on the next frame.
                m_timerWait = 0.01f;
            }
            m_timerWait -= Time.deltaTime;

            if (m_timerWait <= 0.0f)
            {
                m_timerWait = 0.0f;
            }
        }

        return false;
    }

    //! 移動
    private bool MoveCoin(ref Vector3 p)
    {
        float height = GameRuns.FLOOR;

        Vector3 next = p;
        // Each frame y adds speedy*t + 0.5*a*t² to its current value, with t running eight times
        // faster than real time; x moves left and stops at 30.
        next.x = next.x - m_speedx * Time.deltaTime;
        //! スピード+加速度＊時間*時間
        next.y = next.y
            + m_speedy * m_timer
            + 0.5f * m_accelerat * (m_timer * m_timer);
        if (next.x < 30.0f)
        {
            next.x = 30.0f;
        }
        //! 落ちる加速
        m_timer += Time.deltaTime * 8.0f;
        if (next.y <= height)
        {
            return true;
        }

        p = next;

        return false;
    }
}
