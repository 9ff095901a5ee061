/*
 * Runs the main battle scene as a singleton MonoBehaviour. Awake loads saved options and progress,
 * then Start builds the landscape, enemy, player and army-slot colleagues for the current stage
 * and starts its music. On each unpaused frame, Update releases queued drop items at most one per
 * 0.1 seconds, keeps the evolution effect above the player and advances the camera shake. Most
 * choices key off the zero-based GameDefine.Define._stage plus one, where multiples of 10 and 100
 * mark boss stages. Panels are created on first request and then reused. Purchase and video-ad
 * callbacks pause and resume the game through the same flag and grant currency that is saved
 * through GameDefine.Define.
 */
using UnityEngine;
using System.Collections.Generic;
using Trollpants.CloudOnce;

/// <summary> Represents Game Manager </summary>
public class GameRuns : GameBasic
{
	/// <summary> 스크롤 기본 바닥 위치 </summary>
	public const float FLOOR = -550.0f;

	/// <summary> Instance </summary>
	private static GameRuns m_instance;

	/// <summary> Instance</summary>
	public static GameRuns Instance { get { return m_instance; } }

	/// <summary> 몬스터, 아이템 등의 카메라</summary>
	public Camera[] m_camera;	

	/// <summary> 배경음악 </summary>
	private static AudioClip[] m_bgm = new AudioClip[3];

	/// <summary> 진화 레벨업 애니 </summary>
	private GameObject m_isEvolutioning;
	/// <summary> 템 드랍 타이머 </summary>
	private float m_timerDropItem;
	/// <summary> 브금 카운트</summary>
	private int m_bgmCount;
	/// <summary> 카메라 쉐이크 </summary>
	[HideInInspector]
	public CameraShake m_cameraShake = new CameraShake();

	/// <summary> UIPanelMain </summary>
	public UIPanelMain		m_panelMain;
	/// <summary> 기믹 효과 </summary>
	public GameObject[]		m_obFatalef;
	/// <summary> 기믹 타격 효과 </summary>
	public GameObject[]		m_obHitef;
	/// <summary> 코인 </summary>
	public GameObject		m_obItemCoin;
	/// <summary> 봉인석 </summary>
	public GameObject		m_obItemSeal;
	/// <summary> 영혼조각</summary>
	public GameObject[]		m_obItemSoul;
	/// <summary> 신수의 결정 </summary>
	public GameObject		m_obItemStone;
	/// <summary> 악세서리 </summary>
	public GameObject		m_obAccessory;
	/// <summary> 퀘스트 아이템 </summary>
	public GameObject[]		m_obQuest;
	/// <summary> 드랍아이템 </summary>
	private List<int>	m_arrDropItem = new List<int>();

	/// <summary> 체험판에서의 Alpha Blend Mode 설정</summary>
	public EasyMotion2D.SpriteRenderModeSetting[] m_alphaBlendMode;

	/// <summary> PanelConfirm </summary>
	private UIPanelQuestComfirm		m_panelQuestConfirm;
	/// <summary> PanelMessageBox </summary>
	private UIPanelMessageBox		m_panelMessagebox;
	/// <summary> PanelRebirthAsk </summary>
	private UIPanelRebirthAsk		m_panelRebirthAsk;
	/// <summary> PanelStateShow </summary>
	private UIPanelStateShow		m_panelShowState;
	/// <summary> PanelSummonResult </summary>
	private UIPanelSummonResult		m_panelSummonResult;
	/// <summary> PanelAccessory </summary>
	private UIPanelAccessory		m_panelAccessory;
	/// <summary> PanelAccessoryMixResult </summary>
	private UIPanelAccessoryMixResult m_panelMixResult;
	/// <summary> PanelAccessoryMix </summary>
	private UIPanelAccessoryMix		m_panelMix;
	/// <summary> PanelInvenAddAsk </summary>
	private UIPanelInvenAddAsk		m_panelInvenAdd;
	/// <summary> PanelPause </summary>
	private UIPanelPause			m_panelPause;
	/// <summary> PanelColleagueState </summary>
	private UIPanelColleagueState	m_panelColleagueState;
	/// <summary> PanelLoading </summary>
	private UIPanelBasic			m_panelLoading;
	/// <summary> PanelVideoResult </summary>
	private UIPanelVideoResult		m_panelVideoResult;
	/// <summary> PanelLanguage </summary>
	private UIPanelLanguage			m_panelLanguage;
	/// <summary> PanelMoreGame </summary>
	private UIPanelMoreGame			m_panelMoreGame;
	/// <summary> PanelReview </summary>
	private UIPanelReviewAsk		m_panelReview;
	
	/// <summary> 적</summary>
	private GEnemy	m_obEnemy;
	/// <summary> 플레이어 </summary>
	private GPlayer	m_obPlayer;
	/// <summary> 적 객체 Rect </summary>
	private Rect m_rectEnemy;
	/// <summary> Item CoinEffect 나올 위치 </summary>
	private Vector3 m_goldpos;
	/// <summary> 배경 </summary>
	private GameObject m_obLandscape;

	/// <summary> 동료 </summary>
	private List<GColleague> m_arrColleague = new List<GColleague>();

	/// <summary> 배경이미지 Appearance Type 0,2:Cold, 1,3:Hot </summary>
	public int CurrentAppearance
	{	// 100의 자리로 판별
		// The result is the parity of the hundreds digit of the zero-based stage: stage 250 gives
		// 2 % 2 = 0, and stage 150 gives 1. GetMissionWithRandom and the middle-boss and
		// normal-mob lookups in CreateEnemy use this value.
		get { return ((GameDefine.Define._stage.Int / 100) % 2); }
	}
	/// <summary> Get Drop Item</summary>
	public List<int> GetDropItem { get { return m_arrDropItem; } }
	/// <summary> Get Enemy Rect </summary>
	public Rect GetEnemyRect { get { return m_rectEnemy; } }
	/// <summary> Get Colleague</summary>
	public List<GColleague> GetColleague { get { return m_arrColleague; } }

	private void OnApplicationPause(bool pauseStatus)
	{
	}

	/// <summary>
	/// Awake 광고초기화. 옵션, 게임정보 불러오기.
	/// </summary>
	private void Awake()
	{
		// Instance returns this field, so it stays null until Awake has run.
		m_instance = this;
		
		// These are read here, before Start, because Start reads the stage and army slots, and the
		// frame-rate line below reads the quality flag, from GameDefine.Define.
		GameDefine.Define.Instance.read_option();
		GameDefine.Define.Instance.read_information();

		Application.targetFrameRate = GameDefine.Define._enablequality ? 40 : 30;
	}

