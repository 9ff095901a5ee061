/*
 * Runs one shop entry whose behaviour is chosen by the ID of its StaticData.iShop record. IDs 0–1
 * are free video rewards with a 20-minute cooldown, 2–4 are timed buffs bought with stones, 5
 * trades stones for gold, 6–7 are stone upgrades with three levels, and 8–11 are dollar purchases.
 * initialize fills the labels, picks which of the three buttons is shown and calls
 * SetEnableStoneButton to set their enabled state. Cooldowns and buffs are kept as PlayerPrefs
 * strings holding DateTime.ToBinary timestamps. Update reads m_data from initialize, polls those
 * keys and the shared stone count, and redraws the countdown labels once per second.
 */
using UnityEngine;
using System;

public class UIPanelContentShop : MonoBehaviour
{
    /// <summary>
    /// Shown only when the record's UseStoneNum is 0; clicking it starts the video cooldown.
    /// </summary>
    [SerializeField] private GameObject m_btnFree;
    /// <summary>
    /// Shown for paid records with an ID below 8.
    /// </summary>
    [SerializeField] private GameObject m_btnStone;
    /// <summary>
    /// Shown for paid records with ID 8 or above.
    /// </summary>
    [SerializeField] private GameObject m_btnDollar;

    [SerializeField] private UILabel m_strStoneCost;
    [SerializeField] private UILabel m_strDollarCost;
    [SerializeField] private UILabel m_strName;
    [SerializeField] private UILabel m_strDesc;
    [SerializeField] private UITexture m_texPortrait;
    /// <summary>
    /// Countdown for the video cooldown (IDs 0–1), active while the free button is disabled.
    /// </summary>
    [SerializeField] private UILabel m_strRemainVideoTime;
    /// <summary>
    /// Countdown for the timed buffs (IDs 2–4).
    /// </summary>
    [SerializeField] private UILabel m_strRemainBuffTime;

    /// <summary>
    /// Shown on dollar entries while _ispurchase is 0 and _isEnableBanner is set.
    /// </summary>
    [SerializeField] private GameObject m_obRemoveAD;

    private StaticData.iShop m_data;

    /// <summary>
    /// PlayerPrefs keys indexed by shop IDs 0–4; each stored value is a DateTime.ToBinary timestamp
    /// written as a string.
    /// </summary>
    private string[] m_strKey = new string[5];

    /// <summary>
    /// Stone cost of upgrade IDs 6 and 7, indexed by current level: level 0 costs 100, 1 costs 150,
    /// 2 costs 200; level 3 is the maximum, so no fourth entry is read.
    /// </summary>
    private int[] m_iUseNum = new int[]{ 100,150,200 };

    /// <summary>
    /// Stone count at the last button refresh, compared in Update to catch changes made elsewhere.
    /// </summary>
    private int m_laststone;

    /// <summary>
    /// Adds up frame time so key and stone polling runs about every 0.05 seconds, not every frame.
    /// </summary>
    private float m_timerObserve;

    private float m_timerRemain;

