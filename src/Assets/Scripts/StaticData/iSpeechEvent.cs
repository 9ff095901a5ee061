// Narration row: EventType FirstStage/HealthPoint/Died/Evolution/AfterRebirth with Param; Pattern "talker,index-talker,index".
namespace StaticData
{
	public struct iSpeechEvent
	{
		public int		ID;
		public string	EventType;
		public int		Param;
		public bool		Once;
		public string	Pattern;
	}
}