	/// <summary> 초기화 </summary>
	private void Start()
	{
		// The list is cleared so it holds only the colleagues created below, since CreateColleague
		// only appends.
		m_arrColleague.Clear();
		
		CreateLandscape();
		CreateEnemy();
		CreatePlayer();

		// 로타는 항상 존재하기에 size <= 1
		for (int i=0; i!=GameDefine.Define._armyslotidnr.GetSize();++i)
		{
			// A slot value above zero is a colleague id. Zero or less marks an empty slot and
			// creates nothing.
			if (GameDefine.Define._armyslotidnr.At(i) > 0)
			{
				CreateColleague(GameDefine.Define._armyslotidnr.At(i));
			}
		}
		
		// This runs after all units exist and receives the camera array. m_camera[0] is also the
		// parent of every panel that CreatePanel makes.
		GameDefine.Define.Instance.SubmitScreenRatio(m_camera);

		// This plays the stage music once the units exist. CreateEnemy may already have called
		// LoadBGM on boss stages and on the first stage of each ten.
		LoadBGM();
		
		// 항상 실행상태
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		AdColony.Configure("1.00", "ADCOLONY_APP_ID", "ADCOLONY_ZONE_ID");

		// Sends at most one query to Google for owned purchases; QueryInventorySucceeded then
		// stores any that are still unconsumed.
		CheckPurchase_QueryInventory();
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// Adcolony, Unity Ads, Vungle, Google Inapp Event Register 
	/// </summary>
	private void OnEnable()
	{ // 여기서 초기화
		// Unity Ads
		UnityAdsManager.UnityAdsVideoCompleted += UnityAdsVideoCompleted;
		// Vungle
		Vungle.onAdFinishedEvent += VungleEndedEvent;
		// AdColony
		AdColony.OnVideoFinished = AdColonyVideoFinished;
		// Google Inapp
		GoogleIABEventListener.QueryInventorySucceeded += QueryInventorySucceeded;
		// Each += here has a matching -= in OnDisable. Without it, the static events would keep a
		// handler of a disabled manager, and re-enabling would add a second copy.
		GoogleIABEventListener.QueryInventoryFailed += QueryInventoryFailed;
		GoogleIABEventListener.PurchaseFailed += PurchaseFailed;
		GoogleIABEventListener.ConsumePurchaseSucceeded += ConsumePurchaseSucceeded;
		GoogleIABEventListener.ConsumePurchaseFailed += ConsumePurchaseFailed;
	}
	/// <summary>
	/// Adcolony, Unity Ads, Vungle, Google Inapp Event Unregister
	/// </summary>
	private void OnDisable()
	{
		// Unity Ads
		UnityAdsManager.UnityAdsVideoCompleted -= UnityAdsVideoCompleted;
		// Vungle
		Vungle.onAdFinishedEvent -= VungleEndedEvent;
		// AdColony
		AdColony.OnVideoFinished = null;
		// Google Inapp
		GoogleIABEventListener.QueryInventorySucceeded -= QueryInventorySucceeded;
		// AdColony was given a single delegate by assignment, so it is cleared by setting it to
		// null above instead of by -=.
		GoogleIABEventListener.QueryInventoryFailed -= QueryInventoryFailed;
		GoogleIABEventListener.PurchaseFailed -= PurchaseFailed;
		GoogleIABEventListener.ConsumePurchaseSucceeded -= ConsumePurchaseSucceeded;
		GoogleIABEventListener.ConsumePurchaseFailed -= ConsumePurchaseFailed;
	}

	/// <summary> 구글인앱 쿼리하기. 처음 1회. </summary>
	private bool m_isQueryInventory;
	private void CheckPurchase_QueryInventory()
	{
		// While offline, the flag stays false so a later call can still query. Once a query has
		// been sent, every later call returns at once.
		if (m_isQueryInventory)
		{ return; }

		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			// Sends the whole product id list. The results arrive through QueryInventorySucceeded
			// or QueryInventoryFailed.
			Prime31.GoogleIAB.queryInventory(GameDefine.Define._arrInAppProducts.ToArray());
			m_isQueryInventory = true;
		}
	}

	/// <summary> 배경음 불러오기 </summary>
	private void LoadBGM()
	{
		// ac ends up as one of the three cached clips: index 2 (battle01) for boss stages,
		// otherwise index 0 or 1 taken in turn.
		AudioClip ac = null;
		int stage = GameDefine.Define._stage.Int+1;
		// Uses the one-based stage. Zero-based stage 9 gives 10, a boss stage, so battle01 plays.
		// Stage 10 gives 11, which is not a boss stage, so the normal tracks alternate.
		if (0 == (stage % 100) || 0 == (stage % 10))
		{	// 보스 브금으로!
			// m_bgm is static, so each clip is loaded from Resources once and reused by later
			// GameRuns instances too.
			if (null == m_bgm[2])
			{
				m_bgm[2] = Resources.Load("Sound/battle01") as AudioClip;
			}
			ac = m_bgm[2];
		}
		else
		{
			// Normal tracks alternate by the parity of m_bgmCount: 0 picks battle00 and 1 picks
			// battle02. The counter is raised after use, so the next normal load swaps tracks.
			if (0 == (m_bgmCount % 2))
			{
				if (null == m_bgm[0])
				{
					m_bgm[0] = Resources.Load("Sound/battle00") as AudioClip;
				}
			}
			else
			{
				if (null == m_bgm[1])
				{
					m_bgm[1] = Resources.Load("Sound/battle02") as AudioClip;
				}
			}
		
			ac = m_bgm[m_bgmCount%2];
			++m_bgmCount;
		}

		// Stops whatever is playing before the new clip starts looped. The music option picks 1.0
		// or 0.0 for the fourth argument, so the clip is still started when music is off.
		AudioManager.Instance.StopBGA();
		AudioManager.Instance.PlayAudioClip(ac, true, false, GameDefine.Define._enablemusic?1.0f:0.0f, 0.0f);
	}

	/// <summary> 드랍아이템 및 진화애니 구현 </summary>
	private void Update()
	{
		// While paused, the drop queue, the evolution-effect tracking and the camera-shake timer
		// all stand still.
		if (GameDefine.Define._isPause)
		{ return; }

		UpdateEvolution();
		UpdateDropItems();

		m_cameraShake.updae_timer();
	}

