/*
 * Base class for popup panels: OnIn restarts the optional intro animation from the start, and
 * OnOut shrinks it to zero scale and deactivates the panel.
 */
using UnityEngine;

public class UIPanelBasic : MonoBehaviour {
	public Animation m_popupIntro;

	//------------------------------------------------------------------
	void Awake() 
	{
	}

	void Start() 
	{
	}

	//------------------------------------------------------------------
	public virtual void OnIn()
	{
		if (m_popupIntro != null)
		{
			m_popupIntro.Stop();
			m_popupIntro.Play();
		}
	}

	public virtual void OnOut()
	{
		if(m_popupIntro != null)
		{
			m_popupIntro.transform.localScale = new Vector3(0, 0, 0);
		}
		gameObject.SetActive(false);
	}
}
