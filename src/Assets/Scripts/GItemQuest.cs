/*
 * Quest item that, when its flight to the quest UI position ends, adds one to the matching current
 * quest's progress, records the stage, saves the missions and raises the quest notice once
 * progress reaches the quest's required number.
 */
using UnityEngine;
using EasyMotion2D;
using Pnix.GameUtil;
using StaticData;
using GameDefine;

public class GItemQuest : GItemObject
{
    private SpriteAnimation m_anim;

    public int m_idnr;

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

    public void initialize(int mission_idnr)
    {
        m_idnr = mission_idnr;

        InitializeItemObject();

        m_tposition = GPlayer.Instance.GetUIPosition("QuestPosition");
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

            UIPanelMain panel = GameRuns.Instance.m_panelMain;

            // Only the first mission with a matching id is updated; with no match the item is
            // still destroyed and no progress changes.
            for (int pos = 0; pos < panel.CurrentQuest.Count; pos++)
            {
                iMission mission = panel.CurrentQuest[pos];

                if (mission.idnr == m_idnr)
                {
                    mission.progress++;
                    mission.clearstage = GameDefine.Define._stage.Int;

                    if (QuestData.Instance.GetArrQuest.ContainsKey(mission.idnr))
                    {
                        // The notice needs quest data for this id; for example, a TypeNum of 3
                        // shows it on the third pickup and on any pickup after that.
                        if (mission.progress >= QuestData.Instance.GetArrQuest[mission.idnr].TypeNum)
                        {
                            UIPanelForeground.Instance.obNoticQuest.SetActive(true);
                        }
                    }

                    // The edited mission is stored back into the list before saving.
                    panel.CurrentQuest[pos] = mission;
                    panel.SaveMissionData();
                    break;
                }
            }

            UIPanelMain._isNeedLabelUpdate = true;
            UnityEngine.GameObject.DestroyImmediate(gameObject);
        }
    }

    private void EndAnimation(SpriteAnimationEvent e) { }
}
