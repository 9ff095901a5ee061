/*
 * Runs the pause and options panel. Opening it pauses the game and turns on the main panel's 3D
 * effect, and closing it undoes both. Awake binds each button to a handler. The option toggles
 * flip a flag in GameDefine.Define, update that flag's on-screen marker and call save_option.
 * Cloud save copies game state into CloudVariables, encrypting the mission and inventory JSON with
 * PushEncryptor, then calls Storage.Save. Cloud load listens for one completion event, writes the
 * values back, saves them locally and reloads the GameRuns scene once the message box is
 * confirmed.
 */
using UnityEngine;

using Trollpants.CloudOnce;

public class UIPanelPause : UIPanelBasic {
    public static int _QuiceClearCount = 0;

    [SerializeField] private GameObject m_btnExit;
    [SerializeField] private GameObject m_btnSound;
    [SerializeField] private GameObject m_btnArbeit;
    [SerializeField] private GameObject m_btnRanking;
    [SerializeField] private GameObject m_btnCloudSave;
    [SerializeField] private GameObject m_btnCloudLoad;
    [SerializeField] private GameObject m_btnReview;
    [SerializeField] private GameObject m_btnLanguage;
    [SerializeField] private GameObject m_btnAlarm;
    [SerializeField] private GameObject m_btnMoreGame;
    [SerializeField] private GameObject m_btnQuality;
    [SerializeField] private GameObject m_btnSpeechBubble;
    [SerializeField] private GameObject m_btnPrologueAgain;
    [SerializeField] private GameObject m_btnEndingAgain;
    [SerializeField] private UISprite m_sprSound;
    [SerializeField] private GameObject m_obAlarmOff;
    [SerializeField] private GameObject m_obSpeechOff;
    [SerializeField] private GameObject m_obQualityArrow0;
    [SerializeField] private GameObject m_obQualityArrow1;

    static System.Action<bool> ou;

	/// <summary>
	/// Listeners are bound once per instance here. Every handler receives the clicked GameObject,
	/// but none of them reads it.
	/// </summary>
	void Awake () {
        GameDefine.Define.Instance.AddClickEventListener(m_btnExit,         this.onClickExit);
        GameDefine.Define.Instance.AddClickEventListener(m_btnSound,        this.onClickSound);
        GameDefine.Define.Instance.AddClickEventListener(m_btnArbeit,       this.onClickAchievement);
        GameDefine.Define.Instance.AddClickEventListener(m_btnRanking,      this.onClickRanking);
        GameDefine.Define.Instance.AddClickEventListener(m_btnCloudSave,    this.onClickCloudSave);
        GameDefine.Define.Instance.AddClickEventListener(m_btnCloudLoad,    this.onClickCloudLoad);
        GameDefine.Define.Instance.AddClickEventListener(m_btnReview,       this.onClickReview);
        GameDefine.Define.Instance.AddClickEventListener(m_btnLanguage,     this.onClickLanguage);
        GameDefine.Define.Instance.AddClickEventListener(m_btnAlarm,        this.onClickAlarm);
        GameDefine.Define.Instance.AddClickEventListener(m_btnMoreGame,     this.onClickMoreGame);
        GameDefine.Define.Instance.AddClickEventListener(m_btnQuality,      this.onClickQuality);
        GameDefine.Define.Instance.AddClickEventListener(m_btnSpeechBubble, this.onClickSpeechBubble);
        GameDefine.Define.Instance.AddClickEventListener(m_btnPrologueAgain, this.onClickPrologueAgain);
        GameDefine.Define.Instance.AddClickEventListener(m_btnEndingAgain,  this.onClickEndingAgain);
	}
    void Start() {
    }

