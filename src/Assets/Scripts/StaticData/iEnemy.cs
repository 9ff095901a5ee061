// Enemy row: Type 0 normal, 1 middle boss, 2 big boss; AppearanceType0 0/1, 100000 = lucky.
namespace StaticData
{
	public struct iEnemy
	{
		public int		ID;
		public string	NameCode;
		public int		Type;
		public int		AppearanceType0;
		public int		DropItemID;
		public string	AssetID;
	}
}
