/*
 * Shows up to three timed shop buffs as progress bars with icons. BeginStoreBuff puts a buff type
 * (0-2, which indexes both the icon names and the PlayerPrefs keys) into the first free slot,
 * unless that type is already shown. While enabled, InvokeUpdateBuff runs every 0.5 s, reads each
 * buff's stored start time and sets its bar to the elapsed share of 600 s. When a buff expires,
 * its slot is cleared and SortBuffITem packs the remaining buffs to the front.
 */
using UnityEngine;

public class UIShopBuff : MonoBehaviour {

	[SerializeField]
	private UIProgressBar[] m_progress;
	[SerializeField]
	private UISprite[] m_Icons;

	private int[] m_type = new int[3];
	private string[] m_strIconName = {"shopBufAtt", "shopBufHp", "shopBufGold"};
	// Use this for initialization
	void Awake ()
	{
		m_type[0] = -1;
		m_type[1] = -1;
		m_type[2] = -1;
	}

	void OnEnable () 
	{
		InvokeRepeating( "InvokeUpdateBuff", 0.1f, 0.5f );
	}

	void OnDisable()
	{
		CancelInvoke();
	}

	public void BeginStoreBuff( int type )
	{
		for( int i = 0; i<3; ++ i )
		{
			// Duplicates are ignored; when all three slots are full, the type is dropped.
			if( m_type[i] == type )
				return;
		}
		for( int i = 0; i<3; ++ i )
		{
			if( m_type[i] == -1 )
			{
				m_type[i] = type;
				m_progress[i].gameObject.SetActive( true );
				m_progress[i].value = 1f;
				m_Icons[i].spriteName = m_strIconName[type];
				break;
			}
		}
	}

	void InvokeUpdateBuff () 
	{
		// type 순서 CggI_tXHmwoQAhAP, CggI_tXHmwoQAhAQ, CggI_tXHmwoQAhAR
		string[] strKeys = { "CggI_tXHmwoQAhAP", "CggI_tXHmwoQAhAQ", "CggI_tXHmwoQAhAR" };
		for( int i = 0; i<3; ++ i )
		{
			if( m_type[i] > -1 )
			{
				float value = 0f;
				string key = strKeys[m_type[i]];
				if( PlayerPrefs.HasKey( key ) )
				{
					System.TimeSpan Span = GameDefine.Define.Instance.DeltaTime( System.Int64.Parse( PlayerPrefs.GetString( key ) ),
					                                                            System.DateTime.Now.ToBinary() );
					// Remaining seconds are 600 minus the elapsed time; a missing key leaves 0,
					// which counts as expired. For example, 150 s elapsed gives 450 remaining and
					// a bar value of 0.25.
					value = 600f - (float)Span.TotalSeconds;
				}
				if( value <= 0f )
				{
					m_type[i] = -1;
					m_progress[i].gameObject.SetActive( false );
					SortBuffITem();
					// Stops scanning because SortBuffITem has already rebuilt the slots and
					// rescanned them through InvokeUpdateBuff.
					break;
				}
				else
				{
					m_progress[i].value = 1f - value / 600f;
				}
			}
		}
	}

	private void SortBuffITem()
	{
		// 리스트를 만들고
		System.Collections.Generic.List<int> lst = new System.Collections.Generic.List<int>();
		// Clears every slot and collects the live types in their old order, so re-adding them
		// fills slots 0 to n-1.
		for( int i = 0; i<3; ++ i )
		{
			if( m_type[i] > -1 )
				lst.Add( m_type[i] );
			m_type[i] = -1;
		}
		// 리스트를 다시 현재 가지고 있는 곳으로 뿌려준다.
		if( lst.Count > 0 )
		{
			foreach( int type in lst )
			{
				BeginStoreBuff( type );
			}
			InvokeUpdateBuff ();
		}
		lst = null;

		// 나머지 것들에 대해서 수명을 끝마치게 한다.
		for( int i = 0; i<3; ++ i )
		{
			if( m_type[i] == -1 )
				m_progress[i].gameObject.SetActive( false );
		}
	}
}
