// Shop table (Data/ShopData): index == ID, rows 0..11 (roles fixed by UIPanelContentShop).
using System.Collections.Generic;

namespace StaticData
{
	public class ShopData
	{
		static ShopData _instance;
		public static ShopData Instance { get { if(_instance == null) _instance = new ShopData(); return _instance; } }

		/// <summary>
		/// Rows are kept in XML order, and the ID field is stored but never used as the index, so
		/// index == ID holds only if the rows run 0, 1, 2… by ID.
		/// </summary>
		List<iShop> m_arrShop = new List<iShop>();
		public List<iShop> GetArrShop { get { return m_arrShop; } }

		ShopData() {
			foreach(XmlRow r in XmlRow.Load("ShopData")) {
				iShop d = new iShop();
				d.ID			= r.Int("ID");
				d.UseStoneNum	= r.Int("UseStoneNum");
				d.NameCode		= r.Str("NameCode");
				d.DescCode		= r.Str("DescCode");
				d.IconName		= r.Str("IconName");
				m_arrShop.Add(d);
			}
		}
	}
}
