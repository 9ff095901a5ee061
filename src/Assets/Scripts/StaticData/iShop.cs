// Shop row (index == ID).
namespace StaticData
{
	public struct iShop
	{
		public int		ID;
		public int		UseStoneNum;
		public string	NameCode;
		public string	DescCode;
		public string	IconName;
	}
}