	/// <summary> 퍼즈 설정.
	/// 플레이어, 콜리그 애니메이션도 변경 </summary>
	public void SetGamePause(bool isPause)
	{
		// Update reads this global flag, so pausing also stops the drop queue. m_obPlayer must
		// already exist, which Start ensures.
		GameDefine.Define._isPause = isPause;
		m_obPlayer.SetAnimPause(isPause);
		foreach (GColleague colleague in GetColleague)
		{
			colleague.SetAnimPause(isPause);
		}
	}

	/// <summary> 코인 생성(CoinEffect에서 호출) </summary>
	public void CreateCoin(long cost, int cnt)
	{
		// Spawns cnt coins, each initialised with the same cost. A cnt of 0 spawns none.
		for (int i=0; i!=cnt; ++i)
		{
			GItemCoin goldmoney = Instantiate(m_obItemCoin).GetComponent<GItemCoin>();
			goldmoney.initialize(cost);
		}
	}

	/// <summary> 진화숫자 위치 업데이트 </summary>
	private void UpdateEvolution()
	{
		// The GameObject test is false both when the field is null and when the effect object has
		// been destroyed.
		if (m_isEvolutioning)
		{
			Vector3 pos = m_obPlayer.GetPosition();
			// The effect follows the player each frame, 50 units above the player's position.
			GameDefine.Define.Instance.setPosition(m_isEvolutioning.transform, pos.x, pos.y+50.0f);
		}
	}
	/// <summary> 콜리그 전장 진입시키기</summary>
	public void UpdateColleagueSequence()
	{
		// Calls RenewalSequence on every colleague, in list order.
		foreach(GColleague colleague in m_arrColleague)
		{
			colleague.RenewalSequence();
		}
	}

