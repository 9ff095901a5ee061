/*
 * The main in-game HUD: it wires the tab and button clicks, keeps the currency, floor and HP
 * labels current, and runs the stage changes (next floor, death, rebirth) as fade coroutines. It
 * owns the list of current missions and saves it to PlayerPrefs as encrypted JSON after each
 * change to that list. A timestamp saved on pause or quit is read back on resume or enable and
 * turned into an offline coin reward that Update spawns one coin at a time. Other code asks for a
 * label refresh by setting the static _isNeedLabelUpdate flag, which the next Update consumes.
 * Per-second HP regeneration, coin spawning and the heal tutorial timer all stop while
 * GameDefine.Define._isPause is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPanelMain : MonoBehaviour
{
    /// <summary>
    /// Each value is also an index into m_btnTab and m_panelList, so the order must match the
    /// inspector arrays; Count is the number of tabs and is used as a loop bound.
    /// </summary>
    public enum eContentsType
    {
        Quest = 0,
        Evolution,
        Abillity,
        Colleague,
        Shop,

        Count,
    }

    /// <summary>
    /// Any code may set this to true; the next Update clears it and calls SetLabelUpdate once, so
    /// several requests in one frame cause a single refresh.
    /// </summary>
    public static bool _isNeedLabelUpdate = false;

    /// <summary>
    /// Indexed by eContentsType; Awake wires elements 0 to 4, so the array needs at least five
    /// buttons.
    /// </summary>
    [SerializeField] GameObject[] m_btnTab;
    [SerializeField] GameObject m_btnNoticQuest;
    [SerializeField] GameObject m_btnReturnGame;
    [SerializeField] GameObject m_btnStateShow;
    [SerializeField] GameObject m_btnAccessory;
    [SerializeField] GameObject m_btnOption;
    public UISkillButton[] m_obSkill;

    public GameObject m_obAccessoryNotic;

	public GameObject m_obTouchWall;
    public GameObject m_btnQueryInventory;
    public UIShopBuff m_obShopBuff;

    /// <summary>
    /// Entries are read, changed and written back by index, and the whole list is saved through
    /// SaveMissionData after each change.
    /// </summary>
    List<GameDefine.iMission> m_arrCurrentQuest = new List<GameDefine.iMission>();
    eContentsType m_tabSelected = eContentsType.Quest;

    [SerializeField] UIScrollView[] m_panelList;
    [SerializeField] GameObject m_obReturnGold;
    [SerializeField] GameObject[] m_obSoulGage;

    [SerializeField] UILabel m_strGameMoney;
    [SerializeField] UILabel m_strStoneNum;

    [SerializeField] UISlider m_sliderEnemyHP;
    [SerializeField] UILabel m_strEnemyHP;
    [SerializeField] UILabel m_strEnemyName;

    [SerializeField] UISlider m_sliderPlayerHP;
    [SerializeField] UILabel m_strPlayerHP;
    [SerializeField] UILabel m_strPlayerName;

    [SerializeField] UILabel m_strAttPoint;
    [SerializeField] UILabel m_strHPPoint;

    [SerializeField] Animation m_animEnemyHP;

    [SerializeField] UILabel m_strFloor;
    [SerializeField] UILabel m_strSealCount;

    [SerializeField] UISprite m_sprArbeit;

    [SerializeField] GameObject m_obNewQuestNotic;
    [SerializeField] GameObject m_obHealTutorial;

    /// <summary>
    /// Starts at 2 so the first stage clear shows the quest notice; after that it is reset to 0 and
    /// the notice appears on every second clear.
    /// </summary>
    int m_noticcount = 2;

    float m_timerAutoRestoreHealthPoint = 0;
    /// <summary>
    /// Gold for each return coin; it stays 0 until onClickReturnGame sets it, so Update spawns no
    /// coins before that click.
    /// </summary>
    long m_arbeitGold = 0;
    /// <summary>
    /// Number of return coins still to spawn, from the offline time and capped at 100.
    /// </summary>
    int m_arbeitCoinCount = 0;
    float m_timerArbeitCoin = 0f;
    /// <summary>
    /// Counts up even while paused; onClickTab uses it to space full-page ads 900 seconds apart.
    /// </summary>
    float m_timerRuntime = 0f;
    float m_timerHealTutorial = 0;

    public List<GameDefine.iMission> CurrentQuest { get { return m_arrCurrentQuest; } }

    public eContentsType CurrentTab { get { return m_tabSelected; } }

    void OnApplicationQuit()
    {
        SaveGameReturnPrefs();
    }

    /// <summary>
    /// Going to background saves the timestamp and pauses the BGA; coming back recomputes the
    /// offline reward from that timestamp.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SaveGameReturnPrefs();
            AudioManager.Instance.PauseBGA();
        }
        else
        {
            ReadGameReturnPrefs();
        }
    }

    /// <summary>
    /// Click handlers are registered here, before Start runs, so the buttons respond from the first
    /// frame.
    /// </summary>
    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnTab[0], onClickTab);
        GameDefine.Define.Instance.AddClickEventListener(m_btnTab[1], onClickTab);
        GameDefine.Define.Instance.AddClickEventListener(m_btnTab[2], onClickTab);
        GameDefine.Define.Instance.AddClickEventListener(m_btnTab[3], onClickTab);
        GameDefine.Define.Instance.AddClickEventListener(m_btnTab[4], onClickTab);

        GameDefine.Define.Instance.AddClickEventListener(m_btnStateShow, onClickShowState);
        GameDefine.Define.Instance.AddClickEventListener(m_btnNoticQuest, onClickNoticQuest);
        GameDefine.Define.Instance.AddClickEventListener(m_btnReturnGame, onClickReturnGame);
        GameDefine.Define.Instance.AddClickEventListener(m_btnAccessory, onClickAccessory);
        GameDefine.Define.Instance.AddClickEventListener(m_btnOption, onClickOption);

        GameDefine.Define.Instance.AddClickEventListener(m_btnQueryInventory, onClickQueryInventoryConsume);
    }

    /// <summary>
    /// Saved missions are loaded first, and a main mission is created only when none were loaded;
    /// with the default argument CreateMainMission adds data only and no list entry.
    /// </summary>
    void Start()
    {
		
        ReadMissionData();

        if (m_arrCurrentQuest.Count == 0)
        {
            CreateMainMission();
        }

        ChangeTabSelect(m_tabSelected);
        SetLabelUpdate();

        SkillManager.Instance.initialize();
        EnableSoulGage();
    }

    void OnEnable()
    {
        ReadGameReturnPrefs();
    }

    void ReadGameReturnPrefs()
    {
        if (AudioManager.Instance.isBGAOpend()) AudioManager.Instance.ResumeBGA();
        CalculationReturnGameGold();
    }

    void SaveGameReturnPrefs()
    {
        // The time is stored as the string form of DateTime.ToBinary, which
        // CalculationReturnGameGold parses back with long.Parse.
        PlayerPrefs.SetString("CggI_tXHmwoQAhBD", System.DateTime.Now.ToBinary().ToString());
        GameDefine.Define.Instance.save_information();
    }

    /// <summary>
    /// Looks at the evolution entry after the current one, clamped to the last entry, and shows the
    /// gauge object whose index matches how many of its three soul types are set. Example: with 5
    /// entries, level 3 reads entry 4 and level 4 also reads entry 4; an entry with two soul types
    /// above 0 shows only m_obSoulGage[1], and one with none hides all three.
    /// </summary>
    public void EnableSoulGage()
    {
        int nowEvolution = GameDefine.Define._evolutionLv.Int + 1;
        if (nowEvolution >= StaticData.EvolutionData.Instance.GetArrEvolution.Count)
        {
            nowEvolution = StaticData.EvolutionData.Instance.GetArrEvolution.Count - 1;
        }

        int cntSoul = 0;
        StaticData.iEvolution evo = StaticData.EvolutionData.Instance.GetArrEvolution[nowEvolution];
        if (evo.Soul1Type > 0) cntSoul++;
        if (evo.Soul2Type > 0) cntSoul++;
        if (evo.Soul3Type > 0) cntSoul++;

        m_obSoulGage[0].SetActive(cntSoul == 1);
        m_obSoulGage[1].SetActive(cntSoul == 2);
        m_obSoulGage[2].SetActive(cntSoul == 3);

        // Every active UISoulGage is re-initialised so it picks up the new evolution entry.
        UISoulGage[] arr = (UISoulGage[])(FindObjectsOfType(typeof(UISoulGage)));
        foreach (UISoulGage gage in arr)
        {
            gage.initialize();
        }
    }

    /// <summary>
    /// Returns early while the return button is shown, so a pending reward is not recomputed. Each
    /// full 300 seconds away gives one coin, capped at 100. Example: 3600 seconds gives 12 coins;
    /// 36000 seconds would give 120 and is capped to 100, which also picks the "arbeitgold" sprite.
    /// Less than 300 seconds leaves the count and button unchanged. The key is not removed here;
    /// onClickReturnGame removes it.
    /// </summary>
    void CalculationReturnGameGold()
    {
        if (m_btnReturnGame.activeSelf) return;

        if (PlayerPrefs.HasKey("CggI_tXHmwoQAhBD"))
        {
            long lBeforeSaveGameTime = long.Parse(PlayerPrefs.GetString("CggI_tXHmwoQAhBD"));
            System.TimeSpan deltaTime = GameDefine.Define.Instance.DeltaTime(lBeforeSaveGameTime, System.DateTime.Now.ToBinary());
            if (deltaTime.TotalSeconds >= 300)
            {
                m_arbeitCoinCount = (int)(deltaTime.TotalSeconds / 300);
                if (m_arbeitCoinCount >= 100) m_arbeitCoinCount = 100;
                if (m_arbeitCoinCount > 0)
                {
                    m_btnReturnGame.SetActive(true);
                    m_sprArbeit.spriteName = m_arbeitCoinCount >= 100 ? "arbeitgold" : "arbeitgold00";
                }
            }
        }
    }

    void Update()
    {
        if (_isNeedLabelUpdate)
        {
            _isNeedLabelUpdate = false;
            SetLabelUpdate();
        }

        if (!GameDefine.Define._isPause)
        {
            // One-second regeneration tick; the timer resets to 0, so any overshoot past one
            // second is dropped.
            m_timerAutoRestoreHealthPoint += Time.smoothDeltaTime;
            if (m_timerAutoRestoreHealthPoint >= 1)
            {
                m_timerAutoRestoreHealthPoint = 0;
                AutoRestoreHealthPoint();
            }

            // Coins spawn only after onClickReturnGame has set m_arbeitGold; one coin every 0.06
            // s, so 12 coins take about 0.72 s. Each coin is a clone of m_obReturnGold under the
            // same parent and is given the same gold value.
            if (m_arbeitCoinCount > 0 && m_arbeitGold > 0)
            {
                m_timerArbeitCoin += Time.deltaTime;
                if (m_timerArbeitCoin >= 0.06f)
                {
                    m_timerArbeitCoin = 0f;
                    GameObject coin = GameObject.Instantiate(m_obReturnGold);
                    coin.SetActive(true);
                    coin.transform.parent = m_obReturnGold.transform.parent;
                    coin.transform.localPosition = Vector3.zero;
                    coin.transform.localScale = Vector3.one;
                    ContentReturnCoin contentReturnCoin = coin.GetComponent<ContentReturnCoin>();
                    contentReturnCoin.initialize(m_arbeitGold);
                    // After the last coin the gold is zeroed, the button hidden and the game
                    // saved, which ends the spawning.
                    if (--m_arbeitCoinCount <= 0)
                    {
                        m_arbeitGold = 0;
                        m_btnReturnGame.SetActive(false);
                        GameDefine.Define.Instance.save_information();
                    }
                }
            }

            // Hides the heal tutorial when the 5-second timer set by EnableHealTutorial runs out.
            if (m_timerHealTutorial > 0f)
            {
                m_timerHealTutorial -= Time.deltaTime;
                if (m_timerHealTutorial <= 0f)
                {
                    m_timerHealTutorial = 0;
                    m_obHealTutorial.SetActive(false);
                }
            }
        }

        // Kept outside the pause check, so paused time also counts toward the ad interval.
        m_timerRuntime += Time.deltaTime;
    }

    /// <summary>
    /// The maximum is refreshed from GetLastHealthPoint before each tick, so stat changes apply to
    /// regeneration right away. Only a living player (HP above 0) whose HP differs from the maximum
    /// changes; HP above the maximum is also brought down to it by the clamp. The HP slider and
    /// label are updated only when this happens.
    /// </summary>
    void AutoRestoreHealthPoint()
    {
        GPlayer plr = GPlayer.Instance;

        if (plr != null)
        {
			plr.maxHealthPoint = plr.GetLastHealthPoint();
            long maxHp = plr.maxHealthPoint;
            if (plr.healthPoint > 0 && maxHp != plr.healthPoint)
            {
                // Auto Regen
                plr.healthPoint += plr.GetLastHealthRestorePoint();
                if (plr.healthPoint >= maxHp) plr.healthPoint = maxHp;

                // Update UI
                m_sliderPlayerHP.value = (float)plr.healthPoint / maxHp;
                m_strPlayerHP.text = string.Format("{0}/{1}", plr.healthPoint, maxHp);
            }
        }
    }

    public void SetEnemyHPSlider(GEnemy eb)
    {
        // The slider takes the remaining fraction, e.g. 250 of 1000 HP gives 0.25.
        m_sliderEnemyHP.value = (float)eb.healthPoint / eb.maxHealthPoint;
        m_strEnemyHP.text = eb.healthPoint + "/" + eb.maxHealthPoint;
    }

    public void SetEnemyName(string strName)
    {
        m_strEnemyName.text = strName;
    }

    /// <summary>
    /// Stop before Play restarts the animation from its start even if it is still running;
    /// BeginFadeNextStage calls this by name through Invoke.
    /// </summary>
    void AppearEnemyHPEnemy()
    {
        m_animEnemyHP.Stop();
        m_animEnemyHP.Play();
    }

    void InvokeHideNewQuest()
    {
        m_obNewQuestNotic.SetActive(false);
    }

    //////////////////////////////////////////////////////////////
    // FadeBackground Control and Next Stage

    IEnumerator BeginFadeNextStage()
    {
        // All the work runs only when the player state is OutBattle; otherwise the coroutine just
        // waits for the end of the frame.
        GPlayer plr = GPlayer.Instance;
        if (plr.currentState == GPlayer.ePleyType.OutBattle)
        {
            GameDefine.Define.Instance.SendCoinAchievement();

            // The last killed enemy counts as a big boss when its static data has Type 2; an id
            // missing from the enemy table counts as a normal enemy.
            bool isBigBoss = false;
            if (StaticData.EnemyData.Instance.GetArrEnemy.ContainsKey(GEnemy._KilledEnemyIdnr))
            {
                StaticData.iEnemy enemy = StaticData.EnemyData.Instance.GetArrEnemy[GEnemy._KilledEnemyIdnr];
                if (enemy.Type == 2) isBigBoss = true;
            }

            UISprite fade = isBigBoss ? UIPanelForeground.Instance.FadeBackgroundWhite : UIPanelForeground.Instance.FadeBackgroundBlackTop;
            fade.alpha = 0;
            fade.gameObject.SetActive(true);
            // The alpha steps every 0.05 s: white goes up by 0.07 (15 steps, about 0.75 s) and
            // black by 0.15 (7 steps, about 0.35 s); the clamp stops it at exactly 1.
            float fadeAddTime = isBigBoss ? 0.07f : 0.15f;
            while (fade.alpha < 1.0f)
            {
                yield return new WaitForSeconds(0.05f);
                fade.alpha += fadeAddTime;
                if (fade.alpha >= 1.0f) fade.alpha = 1.0f;
            }

            GameRuns.Instance.play_wave("step01", false);

            // Clear
            m_animEnemyHP.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(isBigBoss ? 1.0f : 0.2f);

            // The stage is advanced before the achievement, leaderboard and save calls. The
            // leaderboard gets stage + 1, the same floor number SetLabelUpdate shows.
            GameDefine.Define._stage.Int = GameDefine.Define._stage.Int + 1;
            AchievementManager.Instance.IncrementAchievement(Trollpants.CloudOnce.CloudIDs.AchievementIDs.arrivedonthe50thfloor, GameDefine.Define._stage.Int, true);
            Trollpants.CloudOnce.Leaderboards.HighestStage.SubmitScore(GameDefine.Define._stage.Int + 1);

            GameDefine.Define.Instance.save_information();

            // A big boss clears the side quests. At stage 1000 the ending scene loads unless the
            // "GameEnding" key exists, and yield break skips building the next stage.
            if (isBigBoss)
            {
                ResetQuestMenu();

                // Game Ending
                if (GameDefine.Define._stage.Int == 1000)
                {
                    if (!PlayerPrefs.HasKey("GameEnding"))
                    {
                        Application.LoadLevel("GameEnding");
                        yield break;
                    }
                }
            }

            // Next Stage
            GameRuns.Instance.CreateEnemy();
            // The enemy, player, colleague positions and landscape are rebuilt while the screen is
            // fully faded.
            plr.Initialize();
            foreach (GColleague col in GameRuns.Instance.GetColleague) col.initPosition();

            GameRuns.Instance.CreateLandscape();

            // Fades back out with the same step used for the fade in.
            while (fade.alpha > 0.0f)
            {
                yield return new WaitForSeconds(0.05f);
                fade.alpha -= fadeAddTime;
                if (fade.alpha <= 0.0f) fade.alpha = 0.0f;
            }
            fade.gameObject.SetActive(false);
            _isNeedLabelUpdate = true;
            Invoke("AppearEnemyHPEnemy", 0.5f);

            // Pre-increment: a count of 1 becomes 2 and shows the notice, then it restarts from 0.
            if ((++m_noticcount) >= 2)
            {
                m_noticcount = 0;
                ShowQuestNotic(true);
            }

            int currentStage = GameDefine.Define._stage.Int;
            // Every 50th stage (50, 100, ...) asks for a review while _isReviewed is 0; stage 0 is
            // excluded.
            if (currentStage > 0 && (currentStage % 50) == 0)
            {
                if (GameDefine.Define._isReviewed.Int == 0)
                {
                    UIPanelReviewAsk panelAsk = GameRuns.Instance.GetPanel(GameRuns.ePanelType.ReviewAsk) as UIPanelReviewAsk;
                    panelAsk.Show();
                }
            }
            // After a big boss the new-quest notice shows for 8 seconds, then InvokeHideNewQuest
            // hides it.
            if (isBigBoss)
            {
                m_obNewQuestNotic.SetActive(true);
                Invoke("InvokeHideNewQuest", 8f);
            }
            UIPanelForeground.Instance.CheckNoticRebirth();

            // Stage + 1 is passed, matching the floor number shown to the player.
            StaticData.SpeechEvent.Instance.CheckFirstStageEnterEvent(GameDefine.Define._stage.Int + 1);
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Plays the died speech, waits 5 seconds, fades to white in 0.04 steps every 0.04 s (about 1
    /// s), then resets the run to the start of its ten-stage block.
    /// </summary>
    public IEnumerator BeginFadePlayerDied()
    {
        StaticData.SpeechEvent.Instance.CheckDiedEvent();

        yield return new WaitForSeconds(5);

        UISprite fade = UIPanelForeground.Instance.FadeBackgroundWhite;
        fade.gameObject.SetActive(true);
        while (fade.alpha < 1.0f)
        {
            yield return new WaitForSeconds(0.04f);
            fade.alpha += 0.04f;
            if (fade.alpha >= 1.0f) fade.alpha = 1.0f;
        }

        yield return new WaitForSeconds(1.0f);

        // Integer division rounds the stage down to a multiple of 10, e.g. 37 becomes 30 (shown
        // floor 38 becomes 31); stages 0 to 9 go to 0.
        GameDefine.Define._stage.Int = (GameDefine.Define._stage.Int / 10) * 10;

        GameRuns.Instance.CreateEnemy();
        GPlayer.Instance.Initialize();
        foreach (GColleague col in GameRuns.Instance.GetColleague) col.initPosition();

        GPlayer plr = GPlayer.Instance;
        // The player comes back at full HP after Initialize, then the save and label refresh run
        // once the fade is cleared.
        plr.healthPoint = plr.maxHealthPoint;

        GameRuns.Instance.CreateLandscape();

        yield return new WaitForEndOfFrame();

        fade.alpha = 0.0f;
        fade.gameObject.SetActive(false);

        GameDefine.Define.Instance.save_information();
        _isNeedLabelUpdate = true;
    }

    /// <summary>
    /// Fades to white (0.03 steps every 0.03 s), resets all run progress, grants seals and a
    /// possible talent, waits 4 seconds, then rebuilds the stage and returns to the Quest tab.
    /// isSuper doubles the seals granted.
    /// </summary>
    public IEnumerator BeginFadeRebirth(bool isSuper)
    {
        GPlayer plr = GPlayer.Instance;
        plr.SetAnim(GPlayer.ePleyType.None, plr.GetAnimString("idle"));
        UISprite fade = UIPanelForeground.Instance.FadeBackgroundWhite;
        fade.gameObject.SetActive(true);
        while (fade.alpha < 1.0f)
        {
            yield return new WaitForSeconds(0.03f);
            fade.alpha += 0.03f;
            if (fade.alpha >= 1.0f) fade.alpha = 1.0f;
        }

        SkillManager.Instance.EmptyTime();

        // Every object tagged "ItemObject" is destroyed, so no drops carry over into the new run.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ItemObject");
        foreach (GameObject obj in objs)
        {
            Destroy(obj);
        }
        // The seal count is captured before the progress values below are zeroed.
        int tSeal = GPlayer.Instance.GetLastRebirthSealCount();

        GameDefine.Define._coin.Long = 0;
        GameDefine.Define._stage.Int = 0;

        GameDefine.Define._attackLv.Int = 1;
        GameDefine.Define._healthLv.Int = 1;
        GameDefine.Define._attSklLv.Int = 1;
        GameDefine.Define._evolutionLv.Int = 0;

        GameDefine.Define._seoulCount.SetAt(0, 0);
        GameDefine.Define._seoulCount.SetAt(1, 0);
        GameDefine.Define._seoulCount.SetAt(2, 0);

        // Example: 12 seals gives +12, or +24 when isSuper is true.
        GameDefine.Define._sealCount.Int += (isSuper ? tSeal * 2 : tSeal);
        GameDefine.Define._talent.Int = 0;
        // Element 0 of _abilityLv works as the rebirth count; SetLabelUpdate and the achievement
        // below both read it.
        GameDefine.Define._abilityLv.SetAt(0, GameDefine.Define._abilityLv.At(0) + 1);
        // Runs after _evolutionLv is reset to 0, so the gauges match the first evolution step.
        EnableSoulGage();

        // Called after _talent is set to 0, so when CreateTalent's 30% roll fails the run has no
        // talent.
        CreateTalent();

        UIPanelForeground.Instance.SetRebirthInfo();
        AchievementManager.Instance.IncrementAchievement(Trollpants.CloudOnce.CloudIDs.AchievementIDs.Inheritto1times, GameDefine.Define._abilityLv.At(0), true);
        GPlayer.Instance.ChangeAnimation();

        yield return new WaitForSeconds(4.0f);
        ResetQuestMenu();

        GameRuns.Instance.CreateEnemy();
        GPlayer.Instance.Initialize();
        foreach (GColleague col in GameRuns.Instance.GetColleague) col.initPosition();

        GameRuns.Instance.CreateLandscape();

        plr.healthPoint = plr.maxHealthPoint;

        yield return new WaitForEndOfFrame();

        UIPanelForeground.Instance.obRebirth.SetActive(false);
        fade.alpha = 0.0f;
        fade.gameObject.SetActive(false);

        GameDefine.Define.Instance.save_information();
        ChangeTabSelect(eContentsType.Quest);
        StaticData.SpeechEvent.Instance.CheckAfterRebirthEvent();
        _isNeedLabelUpdate = true;
    }

    /// <summary>
    /// Removes every non-main quest; the i-- after RemoveAt keeps the index on the element that
    /// moved into the removed slot. The Quest list is then rebuilt, scrolled to 0, saved, and its
    /// notice hidden.
    /// </summary>
    void ResetQuestMenu()
    {
        for (int i = 0; i < m_arrCurrentQuest.Count; i++)
        {
            if (!StaticData.QuestData.Instance.GetArrQuest[m_arrCurrentQuest[i].idnr].IsMainQuest)
                m_arrCurrentQuest.RemoveAt(i--);
        }
        m_panelList[(int)eContentsType.Quest].GetComponent<UIPanelMainList>().Clear();
        m_panelList[(int)eContentsType.Quest].GetComponent<UIPanelMainList>().initializeList();

        StartCoroutine(SetScrollBarValue(m_panelList[(int)eContentsType.Quest].verticalScrollBar, 0f));
        SaveMissionData();

        UIPanelForeground.Instance.obNoticQuest.SetActive(false);
    }

    /// <summary>
    /// Random.Range(0, 100) returns 0 to 99, so values below 30 give a 30% chance. The value ranges
    /// exclude their upper bound, e.g. Attack_Percent gets 5 to 10.
    /// </summary>
    void CreateTalent()
    {
        // 30%
        if (Random.Range(0, 100) < 30)
        {
            List<GameDefine.eBuffType> lsType = new List<GameDefine.eBuffType>();
            lsType.Add(GameDefine.eBuffType.Attack_Percent);
            lsType.Add(GameDefine.eBuffType.Health_Percent);
            lsType.Add(GameDefine.eBuffType.HealthRegen);
            lsType.Add(GameDefine.eBuffType.Critical_Percent);
            lsType.Add(GameDefine.eBuffType.Critical_Damage);
            lsType.Add(GameDefine.eBuffType.AttackSpeed);
            lsType.Add(GameDefine.eBuffType.Avoid_Percent);
            lsType.Add(GameDefine.eBuffType.ObtainGold_Percent);

            int cnt = 0;
            GameDefine.eBuffType selType = lsType[Random.Range(0, lsType.Count)];
            switch (selType)
            {
                case GameDefine.eBuffType.Attack_Percent: cnt = Random.Range(5, 11); break;
                case GameDefine.eBuffType.Health_Percent: cnt = Random.Range(5, 11); break;
                case GameDefine.eBuffType.HealthRegen: cnt = Random.Range(1, 6); break;
                case GameDefine.eBuffType.Critical_Percent: cnt = Random.Range(1, 5); break;
                case GameDefine.eBuffType.Critical_Damage: cnt = Random.Range(10, 21); break;
                case GameDefine.eBuffType.AttackSpeed: cnt = Random.Range(3, 8); break;
                case GameDefine.eBuffType.Avoid_Percent: cnt = Random.Range(1, 4); break;
                case GameDefine.eBuffType.ObtainGold_Percent: cnt = Random.Range(3, 8); break;
            }

            // Packs the type into the high 16 bits and the value into the low 16; a type whose
            // numeric value is 3 with cnt 7 gives 3 * 65536 + 7 = 196615.
            GameDefine.Define._talent.Int = ((int)selType << 16) | cnt;
        }
    }
    //////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////
    // Manage Mission and Quest

    public void NextMainMission(UIPanelContentQuest current)
    {
        // Main quests use ids 1 to 5: ids below 5 move to id + 1, and any other id wraps to 1 (5
        // goes back to 1).
        StaticData.iQuest nextQuest = StaticData.QuestData.Instance.GetArrQuest[1];
        if (current.Idnr < 5)
        {
            nextQuest = StaticData.QuestData.Instance.GetArrQuest[current.Idnr + 1];
        }

        // The first entry with the current id is replaced in place with the next quest and its
        // progress, flags and clear stage are zeroed; then the list is saved and the UI entry
        // re-initialised.
        for (int i = 0; i < m_arrCurrentQuest.Count; i++)
        {
            if (m_arrCurrentQuest[i].idnr == current.Idnr)
            {
                GameDefine.iMission mission = m_arrCurrentQuest[i];
                mission.idnr = nextQuest.ID;
                mission.isNew = 0;
                mission.progress = 0;
                mission.clearstage = 0;
                m_arrCurrentQuest[i] = mission;
                break;
            }
        }

        SaveMissionData();
        current.initialize(nextQuest.ID);
    }

    /// <summary>
    /// Picks the main quest for the current stage band: below 100 is 1, below 300 is 2, below 500
    /// is 3, below 800 is 4, below 1000 is 5. Example: stage 250 gives quest 2. From stage 1000 on
    /// no main quest is created.
    /// </summary>
    public void CreateMainMission(bool isCreatePrefabs = false)
    {
        int tIdnr = 1;
        int nowStage = GameDefine.Define._stage.Int;

        if (nowStage < 1000)
        {
            if (nowStage < 100) tIdnr = 1;
            else if (nowStage < 300) tIdnr = 2;
            else if (nowStage < 500) tIdnr = 3;
            else if (nowStage < 800) tIdnr = 4;
            else if (nowStage < 1000) tIdnr = 5;

            CreateMissionData(tIdnr, isCreatePrefabs);
        }
    }

    /// <summary>
    /// Returns the progress of the first mission with that id, or 0 when none is held.
    /// </summary>
    public int GetMissionProgress(int idnr)
    {
        int nRet = 0;
        foreach (GameDefine.iMission mission in m_arrCurrentQuest)
        {
            if (mission.idnr == idnr)
            {
                nRet = mission.progress;
                break;
            }
        }

        return nRet;
    }

    public void CreateColleagueData(int idnr)
    {
        m_panelList[(int)eContentsType.Colleague].GetComponent<UIPanelMainList>().AddContentSummonArmy(idnr);
    }

    /// <summary>
    /// Starts the bar at 0.01 and then raises it by smoothDeltaTime * 10 every 0.005 s until it
    /// reaches val. It only moves upward, so a target at or below the start, such as the 0 used by
    /// ResetQuestMenu, is set on the first step.
    /// </summary>
    IEnumerator SetScrollBarValue(UIProgressBar scroll, float val)
    {
        scroll.value = 0.01f;
        yield return new WaitForSeconds(0.01f);

        bool isStop = false;

        while (true)
        {
            yield return new WaitForSeconds(0.005f);

            float value = scroll.value;
            value += Time.smoothDeltaTime * 10;
            if (value >= val)
            {
                value = val;
                isStop = true;
            }
            scroll.value = value;
            if (isStop) break;
        }
    }

    /// <summary>
    /// Main quests are not counted, so the quest limit applies only to side quests.
    /// </summary>
    int GetMissionCount()
    {
        int tCnt = 0;
        for (int i = 0; i < m_arrCurrentQuest.Count; i++)
        {
            // Main Quest No Count
            if (!StaticData.QuestData.Instance.GetArrQuest[m_arrCurrentQuest[i].idnr].IsMainQuest) tCnt++;
        }
        return tCnt;
    }

    public void CreateMissionData(int idnr, bool isCreatePrefabs = true)
    {
        // The limit is 5 plus _questNumLv, e.g. _questNumLv 2 allows 7 side quests. The check
        // applies to any idnr passed in, including the main quest from CreateMainMission; when
        // full, the notice is hidden and nothing is added.
        if (GetMissionCount() >= (5 + GameDefine.Define._questNumLv.Int))
        {
            ShowQuestNotic(false);
            return;
        }

        GameDefine.iMission mission = new GameDefine.iMission();
        mission.idnr = idnr;
        mission.isNew = 0;
        mission.progress = 0;
        mission.clearstage = 0;
        m_arrCurrentQuest.Add(mission);

        SaveMissionData();

        // When isCreatePrefabs is false only the data and the save change; no list entry is added.
        if (isCreatePrefabs)
        {
            m_panelList[(int)eContentsType.Quest].GetComponent<UIPanelMainList>().AddContentQuest(mission);
        }
    }

    public void ReadMissionData()
    {
        // Reads the same PlayerPrefs key that SaveMissionData writes, decrypting with
        // PushEncryptor.
        if (PlayerPrefs.HasKey("CggI_tXHmwoQAhAF"))
        {
            string strJson = PushEncryptor.Decrypt(PlayerPrefs.GetString("CggI_tXHmwoQAhAF"));
            MissionFromJsonString(strJson);
        }
    }

    public void MissionFromJsonString(string strJson)
    {
        // Null or strings shorter than 10 characters are ignored and the current list is kept;
        // otherwise the list is replaced entirely by the parsed entries.
        if (strJson == null || strJson.Length < 10) return;

        m_arrCurrentQuest.Clear();

        List<System.Object> ls = (List<System.Object>)MiniJSON.Json.Deserialize(strJson);
        foreach (var obj in ls)
        {
            Dictionary<string, object> dict = (Dictionary<string, object>)obj;
            GameDefine.iMission mission;
            mission = new GameDefine.iMission();
            // The field names must match those written by MissionToJsonString; Convert.ToInt32
            // accepts whatever numeric type the parser returns.
            mission.idnr = System.Convert.ToInt32(dict["ID"]);
            mission.isNew = System.Convert.ToInt32(dict["IsNew"]);
            mission.progress = System.Convert.ToInt32(dict["ProgressValue"]);
            mission.clearstage = System.Convert.ToInt32(dict["ClearStage"]);
            m_arrCurrentQuest.Add(mission);
        }
    }

    public string MissionToJsonString()
    {
        List<System.Object> ls = new List<System.Object>();
        foreach (GameDefine.iMission mission in m_arrCurrentQuest)
        {
            Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();
            dict.Add("ID", mission.idnr);
            dict.Add("IsNew", mission.isNew);
            dict.Add("ProgressValue", mission.progress);
            dict.Add("ClearStage", mission.clearstage);

            ls.Add(dict);
        }

        return MiniJSON.Json.Serialize(ls);
    }

    /// <summary>
    /// Serialises the whole list, encrypts it and stores it under the mission key; callers save
    /// after each change to the list.
    /// </summary>
    public void SaveMissionData()
    {
        string strJson = MissionToJsonString();
        PlayerPrefs.SetString("CggI_tXHmwoQAhAF", PushEncryptor.Encrypt(strJson));
    }

    public bool isHaveMission(int idnr)
    {
        // Main quests always count as held, whether or not they are in the list.
        if (StaticData.QuestData.Instance.GetArrQuest[idnr].IsMainQuest) return true;

        foreach (GameDefine.iMission mission in m_arrCurrentQuest)
        {
            if (mission.idnr == idnr) return true;
        }

        return false;
    }

    /// <summary>
    /// Removes the first mission with the id, saves, and removes its UI entry. When the Quest tab
    /// is open the scroll bar is moved near the removed position. Example: removing index 3 from 6
    /// missions leaves 5, idx becomes 2, and the scroll value becomes 2 * (1 / 5) = 0.4; removing
    /// index 0 or 1 scrolls to 0.
    /// </summary>
    public void RemoveMission(int idnr)
    {
        int idx = -1;

        for (int i = 0; i < m_arrCurrentQuest.Count; i++)
        {
            if (idnr == m_arrCurrentQuest[i].idnr)
            {
                m_arrCurrentQuest.RemoveAt(i);
                idx = i;
                break;
            }
        }

        SaveMissionData();
        m_panelList[(int)eContentsType.Quest].GetComponent<UIPanelMainList>().RemoveContentQuest(idnr);

        if (m_tabSelected == eContentsType.Quest)
        {
            float scrollSet = 0;
            idx = Mathf.Clamp(idx - 1, 0, m_arrCurrentQuest.Count - 1);
            if (idx > 0 && m_arrCurrentQuest.Count > 0)
            {
                scrollSet = idx * (1.0f / m_arrCurrentQuest.Count);
            }
            m_panelList[(int)eContentsType.Quest].verticalScrollBar.value = scrollSet;
        }
    }

    /// <summary>
    /// MainType 0 is a kill count: SubType 0 counts every enemy, any other SubType only that enemy
    /// id. Each hit adds 1 to progress, records the stage, saves, and shows the quest notice once
    /// progress reaches TypeNum.
    /// </summary>
    public void UpdateMissionAfterKilledEnemy(int enemyID)
    {
        for (int i = 0; i < m_arrCurrentQuest.Count; i++)
        {
		
            GameDefine.iMission mission = m_arrCurrentQuest[i];
            StaticData.iQuest quest = StaticData.QuestData.Instance.GetArrQuest[mission.idnr];

			if (quest.MainType == 0)
            {
                if (quest.SubType == 0 || quest.SubType == enemyID)
                {
                    mission.progress++;
                    mission.clearstage = GameDefine.Define._stage.Int;
                    m_arrCurrentQuest[i] = mission;

                    SaveMissionData();

                    if (mission.progress >= quest.TypeNum)
                        UIPanelForeground.Instance.obNoticQuest.SetActive(true);
                }
            }
            else if (quest.MainType == 1)
            {
                // For MainType 1, DropItemID holds a kind in its hundreds and a chance in its last
                // two digits; a value of 305 would give kind 3 and chance 5. Random.Range(0, 99)
                // returns 0 to 98, and the drop added to GetDropItem is 100 plus the mission id.
                StaticData.iEnemy enemy = StaticData.EnemyData.Instance.GetArrEnemy[enemyID];
                if (enemy.DropItemID > 0)
                {
                    int kind = (enemy.DropItemID / 100);
                    int dropChance = (enemy.DropItemID % 100);
                    if (quest.SubType == kind && Random.Range(0, 99) < dropChance)
                    {
                        GameRuns.Instance.GetDropItem.Add(100 + mission.idnr);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The notice is forced hidden when the side quest limit is reached. The sound plays only when
    /// the button changes from hidden to shown.
    /// </summary>
    public void ShowQuestNotic(bool isShow)
    {
        if (GetMissionCount() >= (5 + GameDefine.Define._questNumLv.Int))
        {
            isShow = false;
        }

        if (isShow && !m_btnNoticQuest.activeSelf) GameRuns.Instance.play_wave("quest", false);
        
        m_btnNoticQuest.SetActive(isShow);
    }

    //////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////
    // Manage Talent and Tab Select

    public void ChangeTabSelect(eContentsType select)
    {
        // Exactly one panel, the one at the selected index, is left active.
        m_tabSelected = select;

        for (int i = 0; i < (int)eContentsType.Count; i++)
        {
            m_panelList[i].gameObject.SetActive(i == (int)m_tabSelected);
        }
    }

    /// <summary>
    /// Adds the talent type's localised name and value to the "Talent" prefix. HealthRegen is shown
    /// without a percent sign; a type not listed leaves only the prefix.
    /// </summary>
    public static string GetTalentDesc()
    {
        string strRet = Localization.Get("Talent") + ": ";

        int tVal = GameDefine.Define.Instance.GetTalentPoint();
        switch (GameDefine.Define.Instance.GetTalentType())
        {
            case GameDefine.eBuffType.Attack_Percent: strRet += string.Format("+{0} {1}%", Localization.Get("AttackPower"), tVal); break;
            case GameDefine.eBuffType.Health_Percent: strRet += string.Format("+{0} {1}%", Localization.Get("HealthPoint"), tVal); break;
            case GameDefine.eBuffType.HealthRegen: strRet += string.Format("+{0} {1}", Localization.Get("AutoRegen"), tVal); break;
            case GameDefine.eBuffType.Critical_Percent: strRet += string.Format("+{0} {1}%", Localization.Get("CriticalPoint"), tVal); break;
            case GameDefine.eBuffType.Critical_Damage: strRet += string.Format("+{0} {1}%", Localization.Get("CriticalPower"), tVal); break;
            case GameDefine.eBuffType.AttackSpeed: strRet += string.Format("+{0} {1}%", Localization.Get("AttackSpeed"), tVal); break;
            case GameDefine.eBuffType.Avoid_Percent: strRet += string.Format("+{0} {1}%", Localization.Get("AvoidPoint"), tVal); break;
            case GameDefine.eBuffType.ObtainGold_Percent: strRet += string.Format("+{0} {1}%", Localization.Get("ObtainGoldKill"), tVal); break;
        }

        return strRet;
    }

    //////////////////////////////////////////////////////////////

    public void SetLabelUpdate()
    {
        long tCoin = GameDefine.Define._coin.Long;
        int tStone = GameDefine.Define._stoneCount.Int;
        // The floor label shows stage + 1, so stage 0 reads "1F".
        int nowStage = GameDefine.Define._stage.Int + 1;
        int tSeal = GameDefine.Define._sealCount.Int;

        // The "#,##0" format groups thousands, e.g. 1234567 becomes "1,234,567".
        m_strGameMoney.text = tCoin.ToString("#,##0");
        m_strStoneNum.text = tStone.ToString();

        m_strFloor.text = string.Format("{0}F", nowStage);
        m_strSealCount.text = string.Format("x {0}", tSeal);

        // Player
        GPlayer plr = GPlayer.Instance;
        // Currency and floor labels update even without a player; the HP and attack labels need
        // GPlayer.Instance.
        if (plr == null) return;

        long tFullHp = plr.GetLastHealthPoint();
        long tNowHp = plr.healthPoint;

        long tAdp = plr.GetLastAttackPoint(false);

        m_sliderPlayerHP.value = (float)tNowHp / tFullHp;
        m_strPlayerHP.text = string.Format("{0}/{1}", tNowHp, tFullHp);

        m_strAttPoint.text = tAdp.ToString();
        m_strHPPoint.text = tFullHp.ToString();
        // With rebirth count 0 the name is the "Title" text; otherwise "PlayerName" is looked up
        // with the count plus one.
        m_strPlayerName.text = GameDefine.Define._abilityLv.At(0) == 0 ? Localization.Get("Title") : Localization.Get("PlayerName", (GameDefine.Define._abilityLv.At(0) + 1));
    }

    //////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////
    // OnClicked Event

    void onClickTab(GameObject go)
    {
        // The panel changes only when the pressed button belongs to a tab other than the current
        // one.
        for (int i = 0; i < (int)eContentsType.Count; i++)
        {
            if (go == m_btnTab[i] && m_tabSelected != (eContentsType)i)
            {
                ChangeTabSelect((eContentsType)i);
                break;
            }
        }

		// Whatever button was pressed, once 900 seconds of runtime have built up the timer is
		// reset; a full-page ad is shown only when _ispurchase is 0 and banners are enabled.
		if (((int)m_timerRuntime) >= 900) {
			m_timerRuntime = 0f;

			if (GameDefine.Define._ispurchase == 0 && GameDefine.Define._isEnableBanner) 
				AdMobManager.Instance.ShowFullPageAd(); 
		}
    }

    //////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////
    // Team Edit's Partner

    public bool EmployMember(StaticData.iColleague db)
    {
        // Takes the first slot that is empty (id 0) and bought (_armyslotbuy above 0), places the
        // colleague there, loads its portrait from "Texture/Army/" plus its icon name, and
        // refreshes skills and order. Returns false when no such slot exists.
        int[] arridnr = GameDefine.Define._armyslotidnr.ToIntArray();
        for (int i = 0; i < arridnr.Length; ++i)
        {
            if (arridnr[i] == 0 && GameDefine.Define._armyslotbuy.At(i) > 0)
            {
                GameDefine.Define._armyslotidnr.SetAt(i, db.ID);

                GameRuns.Instance.CreateColleague(db.ID, true);

                Texture tex = Resources.Load("Texture/Army/"+db.IconName) as Texture;
                m_panelList[(int)eContentsType.Colleague].GetComponent<UIPanelMainList>().SetTeamEditorPortrait(i, tex);

                SkillManager.Instance.initialize();
                GameRuns.Instance.UpdateColleagueSequence();

                return true;
            }
        }

        return false;
    }

    public void TeamOutMember(StaticData.iColleague db)
    {
        // Clears the first slot holding this colleague; skills are re-initialised before that
        // slot's skill object is removed, then the order is refreshed and the game saved.
        int[] arridnr = GameDefine.Define._armyslotidnr.ToIntArray();
        for (int i = 0; i < arridnr.Length; ++i)
        {
            if (arridnr[i] == db.ID)
            {
                GameDefine.Define._armyslotidnr.SetAt(i, 0);
                m_panelList[(int)eContentsType.Colleague].GetComponent<UIPanelMainList>().SetTeamEditorPortrait(i, null);

                SkillManager.Instance.initialize();
                SkillManager.Instance.RemoveSkillObject(i);

                GameRuns.Instance.UpdateColleagueSequence();
                GameDefine.Define.Instance.save_information();

                break;
            }
        }
    }

    public void EnableHealTutorial()
    {
        // Shown only when the first colleague has Idnr 15; Update hides it after 5 seconds.
        if (GameRuns.Instance.GetColleague.Count == 0 || GameRuns.Instance.GetColleague[0].Idnr != 15) return;

        m_obHealTutorial.SetActive(true);
        m_timerHealTutorial = 5;
    }

    //////////////////////////////////////////////////////////////

    public void UpdateQuestMenu()
    {
        // Re-initialises every active quest content entry so it redraws its current state.
        UIPanelContentQuest[] arr = FindObjectsOfType(typeof(UIPanelContentQuest)) as UIPanelContentQuest[];
        if (arr.Length > 0)
        {
            foreach (UIPanelContentQuest quest in arr)
            {
                quest.initialize();
            }
        }
    }

    /// <summary>
    /// On pause every playing effect is stopped; on resume only stopped looping effects restart, so
    /// one-shot effects stay off. Objects tagged "Effect3D" without a ParticleSystem, or inactive,
    /// are skipped.
    /// </summary>
    public void SetEffect3DEnable(bool isPause)
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Effect3D");
        foreach (GameObject obj in objs)
        {
            ParticleSystem particle = obj.GetComponent<ParticleSystem>();
            if (particle == null || !particle.gameObject.activeSelf) continue;

            if (isPause)
            {
                if(particle.isPlaying) particle.Stop();
            }
            else
            {
                if(particle.isStopped && particle.loop) particle.Play();
            }
        }
    }

    //////////////////////////////////////////////////////////////
    void onClickShowState(GameObject go)
    {
        UIPanelStateShow panel = (UIPanelStateShow)GameRuns.Instance.GetPanel(GameRuns.ePanelType.ShowState);
        panel.Show();
    }

    void onClickReturnGame(GameObject go)
    {
        // Does nothing without a saved timestamp. Deleting it stops the same offline time from
        // giving a reward twice; the per-coin gold comes from the current stage, and Update then
        // spawns the coins.
        if (!PlayerPrefs.HasKey("CggI_tXHmwoQAhBD")) return;

        if (m_arbeitCoinCount > 0)
        {
            PlayerPrefs.DeleteKey("CggI_tXHmwoQAhBD");

            m_arbeitGold = GameRuns.Instance.GetCoinValue(GameDefine.Define._stage.Int);

        }
    }

    void onClickNoticQuest(GameObject go)
    {
        // A confirm panel opens only when a random mission id above 0 comes back; the notice is
        // hidden either way.
        int newMission = GameRuns.Instance.GetMissionWithRandom();
        if (newMission > 0)
        {
            UIPanelQuestComfirm panel = (UIPanelQuestComfirm)GameRuns.Instance.GetPanel(GameRuns.ePanelType.QuestConfirm);
            panel.Show(UIPanelQuestComfirm.eType.Ask, newMission);
        }
        ShowQuestNotic(false);
    }

    void onClickOption(GameObject go)
    {
        UIPanelPause panel = (UIPanelPause)GameRuns.Instance.GetPanel(GameRuns.ePanelType.Pause);
        panel.Show();
    }

    void onClickAccessory(GameObject go)
    {
        // Opening the accessory panel clears its notice badge.
        m_obAccessoryNotic.SetActive(false);

        UIPanelAccessory panel = (UIPanelAccessory)GameRuns.Instance.GetPanel(GameRuns.ePanelType.Accessory);
        panel.Show();
    }

    void onClickQueryInventoryConsume(GameObject go)
    {
        // Shows the loading panel and hides the button before the consume call, so it cannot be
        // pressed again while that request runs.
        UIPanelBasic panel = GameRuns.Instance.GetPanel(GameRuns.ePanelType.Loading);
        panel.OnIn();

        m_btnQueryInventory.SetActive(false);

        GameRuns.Instance.ConsumeQueryInventoryProduct();
    }
}
