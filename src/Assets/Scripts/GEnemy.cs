/*
 * Controls the current enemy, reached through the static Instance set in Awake and cleared in
 * OnDisable. On enable it resets position, health, attack, and the main panel's name and health
 * bar. While alive, Update attacks the player on a fixed per-second schedule with set hit chances.
 * SetDamage lowers health and plays the damage clip, or on death rolls drops into GameRuns' drop
 * list. After death the sprite fades by m_alphaFactor per second and is destroyed at zero alpha.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyMotion2D;

//----------------------------------------------------------
//	GEnemy
//----------------------------------------------------------
public class GEnemy : GClient
{
	#region field(static)
	// 처치한 적
	public static int _KilledEnemyIdnr = 0;
	
	private static GEnemy 	m_instance;
	/// <summary>
	/// Whole seconds in the attack cycle at which the enemy may strike. Row 0 is for stages below
	/// 100 and row 1 for the rest; the last entry restarts the cycle.
	/// </summary>
	private static float[,] _AttackStageTime = new float[,]	{ 
																{  4.0f, 7.0f, 14.0f, 17.0f },
																{  3.0f, 5.0f, 13.0f, 15.0f }
															};	
	#endregion
	
	// static property(s)
	public static GEnemy Instance
	{
		get
		{
			return m_instance;
		}
	}
	
	#region field(s)
	[SerializeField]
	private int m_idnr;
	public int Idnr
	{
		get
		{
			return m_idnr;
		}		
	}
	
	public GameObject m_obEffet;
	private bool m_isDead;
	private SpriteRenderer m_renderer;
	
	private float m_timerDamage;
	private long m_dmgFactor;
	/// <summary>
	/// Alpha lost per second while fading after death; at 0.4 the fade lasts 2.5 seconds.
	/// CreateItem lowers it for lucky, tenth-stage and hundredth-stage kills.
	/// </summary>
	private float m_alphaFactor = 0.4f;
	#endregion
	
	#region method(s)
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		m_instance = this;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}
	
	void OnEnable()
	{
		m_anim = GetComponent<SpriteAnimation>();
		m_renderer = GetComponent<SpriteRenderer>();
		m_renderer.color.a = 1.0f;
		
		Vector3 my = this.transform.localPosition;
		my.y = GameRuns.FLOOR;
		this.transform.localPosition = my;
		m_isDead = false;
		
		// Enemy data is indexed directly by m_idnr, while health depends only on the stage number.
		StaticData.iEnemy enm = StaticData.EnemyData.Instance.GetArrEnemy[m_idnr];
		long hp = CommonDefine.CalculationEnemyHealthPoint( GameDefine.Define._stage.Int );
		maxHealthPoint = healthPoint = hp;
		attPoint = CommonDefine.CalculationEnemyAttackPoint( this );		
		
		UIPanelMain pm = GameRuns.Instance.m_panelMain;
		pm.SetEnemyName( Localization.Get( enm.NameCode ) );
		pm.SetEnemyHPSlider( this );
	}

	void OnDisable()
	{
		if( m_obEffet != null )
		{
			Destroy( m_obEffet );
			m_obEffet = null;
		}
		
		m_instance = null;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if( GameDefine.Define._isPause ) return;
			
		if( m_isDead )
		{
			// Each frame removes deltaTime × m_alphaFactor of alpha, and the object is destroyed
			// in the frame alpha reaches zero.
			m_renderer.color.a -= ( Time.deltaTime * m_alphaFactor );
			if( m_renderer.color.a <= 0.0f )
			{
				m_renderer.color.a = 0.0f;
				GameObject.DestroyImmediate( this.gameObject );					
			}
		}
		else
		{
			CheckAttack();
		}
		
		// The damage clip lasts 0.3 seconds, then an idle request goes through m_changeanim for
		// OnGUI to play.
		if( m_timerDamage > 0.0f )
		{
			m_timerDamage -= Time.deltaTime;
			if( m_timerDamage <= 0.0f )
			{
				m_timerDamage = 0.0f;
				m_changeanim = "idle";
			}
		}
	}
	
	private void CheckAttack()
	{	
		if( GPlayer.Instance.currentState != GPlayer.ePleyType.Battle ) return;
		
		// Whole seconds before and after the frame are compared, so each second boundary is
		// handled once. For example, going from 3.98 to 4.01 gives after = 4, which in row 0 means
		// a 25% hit chance. Seconds not in the table return without attacking.
		int before = ( int )m_timer;
		m_timer += Time.deltaTime;
		int after = ( int )m_timer;
		if( before != after )
		{			
			// 0: boss2area, 1: etc
			int eType = ( GameDefine.Define._stage.Int < 100 ? 0 : 1 );
			int hit = 20;
			if( after == _AttackStageTime[eType,0] )
			{
				hit = 25;
			}
			else if( after == _AttackStageTime[eType,1] )
			{
				hit = 75;
			}
			else if( after == _AttackStageTime[eType,2] )
			{
				hit = 50;
			}
			else if( after == _AttackStageTime[eType,3] )
			{
				hit = 100;
				m_timer = 0.0f;
			}
			else return;
			
			if( UnityEngine.Random.Range( 0, 100 ) < hit )
			{
				long damage = attPoint;
				// 딸꾹질 카지노 왕열공룡 , attack depression buff
				if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.EnemyAttackDown ) )
				{
					float p = SkillManager.Instance.GetSkillBufPercent( GameDefine.eBuffType.EnemyAttackDown );
					// Attack-down cuts damage by the skill's fraction; 1000 with 0.3 becomes 700.
					damage -= ( long )( damage * p );
				}
				
				// 슬립(스턴), 괴물쥐의 바라, 무적 체크, or 조건
				if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.EnemySwoon ) ) return;
				
				// The hit is dropped entirely while EnemySwoon runs, even though the damage was
				// already computed.
				GPlayer.Instance.SetDamage( damage );
			}
		}
	}

	/// <summary>
	/// 보스 애니메이션을 분석 시작 인덱스 화면 위치 + 렌더 위치오프셋
	/// </summary>
	public Rect GetRect()
	{
		// Measures the first keyframe sprite of the first clip's second sub-component. The rect is
		// centred on the renderer's x, and its y is one image height above the renderer.
		Sprite sp = null;		
		SpriteAnimationClip[] arr = SpriteAnimationUtility.GetAnimationClips( m_anim );
		if( arr.Length > 0 )
		{
			if( arr[0].subComponents.Length > 1 )
			{
				if( arr[0].subComponents[1].keyFrames.Length > 0 )
				{
					sp = arr[0].subComponents[1].keyFrames[0].sprite;
				}
			}
		}		
		Rect rcImg = sp.linkedImageRect;
		Vector3 rndpos = m_renderer.transform.localPosition;
		return new Rect( rndpos.x - ( rcImg.width * 0.5f ), rndpos.y + rcImg.height, rcImg.width, rcImg.height );
	}
	
	public Vector3 GetHeadPosition()
	{
		// After death every position getter returns Vector3.zero instead of measuring the sprite.
		if( m_isDead ) return Vector3.zero;
		
		Rect r = GetRect();
		Vector3 rndpos = m_renderer.transform.localPosition;			
		return new Vector3( r.center.x, rndpos.y + r.height, rndpos.z );
	}
	
	public Vector3 GetCenterPosition()
	{
		if( m_isDead ) return Vector3.zero;		
		
		Rect r = GetRect();
		Vector3 rndpos = m_renderer.transform.localPosition;
		return new Vector3( r.center.x, r.center.y, rndpos.z );
	}
	
	public Vector3 GetPosition()
	{
		if( m_isDead ) return Vector3.zero;
		
		return m_renderer.transform.localPosition;
	}
	
	public int SetDamage( long p, bool isDmgAct )
	{
		int res = 0;
		// Damage is ignored once dead or while the player has no health left. The method returns 1
		// only for the hit that kills.
		if( m_isDead || GPlayer.Instance.healthPoint <= 0 ) return res;
		
		healthPoint -= p;
		if( healthPoint <= 0 )
		{
			_KilledEnemyIdnr = m_idnr;
			healthPoint = 0;
			m_isDead = true;
			
			CreateItem();
			res = 1;
			
			m_changeanim = "die";
			// Setting the attack-down keep time to 0.01 ends that buff almost at once after the
			// kill.
			SkillManager.Instance.SetKeepTimeForced( GameDefine.eBuffType.EnemyAttackDown, 0.01f );
			
			// 몬스터 사망 사운드
			int sti = GameDefine.Define._stage.Int + 1;
			// The stored stage is zero-based, so stage 99 becomes 100 and counts as a boss stage
			// here and in CreateItem.
			bool isBoss = ( ( sti ) % 100 == 0 );
			GameRuns.Instance.play_wave( isBoss ? "bossdie" : "enemydie" , false );

			if( m_obEffet != null )
			{
				Destroy( m_obEffet );
				m_obEffet = null;
			}			
		}
		else if( isDmgAct )
		{
			// The damage clip plays at most once per 0.3-second window. Hits during the window
			// only add to m_dmgFactor, and the next hit after it ends restarts the clip.
			m_dmgFactor += p;
			if( m_dmgFactor > 0 && m_timerDamage == 0.0f )
			{
				m_dmgFactor = 0;
				m_changeanim = "damage";
				m_timerDamage = 0.3f;
			}
		}
			
		GameRuns.Instance.m_panelMain.SetEnemyHPSlider( this );
		return res;
	}
	
	private void CreateItem()
	{
		StaticData.DropData drop = StaticData.DropData.Instance;

		// Drop Item Count
		int sti = GameDefine.Define._stage.Int + 1;
		int dropCount = 0;
		int type = 0;
		// Every 100th stage uses drop table 2, every other 10th stage table 1, and the rest table
		// 0; for example, stored stage 49 becomes 50 and uses table 1. Integer Random.Range
		// excludes the max count.
		if( ( sti ) % 100 == 0 )
		{
			dropCount = UnityEngine.Random.Range( drop.minCount[2], drop.maxCount[2] );
			type = 2;
		}
		else if( sti % 10 == 0 )
		{
			dropCount = UnityEngine.Random.Range( drop.minCount[1], drop.maxCount[1] );
			type = 1;
		}
		else
		{
			dropCount = UnityEngine.Random.Range( drop.minCount[0], drop.maxCount[0] );
			type = 0;
		}

		// Drop Item Percent
		List<int> items = new List<int>();
		int coin = drop.perCoin[type];
		int acce = drop.perAccessory[type];
		int seal = drop.perSeal[type];
		int stone = drop.perStone[type];

		// Accessory Max Check
		if( AccessoryManager.Instance.isBagFull() )
		{
			acce = 0;
			UISpeechBalloon.Instance.AddNormalSpeech( Localization.Get( "BagFullMsg" ), false, 5.0f );
		}
		
		// Builds a pool with one entry per chance (0 coin, 1 accessory, 2 seal, 3 stone). The
		// per-type counts act as weights, and draws below take entries without putting them back.
		for( int n = 0; n < coin; n++ ) items.Add( 0 );
		for( int n = 0; n < acce; n++ ) items.Add( 1 );
		for( int n = 0; n < seal; n++ ) items.Add( 2 );
		for( int n = 0; n < stone; n++ ) items.Add( 3 );		
				
		StaticData.iEnemy enm = StaticData.EnemyData.Instance.GetArrEnemy[m_idnr];
		
		// A lucky enemy turns each coin drawn into two and fades more slowly.
		GItemCoin._isLuck = ( enm.AppearanceType0 == 100000 );

		if( GItemCoin._isLuck )
		{
			m_alphaFactor = 0.27f;
		}
		else if( type == 1 )
		{
			m_alphaFactor = 0.35f;
		}
		else if( type == 2 )
		{
			m_alphaFactor = 0.3f;
		}
	
		// Drop Random	
		for( int n = 0; n < dropCount; n++ )
		{			
			int rnd = UnityEngine.Random.Range( 0, items.Count );
			int sel = items[rnd];
			items.RemoveAt( rnd );			
			
			int possessCount = 1;			
			if( GItemCoin._isLuck && sel == 0 ) possessCount = 2;
		
			for( int i = 0; i < possessCount; i++ )
			{
				GameRuns.Instance.GetDropItem.Add( sel );
			}
		}
		
		// Drop Total UI
		// Random Drop Item
		if( GameDefine.Define._evolutionLv.Int + 1 < StaticData.EvolutionData.Instance.GetArrEvolution.Count )
		{
			// Souls are rolled only when a next evolution level exists, and they are measured
			// against that level's three soul types and costs.
			StaticData.iEvolution ev = StaticData.EvolutionData.Instance.GetArrEvolution[GameDefine.Define._evolutionLv.Int + 1];
			int[] types = new int[]{ ev.Soul1Type, ev.Soul2Type, ev.Soul3Type };
			int[] mxcnt = new int[]{ ev.Soul1Cost, ev.Soul2Cost, ev.Soul3Cost };
			int[] crcnt = new int[]{ GameDefine.Define._seoulCount.At(0), 
									 GameDefine.Define._seoulCount.At(1), 
									 GameDefine.Define._seoulCount.At(2) };
			
			// Each roll adds item 20 + type − 1 when it matches a soul type whose count is still
			// below its cost. The local counts include rolls from this kill, so one kill cannot
			// push a soul past its cost.
			for( int n = 0; n < StaticData.DropData.Instance.maxSoul[type]; n++ )
			{
				int rt = StaticData.DropData.Instance.RandomEvolutionSoulType( type );	// rt = real type
				if( rt == types[0] && crcnt[0] < mxcnt[0] )
				{
					GameRuns.Instance.GetDropItem.Add( 20 + ( rt - 1 ) );
					crcnt[0]++;
				}
				else if( rt == types[1] && crcnt[1] < mxcnt[1] )
				{
					GameRuns.Instance.GetDropItem.Add( 20 + ( rt - 1 ) );
					crcnt[1]++;
				}
				else if( rt == types[2] && crcnt[2] < mxcnt[2] )
				{
					GameRuns.Instance.GetDropItem.Add( 20 + ( rt - 1 ) );
					crcnt[2]++;
				}			
			}			
		}		
		
		GameRuns.Instance.m_panelMain.UpdateMissionAfterKilledEnemy( m_idnr );
	}

	void OnGUI()
	{
		if( m_anim != null )
		{
			if( m_changeanim != null && m_changeanim.Length > 1 )
			{
				// Keeps the first three characters of the current clip name and appends the
				// requested suffix, such as "idle" or "die". Clearing m_changeanim makes each
				// request play only once.
				string ani = m_anim.clip.name.Substring( 0, 3 ) + m_changeanim;
				m_changeanim = string.Empty;
				
				m_anim.Stop();
				m_anim.Play( ani );
				m_isPlaying = true;
			}
		}
	}
	
	private void EndDie(SpriteAnimationEvent e)
	{
	}
	#endregion
}
