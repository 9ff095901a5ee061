// One row of the "more games" list.
namespace GameDefine
{
	public struct iGameMoreInfo
	{
		public string AppID;
		public string ImageURL;
		public string Title;
	}
}
