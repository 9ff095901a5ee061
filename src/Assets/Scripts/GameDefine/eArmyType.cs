// Colleagues with a skill of their own; the value is the colleague id.
namespace GameDefine
{
	public enum eArmyType
	{
		SkullWarrior = 1,
		WolfMan = 3,
		Dracula = 4,
		FrozenCorpse = 6,
		Dragon = 7,
		Golem = 9,
		NineFox = 10,
		Minotaurus = 11,
		DevilMerchant = 14,
	}
}
