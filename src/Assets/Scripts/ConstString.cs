// Shared names: the shop stone buffs, in the order of their PlayerPrefs keys (...AP, ...AQ, ...AR).
public class ConstString
{
	public enum SHOP_BUFF_STONE
	{
		DAMEGE_INC = 0,
		HP_INC = 1,
		FIND_GOLD = 2,
		MAX = 3,
	}
}
