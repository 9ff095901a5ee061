// Skill table (Data/SkillData): index == colleague ID - 1.
using System.Collections.Generic;

namespace StaticData
{
	public class SkillData
	{
		static SkillData _instance;
		public static SkillData Instance { get { if(_instance == null) _instance = new SkillData(); return _instance; } }

		List<iSkill> m_arrSkill = new List<iSkill>();
		public List<iSkill> GetArrSkill { get { return m_arrSkill; } }

		SkillData() {
			foreach(XmlRow r in XmlRow.Load("SkillData")) {
				iSkill d = new iSkill();
				d.ID			= r.Int("ID");
				d.NameCode		= r.Str("NameCode");
				d.DescCode		= r.Str("DescCode");
				d.IconName		= r.Str("IconName");
				// BuffType is written as an eBuffType name and kept as its int; an unknown name
				// makes Enum.Parse throw, which stops the whole table load.
				d.BuffType		= r.Buff("BuffType");
				// A field with fewer than three comma parts gives white.
				d.BlendColor	= r.Rgb("BlendColor");
				d.NormalPoint	= r.Int("NormalPoint");
				d.UpgradePoint	= r.Int("UpgradePoint");
				d.KeepTime		= r.Int("KeepTime");
				d.KeepTimeUp	= r.Int("KeepTimeUp");
				d.CoolTime		= r.Int("CoolTime");
				d.CoolTimeUp	= r.Int("CoolTimeUp");
				// Rows are appended in file order, so lookup by colleague ID - 1 relies on the XML
				// listing them by colleague.
				m_arrSkill.Add(d);
			}
		}
	}
}
