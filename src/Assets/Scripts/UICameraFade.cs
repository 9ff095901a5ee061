/*
 * Full-screen transition effect: OnRenderImage blits every frame through a material that uses one
 * of the loaded shaders, and Update drives its "value" parameter while a fade runs. BeginFading
 * restarts the fade and picks the shader by index. Subscribers to CameraFadingCompleted receive 0
 * at the midpoint and 1 at the end.
 */
#region Includes
using System;
using UnityEngine;
#endregion

#region Class
public class UICameraFade : MonoBehaviour
{
	#region Static
	private static UICameraFade m_instance;
	#endregion

	#region Events
	public static event Action<int> CameraFadingCompleted;
	#endregion

	#region Editor Settings
	[SerializeField] private Shader[] m_allShaders;
	#endregion

	#region Brush Control
	private Material m_cameraShaderMaterial;
	private bool m_isFading;
	/// <summary>
	/// Runs from -1.5 to 1.5; at 0.5 per second a fade lasts 6 s, with the midpoint event after 3
	/// s.
	/// </summary>
	private float m_value = -1.5f;
	private float m_fadespeed = 0.50f;

	public static UICameraFade Instance
	{
		get { return m_instance; }
	}
	
	public bool isFading
	{
		get { return m_isFading; }
	}
	
	#endregion

	#region MonoBehaviour Functions
	
	void Awake()
	{
		m_instance = this;

		// 쉐이더1. 정사각형
		m_allShaders[0] = Resources.Load( "Shader/Random Squares Grow" ) as Shader;
		// 쉐이더2. 길이
		m_allShaders[1] = Resources.Load( "Shader/Random Rectangles Grow" ) as Shader;
	}

	// Use this for initialization
	void Start () 
	{
		// The material starts with shader 0; BeginFading later swaps shaders on this same
		// material.
		m_cameraShaderMaterial = new Material(m_allShaders[0]);
		m_cameraShaderMaterial.SetInt("fadeToBackgroundColour", 0);
		m_cameraShaderMaterial.shader = m_allShaders[0];
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( m_isFading ) 
		{
			float prevValue = m_value;
			m_value += Time.deltaTime * m_fadespeed;

			// Fires only on the frame the value crosses zero, so the midpoint event is raised once
			// per fade.
			if( prevValue < 0f && m_value >= 0f )
			{
				if( CameraFadingCompleted != null )
					CameraFadingCompleted(0);
			}
			else if (m_value >= 1.5) 
			{
				m_value = 1.5f;
				m_isFading = false;

				if( CameraFadingCompleted != null )
					CameraFadingCompleted(1);
			}
		}
		
		if (m_cameraShaderMaterial.HasProperty("value"))
		{
			// Maps the value to clamp(1.25-|v|, 0, 1), which is 0 near both ends and 1 while |v| ≤
			// 0.25; for example, v = -1 gives 0.25.
			m_cameraShaderMaterial.SetFloat(
				"value",
				Mathf.Clamp(1.25f - Mathf.Abs(m_value), 0f,1f)
				);
		}
	}
	
	private void OnRenderImage (RenderTexture sourceRenderTexture, RenderTexture destinationRenderTexture)
	{
		sourceRenderTexture.wrapMode = TextureWrapMode.Repeat;
		Graphics.Blit(sourceRenderTexture, destinationRenderTexture, m_cameraShaderMaterial);
	}

	public void BeginFading( int type )
	{
		m_value = -1.5f;
		m_isFading = true;

		if( type < m_allShaders.Length )
		{
			m_cameraShaderMaterial.shader = m_allShaders[type];
		}
	}

	#endregion
}
#endregion
