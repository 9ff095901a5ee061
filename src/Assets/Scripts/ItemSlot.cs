/*
 * Shows one accessory in a slot: initialize looks up the icon by itemID and shows the grade, and
 * empty clears both and hides the slot.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour {

	[SerializeField] UITexture 	m_texPort;
	[SerializeField] UILabel	m_strGrade;

	int m_identity;
	public int Identity { get {
			return m_identity;
		}
		set {
			m_identity = value;
		}}

	void Awake () {
	
	}

	public void initialize (AccessoryManager.iAccessory item) {
	
		// IDs missing from the item table leave the previous icon and text in place.
		if(StaticData.ItemData.Instance.GetArrItem.ContainsKey(item.itemID))
		{
			StaticData.iItem data = StaticData.ItemData.Instance.GetArrItem[item.itemID];
			m_texPort.mainTexture = data.GetIcon();
			m_strGrade.text = item.grade.Int.ToString();
		}
	}

	public void empty () {

		m_texPort.mainTexture = null;
		m_strGrade.text = string.Empty;
		gameObject.SetActive(false);
	}
}