	/// <summary> 드랍아이템을 상황에 따라 플레이함(/s) </summary>
	private void UpdateDropItems()
	{
		if (0 == GetDropItem.Count)
		{ return; }

		// The timer runs only while items are queued and is reset to zero on each release. One
		// item leaves every 0.1 seconds at most, and a long frame does not release extra items.
		m_timerDropItem += Time.deltaTime;
		if (m_timerDropItem >= 0.1f)
		{
			m_timerDropItem = 0.0f;
			// maxItems caps the items released per tick. With 1, the queue drains at about ten
			// items per second.
			int maxItems = 1;
			for (int i=0;i<maxItems;++i)
			{
				if (0 == GetDropItem.Count)
				{ break; }

				// The list works as a FIFO queue of item codes: 0 coin, 1 accessory, 2
				// m_obItemSeal, 3 m_obItemStone, 20–26 soul fragments, and 100 or above quest
				// items. Any other code is removed and spawns nothing.
				int idnr = GetDropItem[0];
				GetDropItem.RemoveAt(0);

				if (0 == idnr)
				{
					// Coin worth is GetCoinValue for the current stage plus the player's
					// kill-bonus fraction, rounded. Stage 9 gives 47, and a 0.2 bonus adds
					// round(9.4) = 9, for 56.
					long cost = GetCoinValue(GameDefine.Define._stage.Int);
					float coinbonus = m_obPlayer.GetLastCoinIncreaseAfterEnemyKill(true);
					if (coinbonus > 0.0f)
					{
						cost += Mathf.RoundToInt(cost * coinbonus);
					}

					GItemCoin gold = Instantiate(m_obItemCoin).GetComponent<GItemCoin>();
					gold.initialize(cost);
				}
				else if (2 == idnr)
				{
					GItemSeal seal = Instantiate(m_obItemSeal).GetComponent<GItemSeal>();
					seal.initialize();
				}
				else if (idnr >= 20 && idnr <= 26)
				{
					// Soul data comes from the evolution entry for the next level, _evolutionLv +
					// 1.
					StaticData.iEvolution e = StaticData.EvolutionData.Instance.GetArrEvolution[GameDefine.Define._evolutionLv.Int + 1];
					
					int nIdx = idnr - 20;
					int fragGrade = -1;

					// Codes 20–26 map to prefab index 0–6 and soul type 1–7. The grade is set by
					// the first of Soul1Type, Soul2Type and Soul3Type that matches, so code 22
					// with Soul2Type 3 gives grade 1. No match leaves the grade at -1.
					if ((nIdx+1) == e.Soul1Type)
					{
						fragGrade = 0;
					}
					else if ((nIdx+1) == e.Soul2Type)
					{
						fragGrade = 1;
					}
					else if ((nIdx+1) == e.Soul3Type)
					{
						fragGrade = 2;
					}

					GItemSoul soul = Instantiate(m_obItemSoul[nIdx]).GetComponent<GItemSoul>();
					soul.initialize(e, fragGrade);
				}
				else if (idnr == 3)
				{
					GItemStone stone = Instantiate(m_obItemStone).GetComponent<GItemStone>();
					stone.initialize();
				}
				else if (idnr == 1)
				{
					GItemAccessory acs = Instantiate(m_obAccessory).GetComponent<GItemAccessory>();
					acs.initialize();
				}
				else if (idnr >= 100)
				{
					// Code 105 becomes mission 5 and the path Prefabs/ItemQuest05. The first
					// m_obQuest prefab whose name is contained in that path is spawned, and
					// nothing spawns when no name matches.
					int missionIdnr = idnr-100;
					string missionname = "Prefabs/ItemQuest" + missionIdnr.ToString("D2");

					foreach(GameObject quest in m_obQuest)
					{
						if (missionname.Contains(quest.name))
						{	//맵이름,퀘스트프리팹 매칭되는 아이템 생성
							GItemQuest item = Instantiate(quest).GetComponent<GItemQuest>();
							item.initialize(missionIdnr);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary> 적 생성하기 </summary>
	public void CreateEnemy()
	{
		// Only one enemy is kept. The previous one is destroyed immediately, so it is gone before
		// the new one is created and its Rect is read.
		if (m_obEnemy)
		{	//이전 적은 제거해준다
			DestroyImmediate(m_obEnemy.gameObject);
			m_obEnemy = null;
		}

		// Uses the one-based stage: 100, 200 and so on get the big boss, other multiples of 10 get
		// a middle boss for the current appearance, and every other stage gets a normal mob.
		int stage = GameDefine.Define._stage.Int + 1;
		string enemyIdAssetBoundleName = string.Empty;
		if (0 == (stage % 100))
		{	// 대boss stage
			enemyIdAssetBoundleName = StaticData.EnemyData.Instance.GetBigBossAssetID();
			LoadBGM();
			UIPanelEffect.Instance.ShowBossWarning();
		}
		else if (0 == (stage % 10))
		{	// 중boss stage
			enemyIdAssetBoundleName = StaticData.EnemyData.Instance.GetMiddleBossAssetID(CurrentAppearance);
			LoadBGM();
			UIPanelEffect.Instance.ShowBossWarning();
		}
		else
		{
			enemyIdAssetBoundleName = StaticData.EnemyData.Instance.GetNormalMobAssetID(CurrentAppearance);
			// Normal music is reloaded only on the first stage after a boss (31, 41 and so on), so
			// the normal stages within one ten keep the same track.
			if (1 == (stage % 10))
			{
				LoadBGM();
			}
			UIPanelEffect.Instance.ShowStageNotic();
		}
		
		string assetPath = "Prefabs/" + enemyIdAssetBoundleName;
		GameObject obj = Instantiate(Resources.Load(assetPath)) as GameObject;
		
		// The prefab must carry a GEnemy component. Its Rect is cached here for GetEnemyRect.
		m_obEnemy = obj.GetComponent("GEnemy") as GEnemy;
		m_rectEnemy = m_obEnemy.GetRect();
	}
	
	/// <summary> 플레이어 생성 </summary>
	public void CreatePlayer()
	{
		string assetPath = "Prefabs/Player";
		GameObject obj = Instantiate(Resources.Load(assetPath)) as GameObject;
		
		m_obPlayer = obj.GetComponent("GPlayer") as GPlayer;
		// Current and max HP are both set from the saved value, so the player starts every
		// creation at full health.
		long curHp = m_obPlayer.GetLastHealthPoint();

		m_obPlayer.healthPoint = curHp;
		m_obPlayer.maxHealthPoint = curHp;
		m_obPlayer.healthRestorePoint = m_obPlayer.GetLastHealthRestorePoint();
		m_obPlayer.attPoint = m_obPlayer.GetLastAttackPoint(false);

		Vector3 curPos = obj.transform.localPosition;
		// Only y is forced to FLOOR; x and z keep the prefab's values.
		curPos.y = FLOOR;
		obj.transform.localPosition = curPos;

		// An evolved player needs ChangeAnimation so the new instance shows the evolved look
		// instead of the prefab's default.
		if (GameDefine.Define._evolutionLv.Int > 0)
		{
			m_obPlayer.ChangeAnimation();
		}

		// Tells UIPanelMain to refresh its labels with the new stats.
		UIPanelMain._isNeedLabelUpdate = true;
	}

	/// <summary> 배경 생성 </summary>
	public void CreateLandscape()
	{
		// Choices use the one-based stage. Stage 10 gives LandscapeBoss. Stage 123 gives 23 < 50
		// with odd hundreds, so Landscape02. Stage 260 gives 60 with even hundreds, so
		// Landscape01.
		int stage = GameDefine.Define._stage.Int+1;
		string bgName = string.Empty;
		// The scene's existing Landscape-tagged object is kept when its name contains the chosen
		// name, which also matches Unity's (Clone) suffix. Otherwise it is replaced.
		m_obLandscape = GameObject.FindWithTag("Landscape");
		if (0 == (stage % 10))
		{
			//boss landscape
			bgName = "LandscapeBoss";
		}
		else if (stage %100 < 50)
		{
			bgName = (stage / 100)%2 == 0 ? "Landscape00" : "Landscape02";
		}
		else
		{
			bgName = (stage / 100)%2 == 0 ? "Landscape01" : "Landscape03";
		}
		
		if (bgName.Length>1)
		{
			if (m_obLandscape)
			{
				if (false == m_obLandscape.name.Contains(bgName))
				{
					DestroyImmediate(m_obLandscape);
					m_obLandscape = null;
					// Both creation paths place the landscape at the same fixed position with a
					// scale of 1.32.
					m_obLandscape = CreateGameObject("Prefabs/" + bgName, new Vector3(-577,60,0), new Vector3(1.32f,1.32f,1));
				}
			}
			else
			{
				m_obLandscape = CreateGameObject("Prefabs/" + bgName, new Vector3(-577,60,0), new Vector3(1.32f,1.32f,1));
			}
		}
	}

	/// <summary> 콜리그 생성 </summary>
	public void CreateColleague(int idnr, bool isSort = false)
	{
		// Prefab numbers are zero-based: idnr 3 loads Prefabs/Colleague02.
		string assetPath = string.Format("Prefabs/Colleague{0:00}", idnr-1);
		GameObject obj = Instantiate(Resources.Load(assetPath)) as GameObject;
		GColleague colleague = obj.GetComponent("GColleague") as GColleague;
		
		colleague.initialize(idnr);
		
		// New colleagues are appended, so with isSort false the list keeps creation order.
		m_arrColleague.Add(colleague);
		
		if (true == isSort)
		{
			// Sorting rebuilds the list in army-slot order from a copy. A colleague whose Idnr is
			// in no slot is left out, and each slot takes only the first match.
			List<GColleague> buffer = new List<GColleague>(m_arrColleague);
			m_arrColleague.Clear();
			for (int i=0;i!=GameDefine.Define._armyslotidnr.GetSize();++i)
			{
				foreach(GColleague find in buffer)
				{
					if (find.Idnr == GameDefine.Define._armyslotidnr.At(i))
					{
						m_arrColleague.Add(find);
						break;
					}
				}
			}
		}
	}
	
	#region This Panel Control.
	/// <summary> ePanelType으로 패널가져오기</summary>
	public UIPanelBasic GetPanel(ePanelType tb)
	{
		// Each case creates its panel on the first request through CreatePanel, which assigns the
		// matching field. Every later request returns that same instance.
		UIPanelBasic panelBasic = null;
		switch(tb)
		{
		case ePanelType.QuestConfirm:
			{
				if (null == m_panelQuestConfirm) {
					CreatePanel(ePanelType.QuestConfirm, "Panel/PanelQuestComfirm");
				};	panelBasic = m_panelQuestConfirm;
			}break;
		case ePanelType.MessageBox:
			{
				if (null == m_panelMessagebox) {
					CreatePanel(ePanelType.MessageBox, "Panel/PanelMessageBox");
				};	panelBasic = m_panelMessagebox;
			}break;
		case ePanelType.RebirthAsk:
			{
				if (null == m_panelRebirthAsk) {
					CreatePanel(ePanelType.RebirthAsk, "Panel/PanelRebirthAsk");
				};	panelBasic = m_panelRebirthAsk;	
			}break;
		case ePanelType.ShowState:
			{
				if (null == m_panelShowState) {
					CreatePanel(ePanelType.ShowState, "Panel/PanelStateShow");
				};	panelBasic = m_panelShowState;	
			}break;
		case ePanelType.SummonResult:
			{
				if (null == m_panelSummonResult) {
					CreatePanel(ePanelType.SummonResult, "Panel/PanelSummonResult");
				};	panelBasic = m_panelSummonResult;	
			}break;
		case ePanelType.Accessory:
			{
				if (null == m_panelAccessory) {
					CreatePanel(ePanelType.Accessory, "Panel/PanelAccessory");
				};	panelBasic = m_panelAccessory;	
			}break;
		case ePanelType.AccessoryMixResult:
			{
				if (null == m_panelMixResult) {
					CreatePanel(ePanelType.AccessoryMixResult, "Panel/PanelAccessoryMixResult");
				};	panelBasic = m_panelMixResult;	
			}break;
		case ePanelType.AccessoryMix:
			{
				if (null == m_panelMix) {
					CreatePanel(ePanelType.AccessoryMix, "Panel/PanelAccessoryMix");
				};	panelBasic = m_panelMix;	
			}break;
		case ePanelType.InvenAddAsk:
			{
				if (null == m_panelInvenAdd) {
					CreatePanel(ePanelType.InvenAddAsk, "Panel/PanelInvenAddAsk");
				};	panelBasic = m_panelInvenAdd;	
			}break;
		case ePanelType.Pause:
			{
				if (null == m_panelPause) {
					CreatePanel(ePanelType.Pause, "Panel/PanelPause");
				};	panelBasic = m_panelPause;	
			}break;
		case ePanelType.ColleagueState:
			{
				if (null == m_panelColleagueState) {
					CreatePanel(ePanelType.ColleagueState, "Panel/PanelColleagueState");
				};	panelBasic = m_panelColleagueState;	
			}break;
		case ePanelType.Loading:
			{
				if (null == m_panelLoading) {
					CreatePanel(ePanelType.Loading, "Panel/PanelLoading");
				};	panelBasic = m_panelLoading;	
			}break;
		case ePanelType.VideoResult:
			{
				if (null == m_panelVideoResult) {
					CreatePanel(ePanelType.VideoResult, "Panel/PanelVideoResult");
				};	panelBasic = m_panelVideoResult;	
			}break;
		case ePanelType.Language:
			{
				if (null == m_panelLanguage) {
					CreatePanel(ePanelType.Language, "Panel/PanelLanguage");
				};	panelBasic = m_panelLanguage;	
			}break;
		case ePanelType.MoreGame:
			{
				if (null == m_panelMoreGame) {
					CreatePanel(ePanelType.MoreGame, "Panel/PanelMoreGame");
				};	panelBasic = m_panelMoreGame;	
			}break;
		case ePanelType.ReviewAsk:
			{
				if (null == m_panelReview) {
					CreatePanel(ePanelType.ReviewAsk, "Panel/PanelReviewAsk");
				};	panelBasic = m_panelReview;	
			}break;
		}
		// Every request activates the panel, even one that is already shown.
		panelBasic.gameObject.SetActive(true);
		return panelBasic;
	}
	/// <summary> 패널 생성 </summary>
	private void CreatePanel(ePanelType tb, string path)
	{
		//로드 및 초기화
		GameObject obj = (GameObject) Instantiate(Resources.Load(path));
		// Panels are parented under the first camera and reset to its local origin at unit scale,
		// so m_camera needs at least one element.
		obj.transform.parent = this.m_camera[0].transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.SetActive(true);
		
		// The component looked up must match the field for tb. The Loading panel uses the base
		// UIPanelBasic component.
		if (tb == ePanelType.QuestConfirm) {
			m_panelQuestConfirm = obj.GetComponent("UIPanelQuestComfirm") as UIPanelQuestComfirm;
		} else if (tb == ePanelType.MessageBox) {
			m_panelMessagebox = obj.GetComponent("UIPanelMessageBox") as UIPanelMessageBox;
		} else if (tb == ePanelType.RebirthAsk) {
			m_panelRebirthAsk = obj.GetComponent("UIPanelRebirthAsk") as UIPanelRebirthAsk;
		} else if (tb == ePanelType.ShowState) {
			m_panelShowState = obj.GetComponent("UIPanelStateShow") as UIPanelStateShow;
		} else if (tb == ePanelType.SummonResult) {
			m_panelSummonResult = obj.GetComponent("UIPanelSummonResult") as UIPanelSummonResult;
		} else if (tb == ePanelType.Accessory) {
			m_panelAccessory = obj.GetComponent("UIPanelAccessory") as UIPanelAccessory;
		} else if (tb == ePanelType.AccessoryMixResult) {
			m_panelMixResult = obj.GetComponent("UIPanelAccessoryMixResult") as UIPanelAccessoryMixResult;
		} else if (tb == ePanelType.AccessoryMix) {
			m_panelMix = obj.GetComponent("UIPanelAccessoryMix") as UIPanelAccessoryMix;
		} else if (tb == ePanelType.InvenAddAsk) {
			m_panelInvenAdd = obj.GetComponent("UIPanelInvenAddAsk") as UIPanelInvenAddAsk;
		} else if (tb == ePanelType.Pause) {
			m_panelPause = obj.GetComponent("UIPanelPause") as UIPanelPause;
		} else if (tb == ePanelType.ColleagueState) {
			m_panelColleagueState = obj.GetComponent("UIPanelColleagueState") as UIPanelColleagueState;
		} else if (tb == ePanelType.Loading) {
			m_panelLoading = obj.GetComponent("UIPanelBasic") as UIPanelBasic;
		} else if (tb == ePanelType.VideoResult) {
			m_panelVideoResult = obj.GetComponent("UIPanelVideoResult") as UIPanelVideoResult;
		} else if (tb == ePanelType.Language) {
			m_panelLanguage = obj.GetComponent("UIPanelLanguage") as UIPanelLanguage;
		} else if (tb == ePanelType.MoreGame) {
			m_panelMoreGame = obj.GetComponent("UIPanelMoreGame") as UIPanelMoreGame;
		} else if (tb == ePanelType.ReviewAsk) {
			m_panelReview = obj.GetComponent("UIPanelReviewAsk") as UIPanelReviewAsk;
		}
	}
	
	
	/// <summary>
	/// Each value has a case in both GetPanel and CreatePanel, which tie it to one field and one
	/// Resources path under Panel/. A new value needs all three.
	/// </summary>
	public enum ePanelType
	{
		QuestConfirm,
		MessageBox,
		RebirthAsk,
		ShowState,
		SummonResult,
		Accessory,
		AccessoryMix,
		AccessoryMixResult,
		InvenAddAsk,
		Pause,
		ColleagueState,
		Loading,
		VideoResult,
		Language,
		MoreGame,
		ReviewAsk,
	}
	#endregion

	/// <summary> 설정한 외형(배경)에 랜덤으로 퀘스트아이디를 추출 (아이디가 없으면 0)</summary>
	public int GetMissionWithRandom()
	{
		// Stays 0 when no quest fits, and that is returned.
		int searchedID = 0;
		List<StaticData.iQuest> listRandomInstances = new List<StaticData.iQuest>();
		// 진행중인 퀘스트 필터 (AppearanceType 으로 필터)
		foreach(KeyValuePair<int, StaticData.iQuest> iter in StaticData.QuestData.Instance.GetArrQuest)
		{
			// Main quests are skipped. AppearanceType 100 fits any appearance; any other value
			// must equal CurrentAppearance.
			if (iter.Value.IsMainQuest || 
				(iter.Value.AppearanceType != 100 && iter.Value.AppearanceType != this.CurrentAppearance))
			{ continue; }
			
			listRandomInstances.Add(iter.Value);
		}
		
		while(listRandomInstances.Count > 0)
		{
			// Draws without replacement using UnityEngine.Random, whose int Range excludes the
			// upper bound. Each candidate is tried at most once, and the first one that
			// m_panelMain does not already hold is chosen.
			int idx = Random.Range(0, listRandomInstances.Count);
			StaticData.iQuest quest = listRandomInstances[idx];
			listRandomInstances.RemoveAt(idx);

			if (false == m_panelMain.isHaveMission(quest.ID))
			{
				searchedID = quest.ID;
				break;
			}
		}
		
		return searchedID;
	}
	#region Value bound get
	/// <summary> 현재 레벨에 맞춰서 어택파워 반환 </summary>
	public long GetAttackPowerFromLv(int lv)
	{
		// Adds 4, 4.5, 5 and so on for each level above 1, then rounds half up. Lv 1 gives 10, lv
		// 2 gives 14, and lv 3 gives 18.5 rounded to 19. Lv 0 or below also gives 10.
		double att = 10.0 ;
		double increment = 4.0;
		for (int i = 1; i < lv; ++i)
		{
			att += increment;
			increment += 0.5f;
		}
		
		return (long)(att + 0.5);
	}
	/// <summary> 현재 레벨에 맞춰서 HP 반환 </summary>
	public long GetHealthPointFromLv(int lv)
	{
		// Adds 8, 9, 10 and so on for each level above 1. Lv 1 gives 100, lv 2 gives 108, and lv 3
		// gives 117.
		long hitpoint = 100;
		long increment = 8;
		for (int i = 1; i < lv; ++i)
		{
			hitpoint += increment;
			++increment;
		}
		
		return hitpoint;
	}
	/// <summary> 현재 레벨에 맞춰서 ActionSkillPower 반환 </summary>
	public long GetActionSkillPowerFromLv(int lv)
	{
		// Adds 20, 22.5, 25 and so on for each level above 1, and truncates instead of rounding.
		// Lv 3 gives 60 + 20 + 22.5 = 102.5, returned as 102.
		double att = 60.0 ;
		double increment = 20.0;
		for (int i = 1; i < lv; ++i)
		{
			att += increment;
			increment += 2.5f;
		}
		
		return (long)att;
	}
	#endregion
	
	/// <summary> 해당스테이지에 맞는코인값을 반환 </summary>
	public long GetCoinValue(int stage)
	{
		stage = stage + 1; //0부터 시작하는 스테이지이므로 1을 더해준다.
		// Quadratic in the one-based stage, computed in float and rounded half up. Stage 0 gives
		// 0.05 + 2.4 + 17.55 = 20. Stage 9 gives 5 + 24 + 17.55 = 46.55, so 47.
		return (long)(((0.05f*(stage*stage)) + (2.4f*stage) + 17.55f) + 0.5f);
	}
	
	/// <summary> 다음 단계에서 필요한 봉인석 갯수 얻기.</summary>
	public int GetTakeSealCount(int stg)
	{
		// Starts at 100 for stages below 110. It adds increment once for every step of 10 from 110
		// up to stg. increment starts at 15 and grows by 5 each time a step crosses a hundred
		// boundary.
		int result = 100;
		int increment = 15;
		int i = 110;
		while(i <= stg)
		{
			if (i > stg)
			{
				break;
			}
			
			int idx = (i-1) / 100;
			
			result += increment;
			i+=10;
			// Example: stg 200 adds 15 ten times (110 to 200), for 250. The step from 200 raises
			// increment to 20, so stg 210 gives 270.
			if ((i-1)/100 != idx)
			{
				increment += 5;
			}
		}

		return result;
	}

	/// <summary> 다음 스테이지로 이동하기 </summary>
	public void NextStageMove()
	{
	}

	/// <summary> 진화 프로세스 시작 </summary>
	public void NextEvolution()
	{
		// Only one evolution runs at a time, because m_isEvolutioning stays set until
		// OnceAnimationEvent clears it.
		if (m_obPlayer && null == m_isEvolutioning)
		{
			// The game is paused and the touch wall is enabled while the effect plays.
			// OnceAnimationEvent undoes both when it completes.
			SetGamePause(true);
			m_panelMain.m_obTouchWall.SetActive(true);
			Vector3 pos = m_obPlayer.GetPosition();
			pos.y += 40;
			
			GameObject evolutionEffect = Instantiate(Resources.Load("Prefabs/EvolutionEF")) as GameObject;
			evolutionEffect.transform.localScale = Vector3.one;
			evolutionEffect.transform.localPosition = pos;
			
			m_isEvolutioning = evolutionEffect;
		}
	}
	
	#region Messagebox Methods.
	/// <summary> OnButton MessageBox 보여주기</summary>
	public void ShowOneButtonMessagebox(string strTitle, string msg)
	{
		// Goes through GetPanel, so the shared message box is created on first use and reactivated
		// on each call. It shows one button and no callback.
		UIPanelMessageBox messagebox = Instance.GetPanel(GameRuns.ePanelType.MessageBox) as UIPanelMessageBox;
		messagebox.Show(UIPanelMessageBox.eType.OneButto, strTitle, msg, null);
	}
	/// <summary> TowButton MessageBox 보여주기</summary>
	public void ShowTwoButtonMessagebox(string strTitle, string msg, GameDefine.Define.voidDelegate callback)
	{
		UIPanelMessageBox messagebox = Instance.GetPanel(GameRuns.ePanelType.MessageBox) as UIPanelMessageBox;
		// The callback is passed on to the two-button box.
		messagebox.Show(UIPanelMessageBox.eType.TowButto, strTitle, msg, callback);
	}
	#endregion
	#region Create GameObject Methods.
	/// <summary> 게임오브젝트[위치][스케일[생성하기</summary>
	public GameObject CreateGameObject(string strPath, Vector3 p, Vector3 s)
	{
		// No parent is set, so the given position and scale are those of a root object.
		GameObject obj = Instantiate(Resources.Load(strPath)) as GameObject;
		obj.transform.localPosition = p;
		obj.transform.localScale = s;
		return obj;
	}
	/// <summary> OnecAnimation 객체 생성 with update </summary>
	public void CreateLvUpEffect(GameObject target)
	{
		GameObject ef = Instantiate(Resources.Load("Prefabs/Lvupef")) as GameObject;
		ef.transform.localPosition = target.transform.localPosition;
		ef.transform.localScale = Vector3.one;

		// The follow target is set only when the prefab carries OnceAnimation. Otherwise the
		// effect stays where it spawned.
		OnceAnimation anim = ef.GetComponent<OnceAnimation>();
		if (null != anim)
		{
			anim.m_obFollowObject = target;
		}
	}
	#endregion
	
	#region Animation Callback.
	/// <summary> OnceAnimation의 이벤트콜 </summary>
	private void OnceAnimationEvent(string strName)
	{
		// The name is matched by substring, so only names containing EvolutionEF complete the
		// evolution that NextEvolution started.
		if (strName.Contains("EvolutionEF"))
		{
			int evlv = GameDefine.Define._evolutionLv.Int;
			// The entry for the new level is read before _evolutionLv is raised, so the rebirth
			// cost charged is that of the level being reached.
			StaticData.iEvolution e = StaticData.EvolutionData.Instance.GetArrEvolution[evlv+1];
			
			// Every soul counter is reset to zero.
			for (int i=0; i!= GameDefine.Define._seoulCount.GetSize(); ++i)
			{	// Soul Slot Clear
				GameDefine.Define._seoulCount.SetAt(i, 0);
			}

			GameDefine.Define._evolutionLv.Int = evlv + 1;
			GameDefine.Define._coin.Long -= e.GetRebirthCost();
			
			AchievementManager.Instance.IncrementAchievement(CloudIDs.AchievementIDs.Evolution5times, 1, false);
			m_obPlayer.ChangeAnimation();
			// Progress is saved after the level, coin and soul changes and before the UI refresh.
			GameDefine.Define.Instance.save_information();
			// Clearing the effect reference lets NextEvolution start again and stops
			// UpdateEvolution from moving the effect.
			m_isEvolutioning = null;
			
			m_panelMain.ChangeTabSelect(UIPanelMain.eContentsType.Evolution);
			UIPanelMain._isNeedLabelUpdate = true;
			m_panelMain.EnableSoulGage();
			m_panelMain.m_obTouchWall.SetActive(false);
			GPlayer.Instance.UpdateMaxHealthPoint(true);
			// Unpauses last, after the touch wall is removed and max HP is updated.
			SetGamePause(false);
			UIPanelContentEvolution._EvolutionState = 2;

			StaticData.SpeechEvent.Instance.CheckEvolutionEvent(GameDefine.Define._evolutionLv.Int);
		}
	}
	/// <summary> OnceAnimation의 onDestroy이벤트 </summary>
	private void EndAnimation(string strName)
	{
	}
	#endregion
	
	#region AD + Google Inapp. Manager
	/// <summary> 인앱결제 진행하기 </summary>
	public void SendPurchaseEvent(int index)
	{
		bool isAlwaysSuccessConfig = false;
		if(isAlwaysSuccessConfig)
		{
			PurchaseProduct(index);
		}
		else
		{
			{	//Loading Panel입장
				// The Loading panel stays up until PurchaseFailed, ConsumePurchaseSucceeded or
				// ConsumePurchaseFailed takes it down.
				UIPanelBasic panel = GetPanel(ePanelType.Loading);
				panel.OnIn();
			}
			
			// index is a position in _arrInAppProducts. The same position later picks the shop
			// entry in PurchaseProduct.
			string ProductID = GameDefine.Define._arrInAppProducts[index];
			Prime31.GoogleIAB.purchaseProduct(ProductID);
			// The product id is also stored on GoogleIABEventListener.
			GoogleIABEventListener._ProductID = ProductID;
			
			// 게임 정지.
			SetGamePause(true);
		}
	}
	/// <summary> 구글 PurchaseProduct의 성공시 후 프로세서 </summary>
	private void PurchaseProduct(int index)
	{
		SetGamePause(false);
		// Marks that a purchase was made and grants the stones of shop entry 8 + index, so product
		// 0 maps to shop entry 8.
		GameDefine.Define._ispurchase = 1;

		play_wave ("drop_holystone", false);
		GameDefine.Define._stoneCount.Int += StaticData.ShopData.Instance.GetArrShop[8+index].UseStoneNum;
		
		UIPanelMain._isNeedLabelUpdate = true;
		// Saved right away with the new stone count.
		GameDefine.Define.Instance.save_information();
	}
	#region Google Inapp. listener.
	/// <summary> 쿼리에 남은 구글 아이템 1개 소비하기</summary>
	public void ConsumeQueryInventoryProduct()
	{
		// m_arrQueryInventory must be non-empty, or indexing 0 throws. The entry is removed before
		// the consume result arrives.
		Prime31.GoogleIAB.consumeProduct(m_arrQueryInventory[0].productId);
		m_arrQueryInventory.RemoveAt(0);
	}
	/// <summary> 구글 Event : 쿼리에 성공 </summary>
	private List<Prime31.GooglePurchase> m_arrQueryInventory = new List<Prime31.GooglePurchase>();
	/// <summary>
	/// Replaces the stored list with the purchases the query returned. m_btnQueryInventory is shown
	/// only when at least one purchase is left to consume. skus is not used.
	/// </summary>
	private void QueryInventorySucceeded(List<Prime31.GooglePurchase> purchase, List<Prime31.GoogleSkuInfo> skus)
	{
		m_arrQueryInventory.Clear();
		foreach(Prime31.GooglePurchase each in purchase)
		{
			m_arrQueryInventory.Add(each);
		}
		m_panelMain.m_btnQueryInventory.SetActive(m_arrQueryInventory.Count > 0 ? true : false);
	}
	
	/// <summary> 구글 Event : 쿼리에 실패시 </summary>
	private void QueryInventoryFailed(string error)
	{}

	/// <summary> 구글 Event :인앱결제시도 실패시</summary>
	private void PurchaseFailed(string error, int response)
	{
		// 게임 활성화.
		SetGamePause(false);
		
		{	//Loading Panel해제
			UIPanelBasic panel = GetPanel(ePanelType.Loading);
			panel.OnOut();
		}
		ShowOneButtonMessagebox("Puchase Failed", Localization.Get("PurchaseFailed"));
	}
	/// <summary> 구글 Event :아이템 소비시 성공!</summary>
	private void ConsumePurchaseSucceeded(Prime31.GooglePurchase purchase)
	{
		// The consumed product id is looked up in _arrInAppProducts. An id not in the list grants
		// nothing.
		for (int i=0;i<GameDefine.Define._arrInAppProducts.Count;++i)
		{
			if (GameDefine.Define._arrInAppProducts[i] == purchase.productId)
			{ // 구매성공
				PurchaseProduct(i);
				break;
			}
		}
		
		// Leftover purchases are consumed one after another: each success consumes the next one,
		// and the Loading panel is hidden after the last.
		if (0 == m_arrQueryInventory.Count)
		{	//Loading Panel해제
			UIPanelBasic panel = GetPanel(ePanelType.Loading);
			panel.OnOut();
		}
		else
		{
			ConsumeQueryInventoryProduct();
		}
	}
	/// <summary> 구글 Event :아이템 소비시 실패. -> error메세지</summary>
	private void ConsumePurchaseFailed(string error)
	{
		//Loading Panel해제
		UIPanelBasic panel = GetPanel(ePanelType.Loading);
		// A failure hides the Loading panel and shows the message box without granting anything.
		panel.OnOut();
		ShowOneButtonMessagebox("Consume Failed", Localization.Get("ConsumeFailed"));
	}
	#endregion
	#region Video Manager(Vungle, UnityAd, Adcolony under the table)
	/// <summary> Vungle 영상광고 보여주기 </summary>
	public void ShowVungleAdsVideo(int index)
	{
		// When no Vungle ad is ready, this falls through to AdColony. The full chain is Unity Ads,
		// then Vungle, then AdColony.
		if (Vungle.isAdvertAvailable())
		{
			Dictionary<string, object> options = new Dictionary<string, object>();
			options.Add("incentivized", true);

			// The reward index is kept in the static _videoAd because the finish callbacks do not
			// carry it.
			_videoAd = index;
			
			// The game and the music stay paused until VungleEndedEvent resumes both.
			this.SetGamePause(true);
			AudioManager.Instance.PauseBGA();
			
			Vungle.playAdWithOptions(options);
		}
		else
		{
			ShowAdColonyAdsVideo(index);
		}
	}
	/// <summary> Adcolony 영상광고 보여주기 </summary>
	public void ShowAdColonyAdsVideo(int index)
	{
		// When no AdColony video is ready, nothing happens and the game is not paused.
		if (AdColony.IsVideoAvailable("ADCOLONY_ZONE_ID"))
		{
			_videoAd = index;
			
			this.SetGamePause(true);
			AudioManager.Instance.PauseBGA();
			
			AdColony.ShowVideoAd("ADCOLONY_ZONE_ID");
		}
	}
	/// <summary>
	/// Reward index of the video being shown: 0 for stones, 1 for coins.
	/// </summary>
	public static int _videoAd = 0;
	/// <summary> 영상광고 시청완료시 보상(스톤/코인)보여주기 </summary>
	private void onVideoComplete(int index)
	{
		UIPanelVideoResult.eType type = UIPanelVideoResult.eType.GetStone;
		long getNum = 0;
		// Index 0 grants 10 to 15 stones, because Random.Range excludes 16. Index 1 grants 100
		// times the stage coin value plus the coin bonus, so stage 0 gives 2000 before the bonus.
		// Any other index grants nothing but still saves and shows the panel as GetStone with 0.
		if (index == 0)
		{
			type = UIPanelVideoResult.eType.GetStone;
			getNum = Random.Range(10,16);
			GameDefine.Define._stoneCount.Int += (int)getNum;
		}
		else if (index == 1)
		{
			type =  UIPanelVideoResult.eType.GetGold;
			long cost = this.GetCoinValue (GameDefine.Define._stage.Int) * 100;
			float coinbonus = GPlayer.Instance.GetLastCoinIncreaseAfterEnemyKill(false);
			if (coinbonus > 0.0f)
			{
				cost += Mathf.RoundToInt(cost * coinbonus);
			}

			getNum = cost;
			GameDefine.Define._coin.Long += getNum;
		}
		GameDefine.Define.Instance.save_information();
		UIPanelMain._isNeedLabelUpdate = true;
		UIPanelVideoResult video = Instance.GetPanel(GameRuns.ePanelType.VideoResult) as UIPanelVideoResult;
		video.Show(type, getNum);
	}
	/// <summary> UnityAd의 광고시청완료시 </summary>
	private void UnityAdsVideoCompleted(bool isSuccess, int index)
	{
		// A failed Unity Ads view falls back to Vungle with the same index.
		if (isSuccess)
		{
			onVideoComplete(index);
		}
		else
		{
			ShowVungleAdsVideo(index);
		}
	}
	/// <summary> Vungle의 광고시청완료시 </summary>
	private void VungleEndedEvent (AdFinishedEventArgs args)
	{
		// Rewards on every Vungle finish, using the index saved when the ad was shown.
		SetGamePause(false);
		AudioManager.Instance.ResumeBGA();
		onVideoComplete(_videoAd);
	}
	/// <summary> Adcolony의 광고시청완료시 </summary>
	private void AdColonyVideoFinished(bool ad_shown)
	{
		SetGamePause(false);
		AudioManager.Instance.ResumeBGA();
		// AdColony rewards only when the ad was actually shown, but play and music always resume.
		if (ad_shown)
		{
			onVideoComplete(_videoAd);
		}
	}
	#endregion
	#endregion
}