    /// <summary>
    /// Runs on every activation, so the markers show the current option flags even if those flags
    /// changed while the panel was hidden. Each off-marker is active when its flag is false.
    /// </summary>
    void OnEnable() {
        GameRuns.Instance.SetGamePause(true);
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(true);
        m_sprSound.color = GameDefine.Define._enablemusic ? Color.white : Color.gray;

        m_obAlarmOff.SetActive(!GameDefine.Define._enablealarm);
        m_obSpeechOff.SetActive(!GameDefine.Define._enablespeech);
        m_obQualityArrow0.SetActive(!GameDefine.Define._enablequality);
        // Arrow1 takes the opposite of the state arrow0 was just given, so exactly one of the two
        // quality arrows is active.
        m_obQualityArrow1.SetActive(!m_obQualityArrow0.activeSelf);
        // GetInt returns 0 for a missing key, so the replay buttons stay hidden until the prologue
        // or ending key holds a value above 0.
        m_btnPrologueAgain.SetActive(PlayerPrefs.GetInt("GamePrologue",0) > 0);
        m_btnEndingAgain.SetActive(PlayerPrefs.GetInt("GameEnding",0) > 0);
    }
    void OnDisable() {
        GameRuns.Instance.SetGamePause(false);
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(false);
    }

	public void Show() {
	}

    void OnGUI() {
    }

	#region callback
    private void onClickExit(GameObject go) {
        OnOut();
    }

    /// <summary>
    /// The music and sound-effect flags are each flipped on their own, so they move together only
    /// if they started equal. The sprite tint follows the music flag alone.
    /// </summary>
    private void onClickSound(GameObject go) {
        GameDefine.Define._enablemusic = !GameDefine.Define._enablemusic;
        GameDefine.Define._enablesound = !GameDefine.Define._enablesound;

        AudioManager.Instance.BGAOnOff(GameDefine.Define._enablemusic);
        AudioManager.Instance.EffectOnOff(GameDefine.Define._enablesound);

        m_sprSound.color = GameDefine.Define._enablemusic ? Color.white : Color.gray;

        GameDefine.Define.Instance.save_option();
    }

    /// <summary>
    /// When the player is not signed in, the click only starts sign-in through Initialize(true),
    /// and this click opens no overlay.
    /// </summary>
    private void onClickAchievement(GameObject go) {
        if (Cloud.Provider.IsSignedIn)
        {
            Cloud.Provider.Achievements.ShowOverlay();
        }
        else
        {
            Cloud.Provider.Initialize(true);
        }
    }

    /// <summary>
    /// Uses the same sign-in gate as the achievements button: the leaderboard overlay opens only
    /// when the player is already signed in.
    /// </summary>
    private void onClickRanking(GameObject go) {
        if (Cloud.Provider.IsSignedIn)
        {
            Cloud.Provider.Leaderboards.ShowOverlay(string.Empty);
        }
        else
        {
            Cloud.Provider.Initialize(true);
        }
    }

