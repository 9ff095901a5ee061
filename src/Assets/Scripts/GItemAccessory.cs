/*
 * Drop item for an accessory. It gets the accessory UI position as its target, and once
 * UpdateItemDrop returns true it creates a random accessory and destroys itself.
 */
using UnityEngine;
using EasyMotion2D;

//----------------------------------------------------------
//  GItemAccessory
//----------------------------------------------------------
public class GItemAccessory : GItemObject
{
	private SpriteAnimation m_anim;
	
	void Awake()
	{
		m_anim = this.gameObject.GetComponent<SpriteAnimation>();		
	}
	
	void Start()
	{
		m_collider = GetComponent<BoxCollider>();
	}	
	
	void OnEnable()
	{
		m_strSoundName = "take_item";
	}
	
	public void initialize()
	{
		InitializeItemObject();		
		m_tposition = GPlayer.Instance.GetUIPosition( "AccessoryPosition" );
	}
	
	void Update()
	{
		if( GameDefine.Define._isPause ) return;
	
		if( !m_isAlive )
		{
			return;
		}

		if( UpdateItemDrop() )
		{
			m_isAlive = false;
			UIPanelMain._isNeedLabelUpdate = true;
			
			// 획득 처리..
			ObtainDropAccessory();
			
			GameObject.DestroyImmediate( this.gameObject );
		}
	}
	
	private void ObtainDropAccessory()
	{
		// Rolls 0 to 99: below 50 gives a grade 1 necklace, 50 to 89 a grade 2 item and 90 or more
		// a grade 3 item, both of them not necklaces.
		int rnd = UnityEngine.Random.Range( 0, 100 );
		
		int grade = 1;
		bool isNeck = ( rnd < 50 ? true : false );
		if( rnd < 50 ) grade = 1;
		else if( rnd < 90 ) grade = 2;
		else grade = 3;				
		
		AccessoryManager.iAccessory o = new AccessoryManager.iAccessory();
		int index = AccessoryManager.Instance.CreateItem( grade, isNeck, ref o );		
		// The accessory notice appears only when CreateItem returns an index of zero or more.
		if( index > -1 ) GameRuns.Instance.m_panelMain.m_obAccessoryNotic.SetActive( true );
	}
	
	private void EndAnimation(SpriteAnimationEvent e)
	{
	}
}
