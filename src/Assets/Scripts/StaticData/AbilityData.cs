// Ability table (Data/AbilityData): index == ID, rows 0..9.
using System.Collections.Generic;

namespace StaticData
{
	public class AbilityData
	{
		static AbilityData _instance;
		public static AbilityData Instance { get { if(_instance == null) _instance = new AbilityData(); return _instance; } }

		List<iAbility> m_arrAbility = new List<iAbility>();
		/// <summary>
		/// The live list is returned, so a change made by one caller alters the table for every
		/// reader.
		/// </summary>
		public List<iAbility> GetArrAbility { get { return m_arrAbility; } }

		/// <summary>
		/// Rows are appended in file order, so a list index equals its ID only while the file lists
		/// IDs 0, 1, 2 and so on in sequence.
		/// </summary>
		AbilityData() {
			foreach(XmlRow r in XmlRow.Load("AbilityData")) {
				iAbility d = new iAbility();
				d.ID				= r.Int("ID");
				d.NameCode			= r.Str("NameCode");
				d.DescCode			= r.Str("DescCode");
				d.IconName			= r.Str("IconName");
				d.UpdradePoint		= r.Int("UpdradePoint");
				d.UseSealNumBase	= r.Int("UseSealNumBase");
				d.UseSealNumUpgrade	= r.Int("UseSealNumUpgrade");
				d.MaxPoint			= r.Int("MaxPoint");
				m_arrAbility.Add(d);
			}
		}
	}
}
