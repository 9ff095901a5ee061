// Colleague table (Data/ColleagueData): index == ID - 1, IDs 1..14.
using System.Collections.Generic;

namespace StaticData
{
	public class ColleagueData
	{
		static ColleagueData _instance;
		public static ColleagueData Instance { get { if(_instance == null) _instance = new ColleagueData(); return _instance; } }

		List<iColleague> m_arrColleague = new List<iColleague>();
		/// <summary>
		/// The live list is returned; changes made through it affect every reader.
		/// </summary>
		public List<iColleague> GetArrColleague { get { return m_arrColleague; } }

		/// <summary>
		/// Rows are appended in file order, so index equals ID - 1 only while the file lists IDs 1,
		/// 2, 3 and so on in sequence.
		/// </summary>
		ColleagueData() {
			foreach(XmlRow r in XmlRow.Load("ColleagueData")) {
				iColleague d = new iColleague();
				d.ID				= r.Int("ID");
				d.NameCode			= r.Str("NameCode");
				d.IconName			= r.Str("IconName");
				d.MaxLv				= r.Int("MaxLv");
				d.HateID			= r.Int("HateID");
				d.BuffType1			= r.Buff("BuffType1");
				d.Attribute1Point	= r.Int("Attribute1Point");
				// The column strings must stay spelled as in the data file (AtrributeUP1,
				// AtrributeUP2), even where they differ from the usual spelling.
				d.AtrributeUP1		= r.Int("AtrributeUP1");
				d.BuffType2			= r.Buff("BuffType2");
				d.Attribute2Point	= r.Int("Attribute2Point");
				d.AtrributeUP2		= r.Int("AtrributeUP2");
				d.AttackPower		= r.Int("AttackPower");
				d.AttackPowerUP		= r.Int("AttackPowerUP");
				m_arrColleague.Add(d);
			}
		}
	}
}
