/*
 * Base for animated game characters. It holds the sprite animation and renderer, the current and
 * pending clip names, and hit points, max hit points and attack power stored in AntiHackLong
 * wrappers. Subclasses put a clip name in m_changeanim to request it and switch m_currentanim when
 * they play it. They call AnimationValidation so the animation's real playing state follows
 * m_isPlaying. SetBuffBlendColor tints the renderer for a buff, and UpdateBuffBlendColor, called
 * each frame, checks about once a second whether that buff's skill still runs and restores white
 * when it does not.
 */
using UnityEngine;
using EasyMotion2D;

//----------------------------------------------------------
//	GClient
//----------------------------------------------------------
public class GClient : GObject
{
	#region field(s)
	public SpriteAnimation	m_anim;
	
	protected string m_changeanim;		//변경할 애니메이션
	protected string m_currentanim;		//현재 사용중인 애니메이션
	protected bool m_animdirectly;
	protected bool m_isPlaying;
	protected SpriteRenderer 		m_render;
	protected GameDefine.eBuffType	m_currentBuff;
	protected float			       	m_timerBuffBlend;
	
	/// <summary>
	/// Stats are stored through AntiHackLong and read or written only through the long-valued
	/// properties below.
	/// </summary>
	protected AntiHackLong	m_chp = new AntiHackLong( 0UL );
	protected AntiHackLong	m_mhp = new AntiHackLong( 0UL );
	protected AntiHackLong	m_attpoint = new AntiHackLong( 0UL );
	#endregion
	
	#region property(s)
	public virtual long healthPoint
	{
		get
		{
			return m_chp.Long;
		}		
		set
		{
			m_chp.Long = value;
		}
	}
	
	public long maxHealthPoint
	{
		get
		{
			return m_mhp.Long;
		}		
		set
		{
			m_mhp.Long = value;
		}		
	}
	
	public long attPoint
	{
		get
		{
			return m_attpoint.Long;
		}		
		set
		{
			m_attpoint.Long = value;
		}		
	}
	#endregion
	
	#region method(s)
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}
	
	void OnEnable()
	{
	}
	
	/// <summary>
	/// SetAnimPause this instance.
	/// </summary>
	public void SetAnimPause(bool isPause)
	{
		if( m_anim != null && ( m_currentanim != null && m_currentanim.Length > 0 ) )
		{
			if( isPause )
			{
				m_anim.Pause( m_currentanim );
				m_isPlaying = false;
			}
			else
			{
				m_anim.Resume( m_currentanim );
				m_isPlaying = true;
			}
		}
	}

	protected void AnimationValidation()
	{
		// Names shorter than two characters, null or empty included, count as no clip, so nothing
		// is paused or replayed for them.
		if( m_currentanim == null || m_currentanim.Length < 2 ) return;
		
		if( !m_isPlaying )
		{
			if( m_anim.IsPlaying( m_currentanim ) )
			{
				m_anim.Pause( m_currentanim );													
			}
		}
		else
		{
			if( !m_anim.IsPlaying( m_currentanim ) )
			{
				m_anim.Play( m_currentanim );
			}
		}
	}

	/// <summary>
	/// 스킬 사용시 블랜드 컬러를 셋팅
	/// </summary>
	public void SetBuffBlendColor( GameDefine.eBuffType buf, Color clr )
	{
		m_currentBuff = buf;
		if( m_render != null )
		{
			m_render.color = clr;
			m_render.renderMode = 
				( buf == GameDefine.eBuffType.None ? 
				  GameRuns.Instance.m_alphaBlendMode[0] :		// 일반
				  GameRuns.Instance.m_alphaBlendMode[1] );		// 블랜드
		}
	}
	
	protected void UpdateBuffBlendColor()
	{
		if( ( m_currentBuff != GameDefine.eBuffType.None ) )
		{
			m_timerBuffBlend += Time.deltaTime;
			// The skill check runs only about once per second; at 60 fps the timer passes 1.0
			// after about 60 frames and then restarts from zero.
			if( m_timerBuffBlend >= 1.0f )
			{
				m_timerBuffBlend = 0.0f;
				if( !SkillManager.Instance.isRunSkill(m_currentBuff) )
				{
					SetBuffBlendColor( GameDefine.eBuffType.None, Color.white );
				}
			}			
		}		
	}
	#endregion
}
