/*
 * Soul pickup that flies to one of several soul UI slots, increments the soul count at its index
 * on arrival, then checks whether the next evolution can now be afforded and, if so, shows the
 * evolution notice.
 */
using UnityEngine;
using Pnix.GameUtil;

public class GItemSoul : GItemObject
{
    private int m_index;
    private StaticData.iEvolution m_next;

    private void Awake()
    {
    }

    private void Start()
    {
        m_collider = GetComponent<BoxCollider>();
    }

    private void OnEnable()
    {
        m_strSoundName = "take_soul";
    }

    public void initialize(StaticData.iEvolution next, int index)
    {
        // With a negative index nothing is set up, m_isAlive keeps its default false, and Update
        // returns at once.
        if (index > -1)
        {
            m_index = index;

            InitializeItemObject();

            int soulTypeCount = 0;

            if (next.Soul1Type > 0) { soulTypeCount++; }
            if (next.Soul2Type > 0) { soulTypeCount++; }
            if (next.Soul3Type > 0) { soulTypeCount++; }

            // The slot name combines how many soul types the next evolution uses with this index;
            // for example, two types and index 1 give "SoulPosition2_1".
            m_tposition = GPlayer.Instance.GetUIPosition(string.Format("SoulPosition{0}_{1}", soulTypeCount, m_index));
        }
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
            int count = GameDefine.Define._seoulCount.At(m_index);
            GameDefine.Define._seoulCount.SetAt(m_index, count + 1);

            CheckEnableNotic();

            UIPanelMain._isNeedLabelUpdate = true;

            UnityEngine.GameObject.DestroyImmediate(gameObject);
        }
    }

    private void CheckEnableNotic()
    {
        int ValueSoul1 = GameDefine.Define._seoulCount.At(0);
        int ValueSoul2 = GameDefine.Define._seoulCount.At(1);
        int ValueSoul3 = GameDefine.Define._seoulCount.At(2);

        int soulCostCount = 0;

        // m_nextEvolution is static, so all souls share it, and NextEvolution fills it through
        // ref; the rest runs only when that call returns true.
        if (StaticData.EvolutionData.Instance.NextEvolution(ref m_nextEvolution) == true)
        {
            if (m_nextEvolution.Soul1Cost > 0) { soulCostCount++; }
            if (m_nextEvolution.Soul2Cost > 0) { soulCostCount++; }
            if (m_nextEvolution.Soul3Cost > 0) { soulCostCount++; }

            bool setnotic = false;

            // The number of nonzero costs decides how many leading counts are compared; for
            // example, costs of 5, 3 and 0 need soul 1 at 5 or more and soul 2 at 3 or more.
            if (soulCostCount == 1)
            {
                if (ValueSoul1 >= m_nextEvolution.Soul1Cost) { setnotic = true; }
            }
            else if (soulCostCount == 2)
            {
                if (ValueSoul1 >= m_nextEvolution.Soul1Cost && ValueSoul2 >= m_nextEvolution.Soul2Cost) { setnotic = true; }
            }
            else if (soulCostCount == 3)
            {
                if (ValueSoul1 >= m_nextEvolution.Soul1Cost && ValueSoul2 >= m_nextEvolution.Soul2Cost && ValueSoul3 >= m_nextEvolution.Soul3Cost) { setnotic = true; }
            }

            // Enough souls still show nothing unless the current coins reach the rebirth cost.
            if (setnotic && GameDefine.Define._coin.Long < m_nextEvolution.GetRebirthCost()) { setnotic = false; }

            if (setnotic && UIPanelForeground.Instance.obNoticEvolution.activeSelf == false)
            {
                UIPanelForeground.Instance.obNoticEvolution.SetActive(true);
            }
        }
    }

    private static StaticData.iEvolution m_nextEvolution = new StaticData.iEvolution();

    private void EndAnimation(EasyMotion2D.SpriteAnimationEvent e) { }
}
