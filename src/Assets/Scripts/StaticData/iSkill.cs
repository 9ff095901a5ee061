// Colleague skill row (index == colleague ID - 1); times in milliseconds.
using UnityEngine;

namespace StaticData
{
	public struct iSkill
	{
		public int		ID;
		public string	NameCode;
		public string	DescCode;
		public string	IconName;
		public int		BuffType;
		public Color	BlendColor;
		public int		NormalPoint;
		public int		UpgradePoint;
		public int		KeepTime;
		public int		KeepTimeUp;
		public int		CoolTime;
		public int		CoolTimeUp;

		public Texture GetIcon() {
			return Resources.Load<Texture>("Texture/Skill/" + IconName);
		}

		// {0} = effect point, {1} = duration in seconds; lv is the shown level (1 = base), as GetDesc1/GetDesc2 take it
		public string GetDesc(int lv) {
			if (lv > 0) --lv;
			return Localization.Get(DescCode, NormalPoint + UpgradePoint * lv, (KeepTime + KeepTimeUp * lv) / 1000f);
		}
	}
}
