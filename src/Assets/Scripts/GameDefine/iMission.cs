// A running quest (mission) of the player.
namespace GameDefine
{
	public struct iMission
	{
		public int idnr;
		public int isNew;
		public int progress;
		public int clearstage;
	}
}