    /// <summary>
    /// Builds the cloud snapshot. Mission and inventory state are turned into JSON and encrypted.
    /// Array-like values go through ToJsonString, and single values are copied out of their
    /// wrappers through .Int or .Long.
    /// </summary>
    private void onClickCloudSave(GameObject go) {
        string _registedMission = GameRuns.Instance.m_panelMain.MissionToJsonString();
        string _registedMissionE = PushEncryptor.Encrypt(_registedMission);

        string _registedEquip = AccessoryManager.Instance.toJsonString();
        string _registedEquipE = PushEncryptor.Encrypt(_registedEquip);

        CloudVariables.Coin                 = GameDefine.Define._coin.Long;
        CloudVariables.Stage                = GameDefine.Define._stage.Int;
        CloudVariables.Quest                = _registedMissionE;
        CloudVariables.EvolutionLv          = GameDefine.Define._evolutionLv.Int;
        CloudVariables.AttackLv             = GameDefine.Define._attackLv.Int;
        CloudVariables.HealthLv             = GameDefine.Define._healthLv.Int;
        CloudVariables.ActionSkillLv        = GameDefine.Define._attSklLv.Int;
        CloudVariables.SoulCount            = GameDefine.Define._seoulCount.ToJsonString();
        CloudVariables.SealCount            = GameDefine.Define._sealCount.Int;
        CloudVariables.StoneCount           = GameDefine.Define._stoneCount.Int;
        CloudVariables.AbilityLv            = GameDefine.Define._abilityLv.ToJsonString();
        CloudVariables.ArmyLv               = GameDefine.Define._armyLv.ToJsonString();
        CloudVariables.ArmySlotBuy          = GameDefine.Define._armyslotbuy.ToJsonString();
        CloudVariables.ArmySlotIdnr         = GameDefine.Define._armyslotidnr.ToJsonString();
        CloudVariables.InvenCount           = GameDefine.Define._invenCount.Int;
        CloudVariables.Inven                = _registedEquipE;
        CloudVariables.Pendent              = GameDefine.Define._pendant.Int;
        CloudVariables.Ring                 = GameDefine.Define._ring.Int;
        CloudVariables.SkillCoolTime        = SkillManager.Instance.ToJsonStringCooltime();
        CloudVariables.SkillKeepTime        = SkillManager.Instance.ToJsonStringKeeptime();
        // HP is stored as is. On load, a stored value of 0 counts as a failed load, so this field
        // also serves as the validity check for the whole snapshot.
        CloudVariables.CurrentHP            = GPlayer.Instance.healthPoint;
        CloudVariables.Talent               = GameDefine.Define._talent.Int;
        CloudVariables.Purchase             = GameDefine.Define._ispurchase;
        CloudVariables.QuestNumLv           = GameDefine.Define._questNumLv.Int;
        CloudVariables.ItemIdleTimeLv       = GameDefine.Define._itemIdleTimeLv.Int;
        CloudVariables.isReviewed           = GameDefine.Define._isReviewed.Int;
        CloudVariables.sealIncreaseLv       = GameDefine.Define._sealIncreaseLv.Int;
        
        // Each of the three stone-buff values defaults to "0" when its PlayerPrefs key is absent.
        // The load side deletes the keys and rewrites only values that are not "0", so a key that
        // was missing at save time is still missing after a load.
        string strBuffAtt = "0";
        string strBuffHP  = "0";
        string strBuffGold = "0";
        if(PlayerPrefs.HasKey("CggI_tXHmwoQAhAP"))
        {
            strBuffAtt = PlayerPrefs.GetString("CggI_tXHmwoQAhAP");
        }
        if(PlayerPrefs.HasKey("CggI_tXHmwoQAhAQ"))
        {
            strBuffHP = PlayerPrefs.GetString("CggI_tXHmwoQAhAQ");
        }
        if(PlayerPrefs.HasKey("CggI_tXHmwoQAhAR"))
        {
            strBuffGold = PlayerPrefs.GetString("CggI_tXHmwoQAhAR");
        }
        CloudVariables.StoneBuffAttack      = strBuffAtt;
        CloudVariables.StoneBuffHealth      = strBuffHP;
        CloudVariables.StoneBuffGameMoney   = strBuffGold;

        // Save runs only after every CloudVariables field above has been assigned. The
        // confirmation box appears right after the call, without waiting for a result.
        Cloud.Provider.Storage.Save();

        GameRuns.Instance.ShowOneButtonMessagebox(Localization.Get("OK"), Localization.Get("CloudSave"));
    }

    /// <summary>
    /// The handler is subscribed before Load is called, so it is in place even if the load finishes
    /// inside that call. OnCloudLoadComplete removes itself on its first run.
    /// </summary>
    private void onClickCloudLoad(GameObject go) {
        Cloud.Provider.OnCloudLoadComplete += OnCloudLoadComplete;
        Cloud.Provider.Storage.Load();
    }

