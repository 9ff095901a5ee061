/*
 * Drives an allied army unit that follows the player and attacks the current enemy. It stands a
 * fixed spacing behind the player, based on its order among the filled army slots. It walks
 * forward while the player is appearing or out of battle, and schedules attacks at random delays
 * while the player is in battle and the enemy lives. Update asks for state changes through
 * SetAnim, which only records a pending state and clip; OnGUI then applies them to the
 * SpriteAnimation. StartAttack and EndAttack spawn bullets and loop the attack, and RunSkill
 * applies the unit's skill from static skill data.
 */
using UnityEngine;
using EasyMotion2D;

public class GColleague : GClient
{
	#region header
	public enum eActionType
	{
		Idle,
		Move,
		Attack
	}
	
	/// <summary>
	/// Spacing per place in the line: the first unit stands 80 behind the player, the second 160,
	/// and so on.
	/// </summary>
	private const float _Distance = 80.0f;
	#endregion
	
	#region field(s)
	private int m_idnr;
	public int Idnr
	{
		get { return m_idnr; }
	}
	
	private int m_slotindex;
	private eActionType m_currentstate;
	private eActionType m_changestate; 
	private Vector3 m_playerPositoin;
	/// <summary>
	/// Number of filled army slots ahead of this unit's slot, set by RenewalSequence and used by
	/// initPosition.
	/// </summary>
	private int m_sequence;
		
	// StaticData 콜리그 아이템(Idnr에 사용, UIIF( UIInformation )에 사용)
	private StaticData.iColleague m_data;
	public StaticData.iColleague GetData
	{
		get { return m_data; }	
	}
	
	private float m_distance;
	private bool m_animRetry;
	#endregion
	
	#region method(s)
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		m_anim = GetComponent<SpriteAnimation>();	
		m_render = GetComponent<SpriteRenderer>();

