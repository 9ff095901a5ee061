// Evolution table (Data/EvolutionData): index == evolution level.
using System.Collections.Generic;

namespace StaticData
{
	public class EvolutionData
	{
		static EvolutionData _instance;
		public static EvolutionData Instance { get { if(_instance == null) _instance = new EvolutionData(); return _instance; } }

		List<iEvolution> m_arrEvolution = new List<iEvolution>();
		public List<iEvolution> GetArrEvolution { get { return m_arrEvolution; } }

		/// <summary>
		/// Rows are appended in file order, so an index is the evolution level only while the file
		/// lists rows in level order.
		/// </summary>
		EvolutionData() {
			foreach(XmlRow r in XmlRow.Load("EvolutionData")) {
				iEvolution d = new iEvolution();
				d.ID				= r.Int("ID");
				d.NameCode			= r.Str("NameCode");
				d.IconName			= r.Str("IconName");
				// The stats are wrapped in AntiHackInt so the loaded values sit masked in memory.
				d.AttackPoint		= new AntiHackInt(r.Int("AttackPoint"));
				d.CriticalPoint		= new AntiHackInt(r.Int("CriticalPoint"));
				d.CriticalDamage	= new AntiHackInt(r.Int("CriticalDamage"));
				d.HealthPoint		= new AntiHackInt(r.Int("HealthPoint"));
				d.Soul1Type			= r.Int("Soul1Type");
				d.Soul2Type			= r.Int("Soul2Type");
				d.Soul3Type			= r.Int("Soul3Type");
				d.Soul1Cost			= r.Int("Soul1Cost");
				d.Soul2Cost			= r.Int("Soul2Cost");
				d.Soul3Cost			= r.Int("Soul3Cost");
				d.RebirthCost		= r.Long("RebirthCost");
				m_arrEvolution.Add(d);
			}
		}

		/// <summary>
		/// Looks up the row after the current evolution level. With a 5-row table, level 3 gives
		/// row 4 and true. Level 4 computes 5, which is not below 5, so it returns false and leaves
		/// next as the caller passed it.
		/// </summary>
		public bool NextEvolution(ref iEvolution next) {
			int lv = GameDefine.Define._evolutionLv.Int + 1;
			if(lv >= m_arrEvolution.Count) return false;
			next = m_arrEvolution[lv];
			return true;
		}
	}
}
