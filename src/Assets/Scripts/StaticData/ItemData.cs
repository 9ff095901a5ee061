// Accessory item table (Data/ItemData), keyed by item ID (0 = empty slot, never a key).
using System.Collections.Generic;

namespace StaticData
{
	public class ItemData
	{
		static ItemData _instance;
		public static ItemData Instance { get { if(_instance == null) _instance = new ItemData(); return _instance; } }

		Dictionary<int, iItem> m_arrItem = new Dictionary<int, iItem>();
		public Dictionary<int, iItem> GetArrItem { get { return m_arrItem; } }

		ItemData() {
			foreach(XmlRow r in XmlRow.Load("ItemData")) {
				iItem d = new iItem();
				d.ID		= r.Int("ID");
				d.NameCode	= r.Str("NameCode");
				d.Type		= r.Int("Type");
				d.IconName	= r.Str("IconName");
				m_arrItem.Add(d.ID, d);
			}
		}
	}
}
