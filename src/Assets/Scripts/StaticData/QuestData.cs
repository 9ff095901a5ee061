// Quest table (Data/QuestData), keyed by quest ID; 1..5 are the main quests.
using System.Collections.Generic;

namespace StaticData
{
	/// <summary>
	/// Built on the first read of Instance, which parses the whole Data/QuestData table once; later
	/// reads reuse the same dictionary.
	/// </summary>
	public class QuestData
	{
		static QuestData _instance;
		public static QuestData Instance { get { if(_instance == null) _instance = new QuestData(); return _instance; } }

		Dictionary<int, iQuest> m_arrQuest = new Dictionary<int, iQuest>();
		public Dictionary<int, iQuest> GetArrQuest { get { return m_arrQuest; } }

		QuestData() {
			foreach(XmlRow r in XmlRow.Load("QuestData")) {
				iQuest d = new iQuest();
				d.ID				= r.Int("ID");
				// Any nonzero value, such as 2, counts as a main quest, and a missing field gives
				// 0 through XmlRow.Int, so false.
				d.IsMainQuest		= r.Int("IsMainQuest") != 0;
				d.AppearanceType	= r.Int("AppearanceType");
				d.MainType			= r.Int("MainType");
				d.SubType			= r.Int("SubType");
				d.TypeNum			= r.Int("TypeNum");
				d.RewardType		= r.Int("RewardType");
				d.RewardNum			= new AntiHackInt(r.Int("RewardNum"));
				d.Name				= r.Str("Name");
				d.Desc				= r.Str("Desc");
				d.CompleteDesc		= r.Str("CompleteDesc");
				d.OrderCode			= r.Str("OrderCode");
				d.IconName			= r.Str("IconName");
				// Dictionary.Add throws on a repeated ID, so IDs must be unique; a row without an
				// ID field lands under key 0.
				m_arrQuest.Add(d.ID, d);
			}
		}
	}
}