    private void OnCloudLoadComplete(bool success) {
        Cloud.Provider.OnCloudLoadComplete -= OnCloudLoadComplete;

        // A failed load or a stored CurrentHP of 0 shows the failure box and returns before any
        // local state is overwritten.
        if( !success || CloudVariables.CurrentHP == 0 )
        {
            GameRuns.Instance.ShowOneButtonMessagebox(Localization.Get("OK"), Localization.Get("CloudLoadFail"));
            return;
        }

        // Quest and Inven were encrypted on save, so they are decrypted before the mission panel
        // and AccessoryManager parse them.
        string strMissionE = PushEncryptor.Decrypt(CloudVariables.Quest);
        string strInvenE = PushEncryptor.Decrypt(CloudVariables.Inven);

        // Fields are applied in the same order onClickCloudSave writes them. Coin is cast to long
        // and CurrentHP to int to match the local types.
        GameDefine.Define._coin.Long                = (long)CloudVariables.Coin;
        GameDefine.Define._stage.Int                = CloudVariables.Stage;
        GameRuns.Instance.m_panelMain.MissionFromJsonString(strMissionE);
        GameDefine.Define._evolutionLv.Int          = CloudVariables.EvolutionLv;
        GameDefine.Define._attackLv.Int             = CloudVariables.AttackLv;
        GameDefine.Define._healthLv.Int             = CloudVariables.HealthLv;
        GameDefine.Define._attSklLv.Int             = CloudVariables.ActionSkillLv;
        GameDefine.Define._seoulCount.SetArray( CloudVariables.SoulCount );
        GameDefine.Define._sealCount.Int            = CloudVariables.SealCount;
        GameDefine.Define._stoneCount.Int           = CloudVariables.StoneCount;
        GameDefine.Define._abilityLv.SetArray( CloudVariables.AbilityLv );
        GameDefine.Define._armyLv.SetArray( CloudVariables.ArmyLv );
        GameDefine.Define._armyslotbuy.SetArray( CloudVariables.ArmySlotBuy );
        GameDefine.Define._armyslotidnr.SetArray( CloudVariables.ArmySlotIdnr );
        GameDefine.Define._invenCount.Int           = CloudVariables.InvenCount;
        AccessoryManager.Instance.fromJsonString(strInvenE);
        GameDefine.Define._pendant.Int              = CloudVariables.Pendent;
        GameDefine.Define._ring.Int                 = CloudVariables.Ring;
        SkillManager.Instance.FromJsonStringCooltime( CloudVariables.SkillCoolTime );
        SkillManager.Instance.FromJsonStringKeeptime( CloudVariables.SkillKeepTime );
        GPlayer.Instance.healthPoint                = (int)CloudVariables.CurrentHP;
        GameDefine.Define._talent.Int               = CloudVariables.Talent;
        GameDefine.Define._ispurchase               = CloudVariables.Purchase;
        GameDefine.Define._questNumLv.Int           = CloudVariables.QuestNumLv;
        GameDefine.Define._itemIdleTimeLv.Int       = CloudVariables.ItemIdleTimeLv;
        GameDefine.Define._isReviewed.Int           = CloudVariables.isReviewed;
        GameDefine.Define._sealIncreaseLv.Int       = CloudVariables.sealIncreaseLv;

        string strBuffAtt = CloudVariables.StoneBuffAttack;
        string strBuffHP  = CloudVariables.StoneBuffHealth;
        string strBuffGold = CloudVariables.StoneBuffGameMoney;
        // All three keys are cleared first, so a buff missing from the cloud copy does not stay
        // behind locally. For example, a StoneBuffHealth of "0" leaves its key deleted, while any
        // other value is written back.
        PlayerPrefs.DeleteKey("CggI_tXHmwoQAhAP");
        PlayerPrefs.DeleteKey("CggI_tXHmwoQAhAQ");
        PlayerPrefs.DeleteKey("CggI_tXHmwoQAhAR");
        if( strBuffAtt != "0" )
        {
            PlayerPrefs.SetString("CggI_tXHmwoQAhAP", strBuffAtt);
        }
        if( strBuffHP != "0" )
        {
            PlayerPrefs.SetString("CggI_tXHmwoQAhAQ", strBuffHP);
        }
        if( strBuffGold != "0" )
        {
            PlayerPrefs.SetString("CggI_tXHmwoQAhAR", strBuffGold);
        }

        // load
        GameDefine.Define.Instance.save_information();

        // The scene reload runs only from this box's callback, so the player sees the confirmation
        // before GameRuns is loaded again.
        UIPanelMessageBox panel = GameRuns.Instance.GetPanel(GameRuns.ePanelType.MessageBox) as UIPanelMessageBox;
        panel.Show(UIPanelMessageBox.eType.OneButto, Localization.Get("OK"), Localization.Get("CloudLoad"),
                   this.CloudLoadCallback);
    }