    /// <summary>
    /// Whether this record's key existed at the last refresh, so Update only refreshes on a change.
    /// </summary>
    private bool m_isHaveKey;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnFree,onClickFree);
        GameDefine.Define.Instance.AddClickEventListener(m_btnStone,onClickStone);
        // The dollar button shares onClickStone, which sends the purchase event for IDs 8–11.
        GameDefine.Define.Instance.AddClickEventListener(m_btnDollar,onClickStone);

        // The order must match shop IDs 0–4, because Update, SetEnableStoneButton and the click
        // handlers index by m_data.ID; initialize and the click handlers repeat these literals.
        m_strKey[0] = "CggI_tXHmwoQAhBF";
        m_strKey[1] = "CggI_tXHmwoQAhBG";
        m_strKey[2] = "CggI_tXHmwoQAhAP";
        m_strKey[3] = "CggI_tXHmwoQAhAQ";
        m_strKey[4] = "CggI_tXHmwoQAhAR";
    }

    void OnEnable()
    {
        // Starting at 1 makes the first Update after the panel opens redraw the countdown without
        // a one-second wait.
        m_timerRemain = 1.0F;
    }

    void OnDisable()
    {
        
    }

    void Start()
    {
        
    }

    void Update()
    {
        m_timerObserve += Time.deltaTime;

        if(m_timerObserve > 0.05F)
        {
            m_timerObserve = 0F;

            // For video entries only the key's presence matters, e.g. when the countdown below
            // deletes it at expiry.
            if(m_data.ID < 2)
            {
                bool hasKey = PlayerPrefs.HasKey(m_strKey[m_data.ID]);

                if(hasKey != m_isHaveKey)
                {
                    SetEnableStoneButton();
                    m_isHaveKey = hasKey;
                }
            }
            else if(m_data.ID < 5)
            {
                // Buff entries also watch the stone count, because their button needs enough
                // stones as well as no running buff.
                bool hasKey = PlayerPrefs.HasKey(m_strKey[m_data.ID]);

                if(hasKey != m_isHaveKey || m_laststone != GameDefine.Define._stoneCount.Int)
                {
                    SetEnableStoneButton();
                    m_isHaveKey = hasKey;
                    m_laststone = GameDefine.Define._stoneCount.Int;
                }
            }
            else if(m_data.ID >= 5 && m_data.ID <= 8)
            {
                // Gold and upgrade entries depend only on the stone count.
                if(m_laststone != GameDefine.Define._stoneCount.Int)
                {
                    SetEnableStoneButton();
                    m_laststone = GameDefine.Define._stoneCount.Int;
                }
            }
        }

        if(m_data.ID == 0 || m_data.ID == 1)
        {
            if(m_strRemainVideoTime.gameObject.activeSelf == true)
            {
                m_timerRemain += Time.deltaTime;

                if(m_timerRemain >= 1F)
                {
                    m_timerRemain = 0F;

                    if(PlayerPrefs.HasKey(m_strKey[m_data.ID]))
                    {
                        TimeSpan delta    = GameDefine.Define.Instance.DeltaTime(long.Parse(PlayerPrefs.GetString(m_strKey[m_data.ID])),DateTime.Now.ToBinary());
                        // Remaining seconds of the 1200-second cooldown; e.g. 300 s after the
                        // click, delta_s is 900, giving 15 min 0 s and "15:00".
                        int      delta_s  = (int)(1200.0D - delta.TotalSeconds);
                        int      remainM  = delta_s / 60;
                        int      remainS  = delta_s - remainM * 60;

                        // Past expiry delta_s is negative; e.g. -5 gives remainM 0 (integer
                        // division truncates toward zero) and remainS -5, and both clamp to 0 so
                        // the label reads "00:00".
                        if(remainM <= 0)
                        {
                            remainM = 0;
                        }

                        if(remainS <= 0)
                        {
                            remainS = 0;
                        }

                        m_strRemainVideoTime.text = string.Format("{0:00}:{1:00}", remainM, remainS);

                        // Also clears the cooldown when elapsed time is negative, i.e. the saved
                        // timestamp is later than the current clock.
                        if(delta_s < 0 || delta.TotalSeconds < 0.0D)
                        {
                            PlayerPrefs.DeleteKey(m_strKey[m_data.ID]);

                            GameDefine.Define.Instance.SetButtonEnable(m_btnFree,true);
                            m_strRemainVideoTime.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // No key means no cooldown, so the free button is usable again.
                        GameDefine.Define.Instance.SetButtonEnable(m_btnFree,true);
                        m_strRemainVideoTime.gameObject.SetActive(false);
                    }
                }
            }
        }

        if(m_data.ID == 2 || m_data.ID == 3 || m_data.ID == 4)
        {
            if(m_strRemainBuffTime.gameObject.activeSelf == true)
            {
                m_timerRemain += Time.deltaTime;

                if(m_timerRemain >= 1F)
                {
                    m_timerRemain = 0F;

                    if(PlayerPrefs.HasKey(m_strKey[m_data.ID]))
                    {
                        TimeSpan delta  = GameDefine.Define.Instance.DeltaTime(long.Parse(PlayerPrefs.GetString(m_strKey[m_data.ID])),DateTime.Now.ToBinary());
                        // Remaining seconds of the 600-second buff; e.g. 125 s elapsed gives 475
                        // s, shown as "07:55".
                        int      time_s = 600 - (int)delta.TotalSeconds;
                        int      time_m = time_s / 60;
                        int      left_s = time_s-time_m*60;

                        if(time_m <= 0)
                            time_m = 0;
                        if(left_s <= 0)
                            left_s = 0;

                        m_strRemainBuffTime.text = string.Format("{0:00}:{1:00}",time_m,left_s);

                        // When the buff time is up the stone button is re-enabled and its
                        // countdown hidden.
                        if(time_s < 0)
                        {
                            GameDefine.Define.Instance.SetButtonEnable(m_btnStone,true);
                            m_strRemainBuffTime.gameObject.SetActive(false);
                        }
                    }
                    else if(m_strRemainBuffTime.gameObject.activeSelf)
                    {
                        GameDefine.Define.Instance.SetButtonEnable(m_btnStone,true);
                        m_strRemainBuffTime.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the description from the record's DescCode, passing a value that depends on the ID.
    /// </summary>
    private void SetDescText()
    {
        if(m_data.ID == 0)
        {
            string dropProb = "10 ~ 15";
            
            m_strDesc.text = Localization.Get(m_data.DescCode,dropProb);
        }
        else if(m_data.ID == 1)
        {
            // Reward is 100 times the current stage's coin value plus the player's coin bonus;
            // e.g. value 50 and increase 0.2 give 5000 + 1000 = "6,000G".
            long   gold          = GameRuns.Instance.GetCoinValue(GameDefine.Define._stage.Int) * 100;
            float  increaseValue = GPlayer.Instance.GetLastCoinIncreaseAfterEnemyKill(false);
            
            if(increaseValue > 0)
            {
                gold += Mathf.RoundToInt(gold * increaseValue);
            }
            
            string goldText  = gold.ToString("#,##0") + "G";
            
            m_strDesc.text = Localization.Get(m_data.DescCode,goldText);
        }
        else if(m_data.ID == 5)
        {
            // Same formula as the ID 5 purchase in onClickStone, so the gold shown matches the
            // gold granted.
            long   gold          = GameRuns.Instance.GetCoinValue(GameDefine.Define._stage.Int) * 1000;
            float  increaseValue = GPlayer.Instance.GetLastCoinIncreaseAfterEnemyKill(false);
            
            if(increaseValue > 0)
            {
                gold += Mathf.RoundToInt(gold * increaseValue);
            }
            
            string goldText  = gold.ToString("#,##0") + "G";
            
            m_strDesc.text = Localization.Get(m_data.DescCode,goldText);
        }
        else if(m_data.ID == 6)
        {
            int maxLv       = 3;
            // Clamped to 1–3, so level 0 is described as level 1 and anything above 3 as 3.
            int currentLv   = Mathf.Clamp(GameDefine.Define._questNumLv.Int, 1, maxLv);

            m_strDesc.text = Localization.Get(m_data.DescCode,currentLv);
            m_strDesc.fontSize = 18;
        }
        else if(m_data.ID == 7)
        {
            int maxLv       = 3;
            int currentLv   = Mathf.Clamp(GameDefine.Define._itemIdleTimeLv.Int, 1, maxLv);

            // The shown value is level times 30; e.g. level 2 passes 60.
            m_strDesc.text = Localization.Get(m_data.DescCode,(currentLv*30));
            m_strDesc.fontSize = 18;
        }
        else
        {
            m_strDesc.text = Localization.Get(m_data.DescCode);
        }
    }

    /// <summary>
    /// Re-applies the stored record so labels and buttons pick up changed game state.
    /// </summary>
    public void initialize()
    {
        initialize(m_data);
    }

	public void initialize(StaticData.iShop data)
    {
        m_data       = data;

        // Sets the baseline so Update does not refresh straight away for a stone change it has not
        // seen.
        m_laststone  = GameDefine.Define._stoneCount.Int;

        // Seeds the key state for IDs 0–4 with the same literals as m_strKey, so Update only
        // reacts to later changes.
        if(m_data.ID == 0)
        {
            m_isHaveKey = PlayerPrefs.HasKey("CggI_tXHmwoQAhBF");
        }
        else if(m_data.ID == 1)
        {
            m_isHaveKey = PlayerPrefs.HasKey("CggI_tXHmwoQAhBG");
        }
        else if(m_data.ID == 2)
        {
            m_isHaveKey = PlayerPrefs.HasKey("CggI_tXHmwoQAhAP");
        }
        else if(m_data.ID == 3)
        {
            m_isHaveKey = PlayerPrefs.HasKey("CggI_tXHmwoQAhAQ");
        }
        else if(m_data.ID == 4)
        {
            m_isHaveKey = PlayerPrefs.HasKey("CggI_tXHmwoQAhAR");
        }

        m_texPortrait.mainTexture = Resources.Load<Texture>("Texture/Shop/"+m_data.IconName);

        // Upgrade entries append their current level to the name, e.g. "… Lv2".
        if(m_data.ID == 6)
        {
            m_strName.text = Localization.Get(m_data.NameCode)+ " Lv" +GameDefine.Define._questNumLv.Int;
        }
        else if(m_data.ID == 7)
        {
            m_strName.text = Localization.Get(m_data.NameCode)+ " Lv" +GameDefine.Define._itemIdleTimeLv.Int;
        }
        else
        {
            m_strName.text = Localization.Get(m_data.NameCode);
        }

        m_strStoneCost.text = m_data.UseStoneNum.ToString();

        // Exactly one button is shown: free when the cost is 0, otherwise stone below ID 8 and
        // dollar from ID 8; e.g. ID 3 with a cost of 50 shows the stone button.
        m_btnFree.SetActive(m_data.UseStoneNum == 0);
        m_btnStone.SetActive(!m_btnFree.activeSelf && m_data.ID < 8);
        m_btnDollar.SetActive(!m_btnFree.activeSelf && m_data.ID >= 8);

        SetDescText();

        if(m_data.ID >= 8)
        {
            // Indexed by ID - 8, so this covers IDs 8–11.
            string[] dollarString =  new string[]{"$1.99","$4.99","$9.99","$49.99"};

            // iOS with Korean system language shows a different price set.
            if(GameDefine.Define._OSType == GameDefine.eTYPE_OS.IOS && Application.systemLanguage == SystemLanguage.Korean)
            {
                dollarString[0]="2.19$";
                dollarString[1]="5.49$";
                dollarString[2]="10.99$";
                dollarString[3]="54.99$";
            }

            m_strDollarCost.text = dollarString[m_data.ID - 8];

            m_obRemoveAD.SetActive(GameDefine.Define._ispurchase == 0 && GameDefine.Define._isEnableBanner);
        }

        // Runs last, so enabled states are set against the buttons just shown.
        SetEnableStoneButton();
    }

    /// <summary>
    /// Sets whether the visible button can be pressed and which countdown label shows; only the
    /// free or stone button is handled.
    /// </summary>
    private void SetEnableStoneButton()
    {
        if(m_btnFree.activeSelf == true)
        {
            bool enable = true;

            if(PlayerPrefs.HasKey(m_strKey[m_data.ID]))
            {
                long savedTime = long.Parse(PlayerPrefs.GetString(m_strKey[m_data.ID]));
                TimeSpan delta  = GameDefine.Define.Instance.DeltaTime(savedTime,DateTime.Now.ToBinary());

                // The free button stays disabled for 1200 seconds after the stored click time,
                // matching the "20:00" written in onClickFree.
                if(delta.TotalSeconds < 1200.0D)
                {
                    enable = false;
                }
            }

            GameDefine.Define.Instance.SetButtonEnable(m_btnFree,enable);
            // The countdown is visible exactly while the free button is disabled.
            m_strRemainVideoTime.gameObject.SetActive(!enable);
        }
        else if(m_btnStone.activeSelf)
        {
            bool enable = false;

            switch(m_data.ID)
            {
                // A buff can be bought only with enough stones and no buff key already stored.
                case 2 : enable = GameDefine.Define._stoneCount.Int >= m_data.UseStoneNum && PlayerPrefs.HasKey(m_strKey[m_data.ID]) == false; break;
                case 3 : enable = GameDefine.Define._stoneCount.Int >= m_data.UseStoneNum && PlayerPrefs.HasKey(m_strKey[m_data.ID]) == false; break;
                case 4 : enable = GameDefine.Define._stoneCount.Int >= m_data.UseStoneNum && PlayerPrefs.HasKey(m_strKey[m_data.ID]) == false; break;
                case 5 :
                    enable = GameDefine.Define._stoneCount.Int >= m_data.UseStoneNum;
                    m_strRemainBuffTime.gameObject.SetActive(false);
                break;
                case 6 :
                {
                    int maxLv = 3;
                    // At level 3 or above the cost is 0, the label shows "MAX" and the button
                    // stays disabled; e.g. level 1 costs 150.
                    int useNum = GameDefine.Define._questNumLv.Int >= maxLv ? 0 : m_iUseNum[GameDefine.Define._questNumLv.Int];

                    enable = GameDefine.Define._questNumLv.Int < maxLv && GameDefine.Define._stoneCount.Int >= useNum;
                    m_strRemainBuffTime.gameObject.SetActive(false);
                    m_strStoneCost.text = (GameDefine.Define._questNumLv.Int >= maxLv ? "MAX" : useNum.ToString());
                }
                break;
                
                case 7 :
                {
                    int maxLv = 3;
                    int useNum = GameDefine.Define._itemIdleTimeLv.Int >= maxLv ? 0 : m_iUseNum[GameDefine.Define._itemIdleTimeLv.Int];

                    enable = GameDefine.Define._itemIdleTimeLv.Int < maxLv && GameDefine.Define._stoneCount.Int >= useNum;
                    m_strRemainBuffTime.gameObject.SetActive(false);
                    m_strStoneCost.text = (GameDefine.Define._itemIdleTimeLv.Int >= maxLv ? "MAX" : useNum.ToString());
                }
                break;
            }

            // For buff entries the countdown label follows the key's presence.
            if(m_data.ID >= 2 && m_data.ID <= 4)
            {
                m_strRemainBuffTime.gameObject.SetActive(PlayerPrefs.HasKey(m_strKey[m_data.ID]));
            }

            GameDefine.Define.Instance.SetButtonEnable(m_btnStone,enable);
        }
    }

    #region =========== 클릭 이벤트 ===========

    /// <summary>
    /// Disables the button, shows a full 20-minute countdown, stores the click time and plays the
    /// video; the key array covers only IDs 0 and 1.
    /// </summary>
    private void onClickFree(GameObject go)
    {
        GameDefine.Define.Instance.SetButtonEnable(m_btnFree,false);
        m_strRemainVideoTime.gameObject.SetActive(true);
        m_strRemainVideoTime.text = "20:00";

        string[] key = new string[2]{"CggI_tXHmwoQAhBF","CggI_tXHmwoQAhBG"};
        // The timestamp is stored before the ad is shown, so the cooldown runs from the click.
        PlayerPrefs.SetString(key[m_data.ID],DateTime.Now.ToBinary().ToString());

        UnityAdsManager.Instance.ShowUnityAdsVedio(m_data.ID);
    }

    /// <summary>
    /// Applies the purchase for the record's ID; only stone purchases set dirty, which triggers the
    /// label refresh and save at the end.
    /// </summary>
    private void onClickStone(GameObject go)
    {
        bool dirty = false;

        switch(m_data.ID)
        {
            case 2 :
            {
                GameRuns.Instance.play_wave("button_upgrade",false);

                // Stone sufficiency is checked in SetEnableStoneButton, which enables this button
                // only when the count covers the cost.
                GameDefine.Define._stoneCount.Int -= m_data.UseStoneNum;
                PlayerPrefs.SetString("CggI_tXHmwoQAhAP",DateTime.Now.ToBinary().ToString());

                // Buff IDs 2–4 map to store buff indices 0–2.
                GameRuns.Instance.m_panelMain.m_obShopBuff.BeginStoreBuff(0);

                dirty = true;

                GPlayer.Instance.CreateStoreBuffEffect();
            }
            break;
            case 3 :
            {
                GameRuns.Instance.play_wave("button_upgrade",false);

                GameDefine.Define._stoneCount.Int -= m_data.UseStoneNum;
                PlayerPrefs.SetString("CggI_tXHmwoQAhAQ",DateTime.Now.ToBinary().ToString());

                GameRuns.Instance.m_panelMain.m_obShopBuff.BeginStoreBuff(1);

                dirty = true;
            }
            break;
            case 4 :
            {
                GameRuns.Instance.play_wave("button_upgrade",false);

                GameDefine.Define._stoneCount.Int -= m_data.UseStoneNum;
                PlayerPrefs.SetString("CggI_tXHmwoQAhAR",DateTime.Now.ToBinary().ToString());

                GameRuns.Instance.m_panelMain.m_obShopBuff.BeginStoreBuff(2);

                dirty = true;
            }
            break;
            case 5 :
            {
                long gold = GameRuns.Instance.GetCoinValue(GameDefine.Define._stage.Int) * 1000;
                float increaseValue = GPlayer.Instance.GetLastCoinIncreaseAfterEnemyKill(false);

                if(increaseValue > 0) {
                    gold += Mathf.RoundToInt(gold * increaseValue);
                }

                GameDefine.Define._coin.Long += gold;
                // Gold is added first and then the cost is taken from the stones; the result panel
                // shows the amount granted.
                GameDefine.Define._stoneCount.Int -= m_data.UseStoneNum;

                UIPanelVideoResult panel = GameRuns.Instance.GetPanel(GameRuns.ePanelType.VideoResult) as UIPanelVideoResult;
                panel.Show(UIPanelVideoResult.eType.GetGold,gold);

                dirty = true;
            }
            break;

            case 6 :
            {
                int maxLv  = 3;
                int lv     = GameDefine.Define._questNumLv.Int;

                if(lv < maxLv)
                {
                    // Cost is read at the level before the increment; e.g. level 0 pays 100 and
                    // becomes level 1.
                    int useNum = m_iUseNum[GameDefine.Define._questNumLv.Int];

                    GameDefine.Define._questNumLv.Int = lv + 1;
                    GameDefine.Define._stoneCount.Int -= useNum;

                    dirty = true;

                    GameRuns.Instance.play_wave("sell",false);

                    // Name, description and button are refreshed at once so the next level's cost
                    // and "MAX" state show.
                    m_strName.text = Localization.Get(m_data.NameCode)+ " Lv" +GameDefine.Define._questNumLv.Int;
                    SetDescText();
                    SetEnableStoneButton();
                }
            }
            break;

            case 7 :
            {
                int maxLv  = 3;
                int lv     = GameDefine.Define._itemIdleTimeLv.Int;

                if(lv < maxLv)
                {
                    int useNum = m_iUseNum[GameDefine.Define._itemIdleTimeLv.Int];

                    GameDefine.Define._itemIdleTimeLv.Int = lv + 1;
                    GameDefine.Define._stoneCount.Int -= useNum;

                    dirty = true;

                    GameRuns.Instance.play_wave("sell",false);

                    m_strName.text = Localization.Get(m_data.NameCode)+ " Lv" +GameDefine.Define._itemIdleTimeLv.Int;
                    SetDescText();
                    SetEnableStoneButton();
                }
            }
            break;

            case 8:
            {
                // Dollar IDs 8–11 map to purchase events 0–3; dirty stays false, so nothing is
                // saved here.
                GameRuns.Instance.SendPurchaseEvent(0);
            }
            break;

            case 9:
            {
                GameRuns.Instance.SendPurchaseEvent(1);
            }
            break;

            case 10:
            {
                GameRuns.Instance.SendPurchaseEvent(2);
            }
            break;

            case 11:
            {
                GameRuns.Instance.SendPurchaseEvent(3);
            }
            break;
        }

        if(dirty)
        {
            // Flags the main panel's labels for update and saves the changed stone, coin or level
            // values.
            UIPanelMain._isNeedLabelUpdate = true;
            GameDefine.Define.Instance.save_information();
        }
    }

    #endregion
}
