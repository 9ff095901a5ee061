/*
 * Drives the player character through a per-frame state machine: it walks in to a stopping point,
 * fights the single GEnemy, waits for dropped items to disappear, then walks out. State changes
 * are requested through SetAnim or SetAnimDirectly, which only write the pending m_changestate and
 * m_changeanim. OnGUI applies them once it sees the pending animation name differ from
 * m_currentanim, or the direct flag set, so m_currentstate lags the request by one GUI pass.
 * Attack animation events deal damage using the GetLast* methods, which add up bonuses from
 * levels, evolution data, talent, colleagues, running skills, pendant, ring and three timed shop
 * buffs kept as PlayerPrefs keys. Start must lead to Initialize, directly or after the title
 * animation, because Initialize fetches the enemy that attacks and EndAttack use.
 */
using UnityEngine;
using EasyMotion2D;

public class GPlayer : GClient
{
    /// <summary>
    /// Set elsewhere before this object starts; when true, Start plays the title animation instead
    /// of going straight to Initialize, and TitleIntro clears it again so it applies to a single
    /// start.
    /// </summary>
    public static bool _isPrologueNext = false;

    public enum ePleyType
    {
        None,
        Appearance,
        Battle,
        EnemyKilled,
        OutBattle,
        Died,
    }

    /// <summary>
    /// Walking speed in local units per second. The Appearance walk uses it in full, the camera 0.7
    /// of it, the knock-back 0.9 of it and the OutBattle walk 0.2 of it.
    /// </summary>
    public const float MOVE_SPEED = 400f;
    /// <summary>
    /// Scales both the bonus attack-speed percentages into a multiplier and the final animation
    /// speed. For example, a 50% bonus gives 1 + 50 * 0.01 * 0.8 = 1.4, and that animation then
    /// plays at 1.4 * 0.8 = 1.12.
    /// </summary>
    public const float ATTSPEED_FACTOR = 0.8f;
    public const float TARGET_MOVE = 500f;
    /// <summary>
    /// X position where the walk-in stops and where a knock-back snaps back to; Initialize pulls it
    /// left for wide enemies.
    /// </summary>
    private float m_targetMove = TARGET_MOVE;

    Camera m_cameraLayer0;
    Camera m_cameraLayer1;
    private GEnemy m_obEnemy;


    /// <summary>
    /// Picks one of three attack variants (0 to 2), which also select the attack sound and the
    /// m_obHitef hit-effect prefab in StartAttack.
    /// </summary>
    private int m_attindex = 0;
    /// <summary>
    /// True from onClickActionSkill until the end of the next StartAttack; it makes that hit use
    /// skill damage and keeps EndAttack from picking the next attack while it is set.
    /// </summary>
    private bool m_isSkillAtk = false;

    /// <summary>
    /// Follow effect shown while the damage shop key exists; Update keeps it at the left leg and
    /// destroys it once that key is gone.
    /// </summary>
    private GameObject m_obStoreBuf;


    #region singleton
    private static GPlayer m_instance = null;
    public  static GPlayer Instance { get { return m_instance; } }
    #endregion

    #region OverrideProperty

    public override long healthPoint
    {
        get { return m_chp.Long; }
        // Writing the value stores it both in the base-class field and in GameDefine's current-HP
        // value, so both always change together.
        set { m_chp.Long = GameDefine.Define._curHP.Long = value; }
    }

    #endregion

    AntiHackInt m_healthRestorePoint = new AntiHackInt(0);
    public int healthRestorePoint
    {
        get { return m_healthRestorePoint.Int; }
        set { m_healthRestorePoint.Int = value; }
    }

    private float m_timerBlow = 0f;

    /// <summary>
    /// Accumulates time in EnemyKilled so the scene is searched for item objects only once per
    /// second.
    /// </summary>
    private float m_timerWait = 0f;

    /// <summary>
    /// Drives the once-per-second check of the shop buff keys in Update.
    /// </summary>
    private float m_timerUpdate = 0f;

    private float m_timerQuickClear = 0f;

    [HideInInspector]
    public bool m_isReservedActionSkill = false;

    [SerializeField]
    ePleyType m_currentstate = ePleyType.None;
    public ePleyType currentState { get { return m_currentstate; } }

    [SerializeField]
    ePleyType m_changestate = ePleyType.None;


    public Camera GetMainCamera { get { return m_cameraLayer1; } }
    public Camera GetLayerCamera0 { get { return m_cameraLayer0; } }

    void Awake()
    {
        // The static instance is set here, so other scripts can use GPlayer.Instance only after
        // this Awake has run. Both cameras must exist with these tags, or GetComponent is called
        // on null.
        m_instance = this;
        m_cameraLayer0 = GameObject.FindWithTag("CameraLayer0").GetComponent<Camera>();
        m_cameraLayer1 = GameObject.FindWithTag("CameraLayer1").GetComponent<Camera>();
    }

    void OnEnable()
    {
        EasyMotion2D.SpriteRenderer spRender = m_anim.GetComponent<EasyMotion2D.SpriteRenderer>();
        // Fixes the draw depth of the sprite renderer on the animation object each time the player
        // is enabled.
        spRender.depth = 108;
    }

    void Start()
    {
        m_changestate = ePleyType.None;
        // Starts with the idle name pending; since m_changestate is None, the first OnGUI pass
        // only switches the animation.
        m_changeanim = GetAnimString("idle");

        // Restarts the UI timers of any shop buffs whose keys survived from before, the same check
        // Initialize repeats.
        StoneBuffCheck();

        // 프롤로그 씬에서 넘어왔으면...
        if (_isPrologueNext == false)
            Invoke("Initialize", 0.5f);
        else
            Invoke("TitleIntro", 1.5f);

        // m_render must be set before Update reads the leg transform for the buff effect.
        if (m_anim != null)
        {
            m_render = m_anim.gameObject.GetComponent<EasyMotion2D.SpriteRenderer>();
        }

        // Saves the start positions of both cameras as the rest points for CameraShake; SetAnim
        // refreshes them when battle starts.
        CameraShake._OriginCameraLayer00 = m_cameraLayer0.transform.localPosition;
        CameraShake._OriginCameraLayer01 = m_cameraLayer1.transform.localPosition;

        // Recreates the follow effect when the key tied to the damage shop buff is still stored.
        if (PlayerPrefs.HasKey("CggI_tXHmwoQAhAP") == true)
        {
            CreateStoreBuffEffect();
        }
    }