    private void CloudLoadCallback() {
        AutoFade.LoadLevel("GameRuns", 0.5f, 0.5f, Color.black);
    }

    private void onClickReview(GameObject go) {
        GameDefine.Define.Instance.ConnectReviewPage();
    }

    private void onClickLanguage(GameObject go) {
        UIPanelLanguage panel = GameRuns.Instance.GetPanel(GameRuns.ePanelType.Language) as UIPanelLanguage;
        panel.Show();
    }

    private void onClickAlarm(GameObject go) {
        GameDefine.Define._enablealarm = !GameDefine.Define._enablealarm;
        m_obAlarmOff.SetActive(!GameDefine.Define._enablealarm);
        GameDefine.Define.Instance.save_option();
    }

    private void onClickMoreGame(GameObject go) {
        UIPanelMoreGame panel = GameRuns.Instance.GetPanel(GameRuns.ePanelType.MoreGame) as UIPanelMoreGame;
        panel.Show();
    }

    /// <summary>
    /// Quality on sets the frame-rate target to 40 and off sets it to 30. OnEnable only updates the
    /// arrows and does not set the frame rate.
    /// </summary>
    private void onClickQuality(GameObject go) {
        GameDefine.Define._enablequality = !GameDefine.Define._enablequality;
        m_obQualityArrow0.SetActive(!GameDefine.Define._enablequality);
        m_obQualityArrow1.SetActive(!m_obQualityArrow0.activeSelf);
        Application.targetFrameRate = GameDefine.Define._enablequality ? 40 : 30;
        GameDefine.Define.Instance.save_option();
    }

    private void onClickSpeechBubble(GameObject go) {
        GameDefine.Define._enablespeech = !GameDefine.Define._enablespeech;
        m_obSpeechOff.SetActive(!GameDefine.Define._enablespeech);
        // Turning speech off also clears balloons already on screen. Turning it on only changes
        // the flag.
        if( !GameDefine.Define._enablespeech )
        {
            UISpeechBalloon.Instance.ClearSpeech();
        }
        GameDefine.Define.Instance.save_option();
    }


    private void onClickPrologueAgain(GameObject go)
    {
        AudioManager.Instance.StopBGA();
        // The static retry flag is set before the scene load begins. The ending replay sets no
        // such flag.
        GamePrologue._isRetryView = true;
        AutoFade.LoadLevel("GamePrologue", 0.5f, 0.5f, Color.black);
    }
    
    private void onClickEndingAgain(GameObject go)
    {
        AudioManager.Instance.StopBGA();
        AutoFade.LoadLevel("GameEnding", 0.5f, 0.5f, Color.black);
    }

    #endregion

    #region      //====== DEBUG =====

    /// <summary>
    /// Debug helper that adds 3000 seals, saves the information and raises UIPanelMain's static
    /// label-update flag.
    /// </summary>
    private void onClickAddSeal() {
        GameRuns.Instance.play_wave("button_upgrade", false);
        GameDefine.Define._sealCount.Int +=3000;

        GameDefine.Define.Instance.save_information();
        UIPanelMain._isNeedLabelUpdate = true;
    }

    /// <summary>
    /// Works like onClickAddSeal, but adds 3000 stones.
    /// </summary>
    private void onClickAddStone() {
        GameRuns.Instance.play_wave("button_upgrade", false);
        GameDefine.Define._stoneCount.Int +=3000;

        GameDefine.Define.Instance.save_information();
        UIPanelMain._isNeedLabelUpdate = true;
    }

    /// <summary>
    /// Resets all Game Center achievements and ignores the result passed to the callback.
    /// </summary>
    private void onClickResetAllAchievement() {
        UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements (
            delegate(bool resetResult) {
            }
        );
    }
    #endregion
}
