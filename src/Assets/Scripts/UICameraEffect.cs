/*
 * Converts a world position seen by the player's main camera into the world space of this UI
 * camera by going through viewport coordinates; Awake makes the last awakened instance the static
 * accessor.
 */
using UnityEngine;

public class UICameraEffect : MonoBehaviour 
{
	private static UICameraEffect m_instance;
	public static UICameraEffect Instance
	{
		get { return m_instance; }
	}
	
	[SerializeField]
	private Camera m_camera;

	// Use this for initialization
	void Awake () 
	{
		m_instance = this;
	}
	

	void Start ()
	{
	}
	
	void OnEnable () 
	{

	}

	public Vector3 GetPosition( Vector3 p )
	{
		p = GPlayer.Instance.GetMainCamera.WorldToViewportPoint( p );
		p = m_camera.ViewportToWorldPoint( p );
		return p;
	}
}