    public void CreateStoreBuffEffect()
    {
        // Creates the effect only once and only when the quality setting allows it. The
        // OnceAnimation follow target ties it to the player, and Update moves it to the leg.
        if (m_obStoreBuf == null && GameDefine.Define._enablequality == true)
        {
            m_obStoreBuf = GameRuns.Instance.CreateGameObject("Prefabs/Shopbuff00", GetPosition(), Vector3.one);
            OnceAnimation ancObject = m_obStoreBuf.GetComponent<OnceAnimation>();
            if (ancObject != null)
            {
                ancObject.m_obFollowObject = gameObject;
            }
        }
    }

    void TitleIntro()
    {
        string strName = "Title_eng";

        // Language 1, 2 and 3 pick their own title prefab; any other value keeps the English one.
        if (GameDefine.Define._language == 1)
            strName = "Title_kor";
        else if (GameDefine.Define._language == 2)
            strName = "Title_chn";
        else if (GameDefine.Define._language == 3)
            strName = "Title_jap";

        GameObject obTitle = Instantiate(Resources.Load("Prefabs/" + strName)) as GameObject;
        // Puts the title far to the left of the play area; the prefab's own animation handles the
        // rest, and its end callback starts the stage.
        obTitle.transform.localPosition = new Vector3(-6000f, -270, 0);
        obTitle.transform.localScale = Vector3.one;
        OnceAnimation AnimObject = obTitle.GetComponent<OnceAnimation>();
        // When the title animation ends, onDidEndTitleAnimation shows the speech and schedules
        // Initialize.
        AnimObject.onEndAnimation = new OnceAnimation.onAnimationDelegate(onDidEndTitleAnimation);

        // Clears the flag so a later Start goes straight to Initialize.
        _isPrologueNext = false;
    }

    private void onDidEndTitleAnimation(string strName)
    {
        UISpeechBalloon.Instance.AddNormalSpeech(Localization.Get("RushSpeech"), false, 3.0f);
        // The 3-second delay matches the 3-second display time of the speech balloon shown just
        // before.
        Invoke("Initialize", 3.0f);
    }

    void Update()
    {
        // While paused, nothing runs: no movement, no buff expiry and no colour update.
        if (GameDefine.Define._isPause == true)
            return;

        float deltaTime = Time.deltaTime;

        switch (m_currentstate)
        {
            case ePleyType.None:
                break;
            
            //-----------------------------------------------------------------------
            case ePleyType.Appearance:
                {
                    // player 전진
                    Vector3 v3player = transform.localPosition;
                    v3player.x += deltaTime * MOVE_SPEED;

                    // On reaching the stop point, it clamps and requests a random attack. The
                    // state only becomes Battle at the next OnGUI pass, so until then this branch
                    // keeps clamping and re-requesting.
                    if (v3player.x >= m_targetMove)
                    {
                        v3player.x = m_targetMove;

                        m_attindex = Random.Range(0, 3);
                        SetAnim(ePleyType.Battle, GetAnimString("attack") + m_attindex.ToString("D2"));
                    }

                    this.transform.localPosition = v3player;

                    //카메라 전진
                    Vector3 v3 = m_cameraLayer1.transform.localPosition;
                    v3.x += deltaTime * MOVE_SPEED * 0.7f;
                    // The camera moves at 0.7 of the walk speed and stops at x = 392, independent
                    // of where the player stops.
                    if (v3.x >= 392f)
                        v3.x = 392f;

                    m_cameraLayer1.transform.localPosition = v3;
                }
                break;
            //-----------------------------------------------------------------------
            case ePleyType.Battle:
                // In battle the only movement is the knock-back started by SetDamage.
                UpdateBlow();
                break;
            //-----------------------------------------------------------------------
            case ePleyType.EnemyKilled:
                UpdateBlow();
                
                m_timerWait += deltaTime;
                // Once per second, the scene is searched for objects tagged ItemObject; the battle
                // ends only when none remain.
                if(m_timerWait >= 1.0f)
                {
                    m_timerWait = 0f;
                    // 보물이 없으르면...
                    GameObject[] obitems = GameObject.FindGameObjectsWithTag("ItemObject");
                    if(obitems == null || 0 == obitems.Length)
                    { 
                        SetOutBattle();
                    }
                }
                break;
            //-----------------------------------------------------------------------
            case ePleyType.OutBattle:
                {
                    Vector3 v3 = transform.localPosition;
                    // Walks out at 0.2 of the walk speed (80 units per second) while the
                    // next-stage fade runs.
                    v3.x += deltaTime * MOVE_SPEED * 0.2f;
                    this.transform.localPosition = v3;
                }
                break;
        }

        if(m_obStoreBuf != null)
        {
            SpriteTransform spTrans = m_render.GetSpriteTransform("Lleg");
            // Follows the left-leg sprite only while its y offset is above zero, so the effect
            // keeps its last spot otherwise. The fixed -5 and -20 shift it from the leg point.
            if (spTrans != null && spTrans.position.y > 0f)
            {
                Vector3 v3 = m_obStoreBuf.transform.localPosition;
                v3.x = this.transform.localPosition.x + spTrans.position.x - 5f;
                v3.y = this.transform.localPosition.y + spTrans.position.y - 20;
                m_obStoreBuf.transform.localPosition = v3;
            }
        }

        m_timerUpdate += Time.deltaTime;
        if (m_timerUpdate >= 1.0f)
        {
            m_timerUpdate = 0f;
            // The three keys line up with the SHOP_BUFF_STONE indices, the same pairing
            // StoneBuffCheck uses. Index 0 is the damage buff, 1 the health buff and 2 the gold
            // buff.
            string[] strShopKey = new string[]{"CggI_tXHmwoQAhAP",
                "CggI_tXHmwoQAhAQ",
                "CggI_tXHmwoQAhAR"};
            bool isDamageBuffOn = false;
            for (int i = 0; i < (int)ConstString.SHOP_BUFF_STONE.MAX; i++)
            {
                if (PlayerPrefs.HasKey(strShopKey[i]) == true)
                {
                    // The stored string is parsed as a long and compared with
                    // DateTime.Now.ToBinary(), so it has to hold a value in that same form; a
                    // non-numeric string makes long.Parse throw.
                    System.TimeSpan tsTimeDelta = GameDefine.Define.Instance.DeltaTime(long.Parse(PlayerPrefs.GetString(strShopKey[i])), System.DateTime.Now.ToBinary());
                    // A buff lasts 600 seconds (ten minutes). A negative span, as when the clock
                    // is set back, also removes the key.
                    if (tsTimeDelta.TotalSeconds > 600 || tsTimeDelta.TotalSeconds < 0)
                    {
                        PlayerPrefs.DeleteKey(strShopKey[i]);
                    }

                    if (i == (int)ConstString.SHOP_BUFF_STONE.DAMEGE_INC)
                    {
                        isDamageBuffOn = true;
                    }
                }

            }
            // The follow effect is removed once the damage key was missing in this pass.
            if (m_obStoreBuf != null && isDamageBuffOn == false)
            {
                Destroy(m_obStoreBuf);
                m_obStoreBuf = null;

            }

            // Marks the main panel labels for refresh once per second, so shown stats keep up with
            // expiring buffs.
            UIPanelMain._isNeedLabelUpdate = true;
        }

        // Called every unpaused frame, after the state step.
        UpdateBuffBlendColor();
    }