		SpriteRenderer renderer = m_anim.GetComponent<SpriteRenderer>();
		renderer.depth = 109;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		CheckBuffBlend();
	}

	void OnDisable()
	{
		CancelInvoke();
	}
	
	public void RenewalSequence()
	{
		m_sequence = 0;
		// Counts filled slots (idnr above zero) before the one holding this unit's idnr. For
		// example, slots {3, 0, 5, 7} give sequence 2 for idnr 7. If the idnr is not found, every
		// filled slot is counted.
		for( int n = 0; n < GameDefine.Define._armyslotidnr.GetSize(); n++ )
		{
			int idnr = GameDefine.Define._armyslotidnr.At(n);
			if( idnr == m_idnr ) break;
			if( idnr > 0 ) m_sequence++;
		}
		initPosition();
	}
	
	/// <summary>
	/// Initialize the specified idnr.
	/// </summary>
	public void initialize(int idnr)
	{
		m_idnr = idnr;
		// Static data arrays are zero-based while idnr starts at 1, so idnr must be at least 1.
		// m_data must be set here before GetAnimString or onAttack run.
		m_data = StaticData.ColleagueData.Instance.GetArrColleague[idnr-1];
		RenewalSequence();
	}
	
	/// <summary>
	/// Run from Start, so a unit created while its skill is still running shows the matching tint
	/// at once. Depending on the unit type, the tint goes on this unit, on every colleague, or on
	/// the player.
	/// </summary>
	protected void CheckBuffBlend()
	{
		GameDefine.eArmyType type = ( GameDefine.eArmyType )m_idnr;
		if( type == GameDefine.eArmyType.SkullWarrior )
		{
			if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.TabAttack ) )
			{
				SetBuffBlendColor( GameDefine.eBuffType.TabAttack, 
								   StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );
			}
		}
		else if( type == GameDefine.eArmyType.DevilMerchant )
		{
			if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.TabCoinDrop ) )
			{
				SetBuffBlendColor( GameDefine.eBuffType.TabCoinDrop,
								   StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );
			}			
		}
		else if( type == GameDefine.eArmyType.Dracula )
		{
			if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.ArmyAttackSpeed ) )
			{
				for( int n = 0; n < GameRuns.Instance.GetColleague.Count; n++ )				
				{
					GColleague c = GameRuns.Instance.GetColleague[n];
					c.SetBuffBlendColor( GameDefine.eBuffType.ArmyAttackSpeed,
										 StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );
				}
			}			
		}
		else if( type == GameDefine.eArmyType.WolfMan 
				 && SkillManager.Instance.isRunSkill( GameDefine.eBuffType.ArmySelfAttackSpeed ) )
		{
			SetBuffBlendColor( GameDefine.eBuffType.ArmySelfAttackSpeed,
							   StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );			
		}
		else if( type == GameDefine.eArmyType.FrozenCorpse )
		{
			if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.Avoid_Percent ) )
			{
				GPlayer.Instance.SetBuffBlendColor( GameDefine.eBuffType.Avoid_Percent, 
													StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );
			}			
		}
		else if( type == GameDefine.eArmyType.Dragon )
		{
			if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.FinalDamageIncrease ) )
			{
				GPlayer.Instance.SetBuffBlendColor( GameDefine.eBuffType.FinalDamageIncrease, 
													StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );
			}			
		}
		else if( type == GameDefine.eArmyType.Golem )
		{
			if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.DamageBuff ) )
			{
				GPlayer.Instance.SetBuffBlendColor( GameDefine.eBuffType.DamageBuff, 
													StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );
			}			
		}
		else if( type == GameDefine.eArmyType.NineFox )
		{
			if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.Critical_Percent ) )
			{
				GPlayer.Instance.SetBuffBlendColor( GameDefine.eBuffType.Critical_Percent, 
													StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );
			}			
		}
		else if( type == GameDefine.eArmyType.WolfMan )
		{
			// Reached for WolfMan only when ArmySelfAttackSpeed is not running, because the
			// earlier WolfMan branch tests both conditions together.
			if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.AttackSpeed ) )
			{
				GPlayer.Instance.SetBuffBlendColor( GameDefine.eBuffType.AttackSpeed, 
													StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );
			}			
		}
		else if( type == GameDefine.eArmyType.Minotaurus )
		{
			if( SkillManager.Instance.isRunSkill( GameDefine.eBuffType.Critical_Damage ) )
			{
				GPlayer.Instance.SetBuffBlendColor( GameDefine.eBuffType.Critical_Damage, 
													StaticData.SkillData.Instance.GetArrSkill[m_idnr-1].BlendColor );
			}			
		}		
	}
	
	/// <summary>
	/// Adds the base points of each of the colleague's two buff slots whose type matches, plus
	/// level times that slot's increase. For example, base 10, increase 2 and level 3 give 16. A
	/// type held in both slots counts twice, and no match returns 0.
	/// </summary>
	public int GetBuffPoint( GameDefine.eBuffType type )
	{
		int point = 0;		
		int lv = GPlayer.Instance.GetLastColleagueLv( Idnr );
		StaticData.iColleague col = StaticData.ColleagueData.Instance.GetArrColleague[Idnr-1];
				
		if( col.BuffType1 == ( int )type )
		{
			point += col.Attribute1Point;
			if( lv > 0 )
			{
				point += ( lv * col.AtrributeUP1 );
			}
		}
		
		if( col.BuffType2 == ( int )type )
		{
			point += col.Attribute2Point;
			if( lv > 0 )
			{
				point += ( lv * col.AtrributeUP2 );
			}
		}		
		
		return point;
	}
	
	public void initPosition()
	{
		// For example, sequence 2 gives distance 240, so the unit is placed 240 left of the
		// player, on the floor line.
		m_distance = _Distance * ( m_sequence + 1 );
		Vector3 p = GPlayer.Instance.GetPosition();
		Vector3 my = this.transform.localPosition;
		my.x = p.x - m_distance;
		my.y = GameRuns.FLOOR;
		this.transform.localPosition = my;
	}
	
	void Update()
	{
		if( GameDefine.Define._isPause ) return;
			
		GPlayer plr = GPlayer.Instance;
		m_playerPositoin = GPlayer.Instance.GetPosition();

		switch( m_currentstate )
		{
			case eActionType.Idle :
				CheckMove( plr );
				CheckAttack( plr );
				break;
				
			case eActionType.Move :
				Vector3 my = this.transform.localPosition;
				// Out of battle the unit walks at a fifth of its speed; the base rate is 376 units
				// per second (400 × 0.94), always toward +x.
				float moveSpeedFactor = ( plr.currentState == GPlayer.ePleyType.OutBattle ? 0.2f : 1.0f );
				my.x += ( Time.smoothDeltaTime * 400.0f * 0.94f) * moveSpeedFactor;
				// Stops once within its spacing of the player along x alone; the new position is
				// still written in this frame.
				if( Mathf.Abs( my.x - m_playerPositoin.x ) <= m_distance )
				{
					SetAnim( eActionType.Idle, "idle" );
				}
				this.transform.localPosition = my;
				break;
				
			// While attacking, only a switch to Move is checked here; repeated attacks come from
			// EndAttack through m_animRetry.
			case eActionType.Attack :
				CheckMove( plr );
				break;
		}
		
		UpdateTouchAction();
		UpdateBuffBlendColor();
	}
	
	/// <summary>
	/// req: Update()
	/// 즉시 스킬
	/// 인터럽트
	/// </summary>
	void UpdateTouchAction()
	{
		// Does nothing unless InputHelper reports a press.
		if( !InputHelper.IsPressed ) return;
		
		if( m_idnr == (int)GameDefine.eArmyType.SkullWarrior )
		{
			if( m_currentanim != null && m_currentanim.Contains("attack") 
				&& SkillManager.Instance.isRunSkill( GameDefine.eBuffType.TabAttack ) )
			{
				// Rebuilds the attack clip name, sets m_animRetry so OnGUI restarts the clip, and
				// fires a bullet at once. While TabAttack runs, StartAttack does not fire for this
				// unit, so touches give its only attacks.
				m_currentanim = string.Format( "Army{0:00}attack", m_data.ID-1 );
				m_animRetry = true;
				onAttack();
			}
		}
		else if( m_idnr == (int)GameDefine.eArmyType.DevilMerchant 
				 && SkillManager.Instance.isRunSkill( GameDefine.eBuffType.TabCoinDrop )
			 	 && GPlayer.Instance.currentState == GPlayer.ePleyType.Battle 
				 && GEnemy.Instance.healthPoint > 0 )
		{
			long coin = GameRuns.Instance.GetCoinValue( GameDefine.Define._stage.Int );
			// Drops one coin worth half the stage's coin value; integer division rounds down, so 7
			// gives 3.
			GameRuns.Instance.CreateCoin( coin / 2, 1 );
		}
	}
	
	private void CheckMove( GPlayer plr )
	{
		if( plr.currentState == GPlayer.ePleyType.Appearance 
			|| plr.currentState == GPlayer.ePleyType.OutBattle )
		{
			// Uses the full 3D distance to the player, while the Move state stops on x distance
			// alone.
			if( ( plr.GetPosition() - this.transform.localPosition ).magnitude > m_distance  )
			{
				SetAnim( eActionType.Move, "move" );
			}
		}
	}
	
	public void InvokeAttack()
	{
		SetAnim( eActionType.Attack, "attack" );
	}
	
	private void CheckAttack( GPlayer plr )
	{
		GEnemy e = GEnemy.Instance;
		
		if( m_currentstate == eActionType.Move || 
			e == null ||
			e.healthPoint <= 0 ) 
		{
			return;
		}
	
		// IsInvoking keeps at most one attack pending at a time; each delay is random between 0
		// and 1.5 seconds.
		if( plr.currentState == GPlayer.ePleyType.Battle && !IsInvoking( "InvokeAttack" ) )
		{	
			Invoke( "InvokeAttack", Random.Range( 0.0f, 1.5f ) );
		}
	}
	
	public string GetAnimString( string strName )
	{
		// Clip names use the data ID minus one, padded to two digits: ID 3 with "attack" gives
		// "Army02attack".
		return string.Format( "Army{0:00}{1}", m_data.ID-1, strName );
	}
	
	protected void SetAnim( eActionType eType, string strName )
	{
		string s = GetAnimString( strName );
		// A request for the state that is already current is ignored. Only the last request made
		// before OnGUI runs is kept.
		if( eType != m_currentstate )
		{
			m_changestate = eType;
			m_changeanim = s;
		}
	}
	
	void OnGUI()
	{	
		if( m_anim != null )
		{
			// When a different clip is pending, state and clip switch together and the animation
			// restarts from the beginning. Attack clips get the player's army attack speed for
			// this unit.
			if( m_changeanim != m_currentanim )
			{
				m_currentstate = m_changestate;
				m_currentanim = m_changeanim;
				m_anim.Stop();
				m_anim.Play( m_changeanim );
				if( m_currentanim != null && m_currentanim.Contains( "attack" ) )
				{
					m_anim[m_currentanim].speed = GPlayer.Instance.GetLastArmyAttackSpeed( m_idnr );
				}
				m_isPlaying = true;
			}

			AnimationValidation();
		}
		// Set by EndAttack while the enemy lives and by touch attacks; replays the current clip
		// from the start so its attack events fire again.
		if( m_animRetry )
		{
			m_animRetry = false;
			m_anim.Stop();
			m_anim.Play( m_currentanim );			
			if( m_currentanim != null && m_currentanim.Contains( "attack" ) )
			{
				m_anim[m_currentanim].speed = GPlayer.Instance.GetLastArmyAttackSpeed( m_idnr );
			}			
		}
	}
	
	public void RunSkill()
	{
		GPlayer plr = GPlayer.Instance;		
		StaticData.iSkill skill = StaticData.SkillData.Instance.GetArrSkill[m_idnr-1];
		int lv = GPlayer.Instance.GetLastColleagueLv( m_idnr );
		GameDefine.eBuffType type = ( GameDefine.eBuffType )skill.BuffType;
		
		// effect sound
		if( type == GameDefine.eBuffType.TabAttack
			|| type == GameDefine.eBuffType.Avoid_Percent
			|| type == GameDefine.eBuffType.Health_Percent
			|| type == GameDefine.eBuffType.ArmyAttackSpeed
			|| type == GameDefine.eBuffType.Critical_Percent
			|| type == GameDefine.eBuffType.AttackSpeed
			|| type == GameDefine.eBuffType.Critical_Damage
			|| type == GameDefine.eBuffType.TabCoinDrop
			|| type == GameDefine.eBuffType.FinalDamageIncrease
			|| type == GameDefine.eBuffType.DamageBuff ) GameRuns.Instance.play_wave( "button_skill", false );		
		
		// 블랜드 컬러 세팅
		if( type == GameDefine.eBuffType.Avoid_Percent 
			|| type == GameDefine.eBuffType.FinalDamageIncrease 
			|| type == GameDefine.eBuffType.DamageBuff
			|| type == GameDefine.eBuffType.Critical_Percent
			|| type == GameDefine.eBuffType.AttackSpeed
			|| type == GameDefine.eBuffType.Critical_Damage )
		{
			// These six buff types tint the player, not this unit.
			GPlayer.Instance.SetBuffBlendColor( type, 
												StaticData.SkillData.Instance.GetArrSkill[m_data.ID-1].BlendColor );
		}		
		
		switch( type )
		{
			case GameDefine.eBuffType.Heal : 
				{
					// skullcat int skill sound
					GameRuns.Instance.play_wave( "skill_army07", false );
					
					// skullcat skill animation
					GameObject ef = GameRuns.Instance.CreateGameObject( "Prefabs/Potionef", 
												   					    plr.GetPosition(), 
												   					    Vector3.one );
					
					OnceAnimation fol = ef.GetComponent<OnceAnimation>();
					// The potion effect follows the player only if the prefab carries
					// OnceAnimation.
					if( fol != null ) fol.m_obFollowObject = plr.gameObject;
					
					// The heal percent is base plus upgrade per level. For example, base 20,
					// upgrade 2 and level 5 give 30% of max health, and the result is capped at
					// max health.
					float healpercent = ( skill.NormalPoint + ( skill.UpgradePoint * lv ) ) * 0.01f;
					long heal = plr.healthPoint 
							  + ( long )( plr.maxHealthPoint * healpercent );
					
					if( heal >= plr.maxHealthPoint )
					{
						heal = plr.maxHealthPoint;
					}
					
					plr.healthPoint = heal;
				}
				break;

			case GameDefine.eBuffType.ArmyAttackSpeed :
					for( int n = 0; n < GameRuns.Instance.GetColleague.Count; n++ )				
					{
						GColleague c = GameRuns.Instance.GetColleague[n];
						c.SetBuffBlendColor( type,
											 StaticData.SkillData.Instance.GetArrSkill[m_data.ID-1].BlendColor );
					}
				break;
				
			case GameDefine.eBuffType.ArmySelfAttackSpeed :
					SetBuffBlendColor( type,
									   StaticData.SkillData.Instance.GetArrSkill[m_data.ID-1].BlendColor );				
				break;
				
			case GameDefine.eBuffType.TabAttack :
			case GameDefine.eBuffType.TabCoinDrop :
				{
					// skullcat int skill sound
					GameRuns.Instance.play_wave( "skill_army00", false );
					
					// The skill effect spawns 50 units below the enemy's head position.
					Vector3 p = GEnemy.Instance.GetHeadPosition();
					p.y -= 50.0f;
					GameRuns.Instance.CreateGameObject( "Prefabs/Army00skill", p, Vector3.one );
					SetBuffBlendColor( type, 
									   StaticData.SkillData.Instance.GetArrSkill[m_data.ID-1].BlendColor );
				}
				break;

			case GameDefine.eBuffType.Meteo :
				{
					GameRuns.Instance.play_wave( "skill_army12", false );
					GameObject ob = GameRuns.Instance.CreateGameObject( "Prefabs/Army12skill", 
																		GEnemy.Instance.GetPosition(), 
																		Vector3.one );
					
					OnceAnimation oa = ob.GetComponent<OnceAnimation>();
					if( oa != null)
					{
						// Meteor damage is applied later, when the effect's animation raises its
						// event, not at cast time.
						oa.onEventAnimation = onAttackMeteoAnimation;
					}
				}
				break;
		}
		
		// The main panel labels are refreshed after every skill, including types with no case
		// above.
		GameRuns.Instance.m_panelMain.SetLabelUpdate();
	}

	private void onAttackMeteoAnimation( string strName )
	{
		StaticData.iSkill skill = StaticData.SkillData.Instance.GetArrSkill[m_idnr-1];
		int lv = GPlayer.Instance.GetLastColleagueLv( m_idnr );
		float percent = ( skill.NormalPoint + ( skill.UpgradePoint * lv ) ) * 0.01f;
				
		// Damage is the player's last attack point times the skill percent; 1000 at 150% deals
		// 1500. It hits whichever enemy is current when the event fires.
		long dmg = ( long )( GPlayer.Instance.GetLastAttackPoint(false) * percent );
		GEnemy.Instance.SetDamage( dmg, false );
		UIPanelEffect.Instance.CreateDamageFont00( dmg );
		GameRuns.Instance.m_cameraShake.PlayObjectShake( GPlayer.Instance.GetMainCamera,
														 GPlayer.Instance.GetLayerCamera0,
														 0 );
	}

	private void onAttack()
	{
		if( GameDefine.Define._isPause ) return;
		
		int lv = GPlayer.Instance.GetLastColleagueLv( m_data.ID );
		long att = GPlayer.Instance.GetLastAttackPoint(false);
		// Attack power is the player's attack times (AttackPower + AttackPowerUP × level) percent.
		// For example, attack 1000 with 50 and 5 at level 2 gives 600, which is kept in attPoint
		// and handed to the bullet.
		attPoint = ( long )( att * ( ( m_data.AttackPower + ( m_data.AttackPowerUP * lv ) ) * 0.01f ) );
		
		Vector3 v = this.transform.localPosition;
		
		// Dracula's bullet starts from a higher and farther offset than the other units' bullets.
		if( m_data.ID == (int)GameDefine.eArmyType.Dracula )
		{
			v.x += 70.0f;
			v.y += 53.0f;
		}
		else
		{
			v.x += 35.0f;			
			v.y += 40.0f;
		}
		
		// The bullet prefab is named from the data ID minus one, the same way as the clip names.
		GameObject ob = Instantiate( Resources.Load( string.Format("Prefabs/Army{0:00}ef", m_data.ID-1) )) as GameObject;
		GBullet b = ob.GetComponent<GBullet>();
		b.transform.localPosition = new Vector3( v.x, v.y, v.z );
		b.initialize( m_data.ID, attPoint );
	}
	
	/// <summary>
	/// Fires one bullet each time the attack clip raises this event, unless SkullWarrior's
	/// touch-only rule below applies.
	/// </summary>
	private void StartAttack(SpriteAnimationEvent e)
	{
		// skullcat is attack by touch only
		if( m_idnr == (int)GameDefine.eArmyType.SkullWarrior
			&& SkillManager.Instance.isRunSkill( GameDefine.eBuffType.TabAttack ) ) return;
		
		onAttack();
	}
	
	private void EndAttack(SpriteAnimationEvent e)
	{
		GEnemy enemy = GEnemy.Instance;
		// While the enemy lives, the attack clip is replayed through m_animRetry, so attacks loop
		// without going back through CheckAttack; otherwise the unit returns to idle.
		if( enemy != null && enemy.healthPoint > 0 )
		{
			m_animRetry = true;
		}
		else
		{
			SetAnim( eActionType.Idle, "idle" );
		}
   	}
	#endregion
}
