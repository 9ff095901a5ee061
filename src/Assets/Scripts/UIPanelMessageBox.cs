/*
 * Shows a message with a title and a body, plus either a single centered OK button or an OK/Cancel
 * pair, and runs an optional callback only when OK is pressed.
 */
using UnityEngine;

public class UIPanelMessageBox : UIPanelBasic
{
	public enum eType
	{
		OneButto,
		TowButto,
	}

	private GameDefine.Define.voidDelegate m_delegateCallback = null;

	[SerializeField]
	private GameObject m_btbCancel = null;
	[SerializeField]
	private GameObject m_btnOK = null;
	[SerializeField]
	private GameObject m_btnCenterOK = null;

	[SerializeField]
	private UILabel m_strTitle = null;
	[SerializeField]
	private UILabel m_strContent = null;

	void Awake()
	{
		GameDefine.Define.Instance.AddClickEventListener (m_btnOK, onClickOK);
		GameDefine.Define.Instance.AddClickEventListener (m_btnCenterOK, onClickOK);
		GameDefine.Define.Instance.AddClickEventListener (m_btbCancel, onClickCancel);
	}


	void Start ()
	{
	}

	
	/// <summary>
	/// Dropping the callback on disable keeps a closed box from later running a stale callback.
	/// </summary>
	void OnDisable()
	{
		m_delegateCallback = null;
	}

	public void Show(eType type, string strTitle, string strContent, GameDefine.Define.voidDelegate callback = null)
	{
		m_btnCenterOK.SetActive(type == eType.OneButto);
		m_btnOK.SetActive(type == eType.TowButto);
		m_btbCancel.SetActive(type == eType.TowButto);

		m_strTitle.text = strTitle;
		m_strContent.text = strContent;
		m_delegateCallback = callback;

		OnIn ();
	}

	private void onClickOK(GameObject go)
	{
		// The callback runs before OnOut closes the panel; Cancel closes it without running the
		// callback.
		if( m_delegateCallback != null )
		{
			m_delegateCallback();
		}

		OnOut ();
	}

	private void onClickCancel(GameObject go)
	{
		OnOut ();
	}
}