    private void UpdateBlow()
    {
        // Knock-back: while the timer set by SetDamage runs, the player slides left at 360 units
        // per second. At 0.2 s that is about 72 units, and then x snaps exactly to m_targetMove.
        if (m_timerBlow > 0f)
        {
            // atk blow timer
            float deltaTime = Time.deltaTime;

            Vector3 v3 = transform.localPosition;
            v3.x -= (MOVE_SPEED * deltaTime * 0.9f);

            m_timerBlow -= deltaTime;
            if (m_timerBlow <= 0f)
            {
                m_timerBlow = 0f;
                v3.x = m_targetMove;
            }

            this.transform.localPosition = v3;
        }
    }
    #region AnimController
    public void SetAnimDirectly(ePleyType eType, string strName)
    {
        // Sets current and pending together and raises m_animdirectly, so OnGUI replays the
        // animation even though the names already match. This restarts an animation within the
        // same state.
        m_changestate = m_currentstate = eType;
        m_changeanim = m_currentanim = strName;
        m_animdirectly = true;
    }

    public void SetAnim(ePleyType eType, string strName)
    {
        // A request for the state already current is ignored. Callers that need to repeat a state,
        // such as EndAttack and ChangeAnimation, reset m_currentstate to None first.
        if (eType != m_currentstate)
        {
            m_changestate = eType;
            m_changeanim = strName;
        }

        // Battle start refreshes the camera rest points, since the walk-in has moved the main
        // camera since Start.
        if (eType == ePleyType.Battle)
        {
            CameraShake._OriginCameraLayer00 = m_cameraLayer0.transform.localPosition;
            CameraShake._OriginCameraLayer01 = m_cameraLayer1.transform.localPosition;
        }
    }

    /// <summary>
    /// local coord's position 정보로 Player 정보 갱신
    /// </summary>
    public void Initialize()
    {
        // Resets everything a new stage needs; it runs from Start or the title callback and can
        // run again for later stages.
        m_timerWait = 0f;
        m_targetMove = TARGET_MOVE;
        // GEnemy.Instance must already exist here; StartAttack and EndAttack later rely on this
        // reference.
        m_obEnemy = GEnemy.Instance;

        // Wide enemies push the stop point left by half their extra width. For example, width 200
        // gives 500 - (200 - 120) * 0.5 = 460.
        if(m_obEnemy.GetRect().width > 120f)
        {
            m_targetMove -= (m_obEnemy.GetRect().width - 120f) * 0.5f;
        }

        gameObject.transform.localPosition = new Vector3(-475f, GameRuns.FLOOR);
        m_cameraLayer1.transform.localPosition = new Vector3(-198f, -668f, 10f);
        m_cameraLayer0.transform.localPosition = new Vector3(-2242f, -668f, 10f);

        // Setting current to idle makes sure the pending move name differs, so OnGUI plays the
        // walk.
        m_currentanim = GetAnimString("idle");

        SetAnim(ePleyType.Appearance, GetAnimString("move"));

        // Reset to zero at stage start; SetDamage sets it to 100 on death.
        UIEventListener._OnClickEnabledTime = 0f;

        StoneBuffCheck();
    }

    private void StoneBuffCheck()
    {
        // Each stored shop key restarts its matching buff display on the main panel.
        if (PlayerPrefs.HasKey("CggI_tXHmwoQAhAP") == true)
        {
            GameRuns.Instance.m_panelMain.m_obShopBuff.BeginStoreBuff((int)ConstString.SHOP_BUFF_STONE.DAMEGE_INC);
        }
        if (PlayerPrefs.HasKey("CggI_tXHmwoQAhAQ") == true)
        {
            GameRuns.Instance.m_panelMain.m_obShopBuff.BeginStoreBuff((int)ConstString.SHOP_BUFF_STONE.HP_INC);
        }
        if (PlayerPrefs.HasKey("CggI_tXHmwoQAhAR") == true)
        {
            GameRuns.Instance.m_panelMain.m_obShopBuff.BeginStoreBuff((int)ConstString.SHOP_BUFF_STONE.FIND_GOLD);
        }
    }

    void OnGUI()
    {
        if (m_anim != null)
        {
            // This code only changes the pending name, never the current one directly, so the two
            // differ exactly when a change is waiting.
            bool bChange = false;// changeanim 은 currentanim 보다 선행한다.
            if (m_changeanim != m_currentanim)
            {
                m_currentstate = m_changestate;
                m_currentanim = m_changeanim;

                bChange = true;

                // Refreshes all five skill buttons with the new state, which enables or disables
                // them.
                for(int i=0; i<5; i++) // 사용잘할 스킬 버튼 갱신
                    GameRuns.Instance.m_panelMain.m_obSkill[i].ChangeButtonEnable(i, m_currentstate);

            }
            else if (m_animdirectly == true)
            {
                bChange = true;
                m_animdirectly = false;
            }

            if (bChange)
            {
                m_anim.Stop();
                m_anim.Play(m_changeanim);
                m_isPlaying = true;
                // Only attack and skill clips are sped up. The speed is the attack-speed
                // multiplier times 0.8, so with no bonus the clip runs at 0.8.
                if (m_changeanim.Contains("attack") == true ||
                    m_changeanim.Contains("skill") == true)
                {
                    m_anim[m_changeanim].speed = GetLastAttackSpeed() * ATTSPEED_FACTOR;
                }
            }

            AnimationValidation();
        }
    }
    #endregion

