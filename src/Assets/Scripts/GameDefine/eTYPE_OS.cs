// Platform, sent to the company server as deviceType.
namespace GameDefine
{
	public enum eTYPE_OS
	{
		ANDROID = 0,
		IOS = 1,
	}
}
