// Evolution level row: stats of level k and the costs to reach it.
namespace StaticData
{
	public struct iEvolution
	{
		public int			ID;
		public string		NameCode;
		public string		IconName;
		public AntiHackInt	AttackPoint;
		public AntiHackInt	CriticalPoint;
		public AntiHackInt	CriticalDamage;
		public AntiHackInt	HealthPoint;
		public int			Soul1Type;
		public int			Soul2Type;
		public int			Soul3Type;
		public int			Soul1Cost;
		public int			Soul2Cost;
		public int			Soul3Cost;
		public long			RebirthCost;

		public long GetRebirthCost() {
			return RebirthCost;
		}
	}
}