    public void UpdateMaxHealthPoint(bool isCurHPAdd = true)
    {
        // The previous maximum is kept to find how much the new one grew.
        long lastHealthPoint = maxHealthPoint;
        maxHealthPoint = GetLastHealthPoint();

        // Only a rise in maximum HP heals. For example, a max of 1000 rising to 1200 with 900
        // current gives 1100. A drop in the maximum never lowers current HP here, even above the
        // new maximum.
        if (maxHealthPoint > lastHealthPoint && isCurHPAdd == true)
        {
            long offset = (maxHealthPoint - lastHealthPoint);
            healthPoint += offset;
            if (healthPoint > maxHealthPoint)
            {
                healthPoint = maxHealthPoint;
            }
        }
    }

    public void SetOutBattle()
    {
        // 적도 보물도 없으면 우리는 전투를 종료한다.
        SetAnimDirectly(ePleyType.OutBattle, GetAnimString("move"));

        // The coroutine is started by name on the main panel, so it runs on that object, not on
        // the player.
        GameRuns.Instance.m_panelMain.StartCoroutine("BeginFadeNextStage");
    }

    #region AccessFunc
    public Vector3 GetPosition()
    {
        // Adds the animation child's local offset to the player's own local position; both are
        // local, so the result is in the parent's space.
        return m_anim.gameObject.transform.localPosition + transform.localPosition;
    }

    public Vector3 GetUIPosition(string key)
    {
        // Projects a tagged object through the first GameRuns camera to viewport space, then back
        // out through the main camera. Any key whose tag is not in the scene makes FindWithTag
        // return null.
        Vector3 v3 = GameRuns.Instance.m_camera[0].WorldToViewportPoint(GameObject.FindWithTag(key).transform.position);
        return m_cameraLayer1.ViewportToWorldPoint(v3);
    }

    public string GetAnimString(string bstr)
    {
        // Builds clip names from the evolution level, such as level 3 with "idle" giving
        // "Char03idle". ChangeAnimation depends on this "CharNN" prefix.
        return string.Format("Char{0:00}{1}", GameDefine.Define._evolutionLv.Int, bstr);
    }
    #endregion

    #region AbilityData
    /// <summary>
    /// Attack-speed multiplier for one colleague. idnr is 1-based and indexes the skill table at
    /// idnr - 1, so 0 reads out of range. It uses the same 1 + percent * 0.01 * 0.8 form as the
    /// player.
    /// </summary>
    public float GetLastArmyAttackSpeed(int idnr)
    {
        float offset = 1f;

        float buff = 0f;

        foreach (GColleague gcoll in GameRuns.Instance.GetColleague)
        {
            buff += gcoll.GetBuffPoint(GameDefine.eBuffType.ArmyAttackSpeed);
        }

        if (SkillManager.Instance.isRunSkill(GameDefine.eBuffType.ArmyAttackSpeed) == true)
        {
            buff += Mathf.RoundToInt(SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.ArmyAttackSpeed) * 100);
        }

