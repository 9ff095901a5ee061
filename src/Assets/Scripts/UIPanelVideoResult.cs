/*
 * Shows the stones or gold a reward gave, with the amount, and closes the panel when OK is
 * clicked.
 */
using UnityEngine;

public class UIPanelVideoResult : UIPanelBasic
{
	public enum eType
	{
		GetStone,
		GetGold,
	}

	[SerializeField]
	private GameObject m_btnOK = null;
	[SerializeField]
	private GameObject m_obStone = null;
	[SerializeField]
	private GameObject m_obGold = null;
	[SerializeField]
	private UILabel m_strNum = null;

	void Awake()
	{
		// The listener is hooked up once in Awake, so m_btnOK must be assigned in the Inspector.
		GameDefine.Define.Instance.AddClickEventListener(m_btnOK, onClickOK);
	}

	public void Show(eType type, long num)
	{
		m_obStone.SetActive(type == eType.GetStone);
		m_obGold.SetActive(type == eType.GetGold);
		// Thousands separators come from the current culture; in English, 12345 shows as
		// "+12,345".
		m_strNum.text = "+" + num.ToString("#,##0");

		OnIn();
	}

	private void onClickOK(GameObject go)
	{
		OnOut();
	}
}
