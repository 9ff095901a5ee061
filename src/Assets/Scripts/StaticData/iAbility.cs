// Ability row (index == ID); ID 0 is the rebirth entry.
namespace StaticData
{
	public struct iAbility
	{
		public int		ID;
		public string	NameCode;
		public string	DescCode;
		public string	IconName;
		public int		UpdradePoint;
		public int		UseSealNumBase;
		public int		UseSealNumUpgrade;
		public int		MaxPoint;
	}
}