        // @ 공격속도 근위대장 액티브스킬 처리
        if (StaticData.SkillData.Instance.GetArrSkill[idnr - 1].BuffType == (int)GameDefine.eBuffType.ArmySelfAttackSpeed
            && SkillManager.Instance.isRunSkill(GameDefine.eBuffType.ArmySelfAttackSpeed) == true)
        {
            buff += Mathf.RoundToInt(SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.ArmySelfAttackSpeed) * 100);
        }

        // A colleague whose skill type is TabAttack gets a flat 260 percent while that skill runs.
        // Alone, that gives 1 + 260 * 0.01 * 0.8 = 3.08.
        if (StaticData.SkillData.Instance.GetArrSkill[idnr - 1].BuffType == (int)GameDefine.eBuffType.TabAttack
            && SkillManager.Instance.isRunSkill(GameDefine.eBuffType.TabAttack) == true)
        {
            buff += 260f;
        }

        buff += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.ArmyAttackSpeed);
        buff += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.ArmyAttackSpeed);

        // Negative totals are ignored, so the multiplier never drops below 1.
        if (buff > 0f)
        {
            offset += (buff) * 0.01f * ATTSPEED_FACTOR;
        }

        return offset;
    }

    /// <summary>
    /// Adds the attack-speed percent from ability slot 1, talent, colleagues, a running skill and
    /// both accessories. With isStateShow it returns that raw percent sum for display instead of
    /// the multiplier.
    /// </summary>
    public float GetLastAttackSpeed(bool isStateShow = false)
    {
        float offset = 1f;

        float buf_percent = 0f;

        // player 
        buf_percent += GameDefine.Define._abilityLv.At(1) * StaticData.AbilityData.Instance.GetArrAbility[1].UpdradePoint;
        if (GameDefine.Define._talent.Int > 0 && GameDefine.Define.Instance.GetTalentType() == GameDefine.eBuffType.AttackSpeed)
        {
            buf_percent += GameDefine.Define.Instance.GetTalentPoint();
        }
        if (GameRuns.Instance.GetColleague.Count > 0)
        {
            foreach (GColleague gcoll in GameRuns.Instance.GetColleague)
            {
                buf_percent += gcoll.GetBuffPoint(GameDefine.eBuffType.AttackSpeed);
            }
        }

        if (SkillManager.Instance.isRunSkill(GameDefine.eBuffType.AttackSpeed) == true)
        {
            buf_percent += Mathf.RoundToInt(SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.AttackSpeed) * 100);
        }

        buf_percent += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.AttackSpeed);
        buf_percent += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.AttackSpeed);

        if (isStateShow)
            return buf_percent;

        // Bonuses only ever raise speed; a zero or negative sum gives exactly 1.
        if (buf_percent > 0f)
        {
            offset += (buf_percent) * 0.01f * ATTSPEED_FACTOR;
        }

        return offset;
    }

    /// <summary>
    /// Normal hits start from the power of the attack level. Skill hits instead start from the
    /// action-skill power of _attSklLv and also add ability slot 9's percent, so the normal base
    /// plays no part in skill damage.
    /// </summary>
    public long GetLastAttackPoint(bool isSkill = false)
    {
        long param = 0;
        int buf_percent = 0;
        int buf_point = 0;

        param = GameRuns.Instance.GetAttackPowerFromLv(GameDefine.Define._attackLv.Int);

        StaticData.iEvolution iEv = StaticData.EvolutionData.Instance.GetArrEvolution[GameDefine.Define._evolutionLv.Int];
        buf_percent += iEv.AttackPoint.Int;

        if (GameDefine.Define._talent.Int > 0 && GameDefine.Define.Instance.GetTalentType() == GameDefine.eBuffType.Attack_Percent)
        {
            buf_percent += GameDefine.Define.Instance.GetTalentPoint();
        }

        if (GameRuns.Instance.GetColleague.Count > 0)
        {
            foreach (GColleague gcoll in GameRuns.Instance.GetColleague)
            {
                buf_percent += gcoll.GetBuffPoint(GameDefine.eBuffType.Attack_Percent);
                buf_point += gcoll.GetBuffPoint(GameDefine.eBuffType.Attack_Point);
            }
        }

        buf_point += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.Attack_Point);
        buf_point += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.Attack_Point);
        buf_percent += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.Attack_Percent);
        buf_percent += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.Attack_Percent);

        if (isSkill)
        {
            long skillExtra = GameRuns.Instance.GetActionSkillPowerFromLv(GameDefine.Define._attSklLv.Int);

            // This percent is added only on the skill path, so ability 9 affects skill hits alone.
            if (GameDefine.Define._abilityLv.At(9) > 0)
            {
                buf_percent += GameDefine.Define._abilityLv.At(9) * StaticData.AbilityData.Instance.GetArrAbility[9].UpdradePoint;
            }

            if (buf_percent > 0)
            {
                skillExtra += (long)(skillExtra * (buf_percent * 0.01f));
            }

            if (buf_point > 0)
            {
                skillExtra += buf_point;
            }

            skillExtra += GetLastAttackDPS(skillExtra);
            return skillExtra;
        }

        // For example, a base of 1000 with 50% and +20 flat gives 1000 + 500 + 20 = 1520. With the
        // damage shop key, GetLastAttackDPS then adds another 1520, for 3040.
        param += (long)(param * (buf_percent * 0.01f));
        param += buf_point;

        param += GetLastAttackDPS(param);

        return param;
    }

    /// <summary>
    /// Returns only the extra from final-damage bonuses, not the new total, so callers add it. The
    /// damage shop key gives 100%, which doubles a hit; with no bonus the extra is 0.
    /// </summary>
    private long GetLastAttackDPS(long point)
    {
        int percent = 0;

        if (PlayerPrefs.HasKey("CggI_tXHmwoQAhAP") == true)
        {
            percent += 100;
        }

        // 최종 데미지 증가 처리
        if (SkillManager.Instance.isRunSkill(GameDefine.eBuffType.FinalDamageIncrease) == true)
        {
            percent += (int)(SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.FinalDamageIncrease) * 100f);
        }

        if (GameDefine.Define._abilityLv.At(2) > 0)
        {
            percent += GameDefine.Define._abilityLv.At(2) * StaticData.AbilityData.Instance.GetArrAbility[2].UpdradePoint;
        }

        // The +0.5 rounds to the nearest whole point before truncating, so 1001 at 50% gives 501.
        point = (long)((point * (percent * 0.01f)) + 0.5f);
        return point;
    }

    public long GetLastHealthPoint()
    {
        long param = 0;
        int buf_percent = 0;
        int buf_point = 0;

        // Health starts from the health-level value; percents then scale it and flat points are
        // added last.
        param = GameRuns.Instance.GetHealthPointFromLv(GameDefine.Define._healthLv.Int);

        StaticData.iEvolution iEv = StaticData.EvolutionData.Instance.GetArrEvolution[GameDefine.Define._evolutionLv.Int];
        if (iEv.HealthPoint.Int > 0)
        {
            buf_percent += iEv.HealthPoint.Int;
        }

        if (GameDefine.Define._abilityLv.At(3) > 0)
        {
            buf_percent += GameDefine.Define._abilityLv.At(3) * StaticData.AbilityData.Instance.GetArrAbility[3].UpdradePoint;
        }

        if (GameDefine.Define._talent.Int > 0 && GameDefine.Define.Instance.GetTalentType() == GameDefine.eBuffType.Health_Percent)
        {
            buf_percent += GameDefine.Define.Instance.GetTalentPoint();
        }

        if (GameRuns.Instance.GetColleague.Count > 0)
        {
            foreach (GColleague gcoll in GameRuns.Instance.GetColleague)
            {
                buf_percent += gcoll.GetBuffPoint(GameDefine.eBuffType.Health_Percent);
                buf_point += gcoll.GetBuffPoint(GameDefine.eBuffType.Health_Point);
            }
        }

        // The health shop key adds 100%, doubling the base before flat points.
        if (PlayerPrefs.HasKey("CggI_tXHmwoQAhAQ") == true)
        {
            int shopBuf = 100;
            buf_percent += shopBuf;
        }

        if (SkillManager.Instance.isRunSkill(GameDefine.eBuffType.Health_Percent) == true)
        {
            buf_percent += Mathf.RoundToInt(SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.Health_Percent) * 100);
        }

        buf_point += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.Health_Point);
        buf_point += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.Health_Point);
        buf_percent += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.Health_Percent);
        buf_percent += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.Health_Percent);

        // For example, a base of 1000 with only the shop key gives 1000 + 1000 = 2000, then flat
        // colleague and accessory points are added.
        param += (long)((param * (buf_percent * 0.01f)) + 0.5f);
        param += buf_point;

        return param;
    }

    /// <summary>
    /// Returns the triangular number 1 + 2 + ... + lv, so level 3 gives 6 and level 10 gives 55. A
    /// level of 0 or less gives 0.
    /// </summary>
    public int GetHealthRestorePointFromAbility(int lv)
    {
        int okvalue = 0;
        float param = 1;
        float point = 0f;

        for (int i = 0; i < lv; i++)
        {
            point += param;
            param += 1f;
        }
        okvalue += Mathf.RoundToInt(point);

        return okvalue;
    }

    public int GetLastHealthRestorePoint()
    {
        int param = 0;

        if (GameDefine.Define._abilityLv.At(4) > 0)
        {
            param += GetHealthRestorePointFromAbility(GameDefine.Define._abilityLv.At(4));
        }
        if (GameDefine.Define._talent.Int > 0 && GameDefine.Define.Instance.GetTalentType() == GameDefine.eBuffType.HealthRegen)
        {
            param += GameDefine.Define.Instance.GetTalentPoint();
        }

        param += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.HealthRegen);
        param += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.HealthRegen);

        if (SkillManager.Instance.isRunSkill(GameDefine.eBuffType.HealthRegen) == true)
        {
            float skillValue = SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.HealthRegen);
            // The regen skill adds a share of the full maximum HP, recomputed here, not of current
            // HP; a 0.05 share of 2000 adds 100.
            param += Mathf.RoundToInt(GetLastHealthPoint() * skillValue);
        }

        return param;
    }

    public int GetLastCriticalPoint()
    {
        // Critical chance is a whole percent starting at 5, compared against Random.Range(0, 100)
        // in StartAttack.
        int okvalue = 5;
        if (GameDefine.Define._abilityLv.At(5) > 0)
        {
            okvalue += GameDefine.Define._abilityLv.At(5) * StaticData.AbilityData.Instance.GetArrAbility[5].UpdradePoint;
        }
        StaticData.iEvolution iEv = StaticData.EvolutionData.Instance.GetArrEvolution[GameDefine.Define._evolutionLv.Int];
        if (iEv.CriticalPoint.Int > 0)
        {
            okvalue += iEv.CriticalPoint.Int;
        }
        if (GameDefine.Define._talent.Int > 0 && GameDefine.Define.Instance.GetTalentType() == GameDefine.eBuffType.Critical_Percent)
        {
            okvalue += GameDefine.Define.Instance.GetTalentPoint();
        }

        if (GameRuns.Instance.GetColleague.Count > 0)
        {
            foreach (GColleague gcoll in GameRuns.Instance.GetColleague)
            {
                okvalue += gcoll.GetBuffPoint(GameDefine.eBuffType.Critical_Percent);
            }
        }

        if (SkillManager.Instance.isRunSkill(GameDefine.eBuffType.Critical_Percent) == true)
        {
            okvalue += Mathf.RoundToInt(SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.Critical_Percent) * 100);
        }

        okvalue += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.Critical_Percent);
        okvalue += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.Critical_Percent);

        return okvalue;
    }

    public float GetLastCriticalDamagePoint()
    {
        // Starts at 200 percent and is returned as a multiplier, so no bonus gives 2.0 and +50
        // gives 2.5.
        int okvalue = 200;
        if (GameDefine.Define._abilityLv.At(6) > 0)
        {
            okvalue += GameDefine.Define._abilityLv.At(6) * StaticData.AbilityData.Instance.GetArrAbility[6].UpdradePoint;
        }
        StaticData.iEvolution iEv = StaticData.EvolutionData.Instance.GetArrEvolution[GameDefine.Define._evolutionLv.Int];
        if (iEv.CriticalDamage.Int > 0)
        {
            okvalue += iEv.CriticalDamage.Int;
        }
        if (GameDefine.Define._talent.Int > 0 && GameDefine.Define.Instance.GetTalentType() == GameDefine.eBuffType.Critical_Damage)
        {
            okvalue += GameDefine.Define.Instance.GetTalentPoint();
        }

        if (GameRuns.Instance.GetColleague.Count > 0)
        {
            foreach (GColleague gcoll in GameRuns.Instance.GetColleague)
            {
                okvalue += gcoll.GetBuffPoint(GameDefine.eBuffType.Critical_Damage);
            }
        }

        if (SkillManager.Instance.isRunSkill(GameDefine.eBuffType.Critical_Damage) == true)
        {
            okvalue += Mathf.RoundToInt(SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.Critical_Damage) * 100);
        }

        okvalue += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.Critical_Damage);
        okvalue += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.Critical_Damage);

        return okvalue * 0.01f;
    }

    /// <summary>
    /// Dodge chance in whole percent; SetDamage dodges when Random.Range(0, 100) is below it, so
    /// 100 or more dodges every hit.
    /// </summary>
    public int GetLastAVoidPoint()
    {
        int okvalue = 0;

        if (SkillManager.Instance.isRunSkill(GameDefine.eBuffType.Avoid_Percent) == true)
        {
            okvalue += (int)(SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.Avoid_Percent) * 100);
        }

        if (GameDefine.Define._talent.Int > 0 && GameDefine.Define.Instance.GetTalentType() == GameDefine.eBuffType.Avoid_Percent)
        {
            okvalue += GameDefine.Define.Instance.GetTalentPoint();
        }

        if (GameRuns.Instance.GetColleague.Count > 0)
        {
            foreach (GColleague gcoll in GameRuns.Instance.GetColleague)
            {
                okvalue += gcoll.GetBuffPoint(GameDefine.eBuffType.Avoid_Percent);
            }
        }

        okvalue += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.Avoid_Percent);
        okvalue += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.Avoid_Percent);

        return okvalue;
    }

    public int GetLastRebirthSealCount()
    {
        // Seal count for the stage after the current one, taken from GameRuns.
        int okvalue = GameRuns.Instance.GetTakeSealCount(GameDefine.Define._stage.Int + 1);

        int param = 0;

        okvalue += Mathf.RoundToInt(okvalue * (param * 0.01f));
        return okvalue;
    }

    /// <summary>
    /// Extra gold share after a kill, as a fraction, where 100 percent gives 1.0. Callers can leave
    /// out the gold shop key with isApplyShopGoldBuf set to false.
    /// </summary>
    public float GetLastCoinIncreaseAfterEnemyKill(bool isApplyShopGoldBuf = true)
    {
        int okvalue = 0;

        if (GameDefine.Define._talent.Int > 0 && GameDefine.Define.Instance.GetTalentType() == GameDefine.eBuffType.ObtainGold_Percent)
        {
            okvalue += GameDefine.Define.Instance.GetTalentPoint();
        }

        if (GameRuns.Instance.GetColleague.Count > 0)
        {
            foreach (GColleague gcoll in GameRuns.Instance.GetColleague)
            {
                okvalue += gcoll.GetBuffPoint(GameDefine.eBuffType.ObtainGold_Percent);
            }
        }

        if (isApplyShopGoldBuf == true && PlayerPrefs.HasKey("CggI_tXHmwoQAhAR") == true)
        {
            int shopGoldBuf = 100;
            okvalue += shopGoldBuf;
        }

        okvalue += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.ObtainGold_Percent);
        okvalue += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.ObtainGold_Percent);

        return okvalue * 0.01f;
    }

    /// <summary>
    /// Only the gold shop key counts here: 1.0 while it is stored, else 0.
    /// </summary>
    public float GetLastQuestRewardGoldIncrease()
    {
        int okvalue = 0;
        if (PlayerPrefs.HasKey("CggI_tXHmwoQAhAR") == true)
        {
            int shopGoldBuf = 100;
            okvalue += shopGoldBuf;
        }

        return okvalue * 0.01f;
    }

    public int GetLastColleagueLv(int idnr)
    {
        // The stored colleague level is reduced by one before accessory bonuses are added, and the
        // result is floored at 0. For example, stored level 1 with no bonus gives 0. idnr is
        // 1-based.
        int okvalue = GameDefine.Define._armyLv.At(idnr - 1) - 1 + GetLastColleagueLvAdd();
        if (okvalue < 0)
        {
            okvalue = 0;
        }
        return okvalue;
    }

    public int GetLastColleagueLvAdd()
    {
        int param = 0;

        param += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._pendant.Int, GameDefine.eBuffType.ColleagueLvAdd);
        param += AccessoryManager.Instance.GetItemBuffPoint(GameDefine.Define._ring.Int, GameDefine.eBuffType.ColleagueLvAdd);

        return param;
    }
    #endregion

    public void SetDamage(long p)
    {
        // A dead player takes no further hits, which also keeps the death path from running twice.
        if (healthPoint <= 0L)
        {
            return;
        }

        // The hurt sound plays before the dodge roll, so it is heard on dodged hits too.
        GameRuns.Instance.play_wave("damage00", false);

        // 더해진 회피률 
        int avoid = GetLastAVoidPoint();
        if (Random.Range(0, 100) < avoid)
        {
            GameRuns.Instance.CreateGameObject("Prefabs/Missef", Instance.GetPosition(), Vector3.one);
            return;
        }

        if (SkillManager.Instance.isRunSkill(GameDefine.eBuffType.DamageBuff) == true)
        {
            float skillValue = SkillManager.Instance.GetSkillBufPercent(GameDefine.eBuffType.DamageBuff);
            // The damage-reducing skill removes a fraction of the hit; a fraction above 1 would go
            // negative, so the hit is clamped to 0.
            p -= (long)(p * skillValue);
            if (p < 0L) { p = 0L; }
        }

        long lastHealthPoint = healthPoint;
        healthPoint -= p;
        GameRuns.Instance.m_cameraShake.PlayObjectShake(GetMainCamera, GetLayerCamera0, 1);

        // Death clamps HP at 0, queues the die animation (whose end event calls EndDied), sets the
        // UI click time to 100, and adds one to the Dieonetime achievement.
        if (healthPoint <= 0L)
        {
            healthPoint = 0L;
            SetAnim(ePleyType.Died, GetAnimString("die"));
            UIEventListener._OnClickEnabledTime = 100f;

            AchievementManager.Instance.IncrementAchievement(Trollpants.CloudOnce.CloudIDs.AchievementIDs.Dieonetime, 1);
        }
        else
        {
            // @ 50% 남은 경우 나레이션 체크 
            if (lastHealthPoint > (maxHealthPoint / 2) && healthPoint < (maxHealthPoint / 2))
            {
                StaticData.SpeechEvent.Instance.CheckHealthPointEvent();
            }

            // Knock-back and the damage effect start only when no knock-back is running. The slide
            // is skipped during a skill animation, but the effect still appears.
            if (m_timerBlow == 0)
            {
                if (m_currentanim.Contains("skill") == false)
                    m_timerBlow = 0.20f;

                Vector3 ofset = GetPosition();
                ofset.y += 35f;

                GameRuns.Instance.CreateGameObject("Prefabs/Herodamage", ofset, Vector3.one);
            }
        }

        //hp update
        GameRuns.Instance.m_panelMain.SetLabelUpdate();
    }

    public void ChangeAnimation()
    {
        // The old animation object's offset and scale are kept so the new prefab takes its place
        // exactly.
        Vector3 v3p = m_anim.transform.localPosition;
        Vector3 v3s = m_anim.transform.localScale;

        // The old object is destroyed at once, not at frame end, so nothing can reach its sprite
        // in between.
        DestroyImmediate(m_anim.gameObject);

        // Loads the body prefab for the current evolution level, such as "Prefabs/Player03", and
        // names it "Content" under the player.
        string _file = string.Format("Prefabs/Player{0:00}", GameDefine.Define._evolutionLv.Int);
        GameObject go = Instantiate(Resources.Load(_file)) as GameObject;
        go.name = "Content";

        go.transform.parent = gameObject.transform;
        go.transform.localPosition = v3p;
        go.transform.localScale = v3s;

        m_anim = go.GetComponent<SpriteAnimation>();
        m_render = m_anim.gameObject.GetComponent<EasyMotion2D.SpriteRenderer>();

        //change animation
        if (m_currentanim != null && m_currentanim.Length > 1)
        {
            string strOld = string.Format("Char{0:00}", GameDefine.Define._evolutionLv.Int - 1);
            string strNew = string.Format("Char{0:00}", GameDefine.Define._evolutionLv.Int);
            string strRep = m_currentanim.Replace(strOld, strNew);
            ePleyType eType = m_currentstate;

            // Clearing state and both names makes SetAnim accept the same state and lets OnGUI see
            // a change, so the remapped clip plays on the new object.
            m_currentstate = ePleyType.None;
            m_changeanim = m_currentanim = string.Empty;

            SetAnim(eType, strRep);
        }
    }

    public void onClickActionSkill()
    {
        // 기존의 처리 방식보다는 조금 다르게 접근해본다...
        if (m_currentstate == ePleyType.Battle)
        {
            m_isSkillAtk = true;
            SetAnimDirectly(m_currentstate, GetAnimString("skill00"));
        }
    }

    #region 이벤트 콜백
    /// <summary>
    /// Animation event at the hit frame; it rolls variance and critical, shows damage, hits the
    /// enemy and spawns effects.
    /// </summary>
    void StartAttack(SpriteAnimationEvent e)
    {
        if (GameDefine.Define._isPause == true)
            return;

        GameRuns.Instance.play_wave("attack" + m_attindex.ToString("D2"), false);

        long dmg = GetLastAttackPoint(m_isSkillAtk);

        // cirtical damage check
        int critPercent = GetLastCriticalPoint();

        // Only normal hits are stored in attPoint, so a skill hit leaves the last normal value in
        // place.
        if (m_isSkillAtk == false)
        {
            attPoint = dmg;
        }

        // 데미지 +- 범위
        double fRate = (dmg > 10000L) ? 0.05 : 0.1;
        long iRandDmg = (long)((dmg * fRate) + 0.5d);
        if (iRandDmg < 4)
            iRandDmg = 4;
        iRandDmg = UnityEngine.Random.Range(1, int.MaxValue) % iRandDmg;

        // 부호 
        if (UnityEngine.Random.Range(0, 100) > 50)
            iRandDmg *= -1;

        dmg += iRandDmg;

        // Variance can push small hits below 1, so every hit deals at least 1.
        if (dmg < 1L)
        {
            dmg = 1L;
        }

        bool isCritical = false;
        bool isSuperCritical = false;
        if (critPercent > 0 && Random.Range(0, 100) < critPercent)
        {
            isCritical = true;
            // A tenth of critical hits are super criticals, which double the already multiplied
            // damage. With the base 2.0 multiplier that makes 4 times the damage.
            isSuperCritical = (Random.Range(0, 100) < 10);

            float critMultiplier = GetLastCriticalDamagePoint();
            dmg = (long)(dmg * critMultiplier);

            if (isSuperCritical == true)
            {
                dmg *= 2;
                GameRuns.Instance.play_wave("supercriti", false);
            }
        }
        if (isCritical == true)
        {
            UIPanelEffect.Instance.CreateDamageFont01(dmg, isSuperCritical);
        }
        else
        {
            UIPanelEffect.Instance.CreateDamageFont00(dmg);
        }

        
        int killed = m_obEnemy.SetDamage(dmg, true);
        // When the enemy's SetDamage returns zero or less, a coin may drop: 5% of the time, or 10%
        // with the gold shop key, worth half the stage coin value.
        if (killed <= 0)
        {
            int coinDropPercent = (PlayerPrefs.HasKey("CggI_tXHmwoQAhAR") == true) ? 10 : 5;
            if (UnityEngine.Random.Range(0, 100) < coinDropPercent)
            {
                // 돈 
                int param = Mathf.RoundToInt(GameRuns.Instance.GetCoinValue(GameDefine.Define._stage.Int) * 0.5f);
                GameRuns.Instance.CreateCoin(param, 1);
            }
        }

        // 타격 이퍼엑트
        Vector3 ofset = GetPosition();
        // 오른쪽 팔로 이동
        ofset.x += (80f + Random.Range(0, 40));
        ofset.y += (80f + Random.Range(0, 40));

        // The hit effect is chosen by the attack index, so m_obHitef needs at least three entries.
        GameObject hitEffectPrefab = GameRuns.Instance.m_obHitef[m_attindex];
        GameObject go = GameObject.Instantiate(hitEffectPrefab);
        go.transform.localPosition = ofset;
        go.transform.localScale = Vector3.one;

        if (m_isSkillAtk == true)
        {
            GameRuns.Instance.m_cameraShake.PlayObjectShake(GetMainCamera, GetLayerCamera0, 2);
            GameRuns.Instance.play_wave("skill_hero", false);
        }

        // The flag is cleared at the end of the hit, so the next hit is normal unless the skill is
        // clicked again.
        m_isSkillAtk = false;
    }

    /// <summary>
    /// Animation event at the end of an attack clip; it picks what runs next.
    /// </summary>
    void EndAttack(SpriteAnimationEvent e)
    {
        // @ offset 변경  몸체 스킬 시전 추가 
        if (m_isSkillAtk == true)
            return;

        // A reserved action skill takes over at the end of the attack. The current name is cleared
        // and the animation stopped before firing skill slot 4.
        if (m_isReservedActionSkill == true)
        {
            m_currentanim = string.Empty;
            m_anim.Stop();

            m_isReservedActionSkill = false;

            SkillManager.Instance.onClickSkill(4);

            return;
        }

        // State is reset to None so SetAnim accepts Battle again for the next swing.
        m_currentstate = ePleyType.None;
        m_currentanim = string.Empty;

        // A living enemy gets another random attack variant. Otherwise the player idles in
        // EnemyKilled, where Update waits for the items to be gone before leaving.
        if (m_obEnemy.healthPoint > 0L)
        {
            m_attindex = Random.Range(0, 3);
            SetAnim(ePleyType.Battle, GetAnimString("attack") + m_attindex.ToString("D2"));
        }
        else
        {
            SetAnim(ePleyType.EnemyKilled, GetAnimString("idle"));
        }
    }

    /// <summary>
    /// Animation event at the end of the die clip; it starts the death fade on the main panel.
    /// </summary>
    void EndDied(SpriteAnimationEvent e)
    {
        GameRuns.Instance.m_panelMain.StartCoroutine("BeginFadePlayerDied");
    }
    #endregion
}
