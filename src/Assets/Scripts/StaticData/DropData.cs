// Drop table (Data/DropData): one row per enemy kind (0 normal, 1 middle boss, 2 big boss).
// Random.Range(min, max) excludes max, and maxCount-1 never exceeds the tickets without accessories;
// minCount exceeds the other tickets, so a kill always drops a coin.
namespace StaticData
{
	public class DropData
	{
		static DropData _instance;
		public static DropData Instance { get { if(_instance == null) _instance = new DropData(); return _instance; } }

		const int SOUL_TYPES = 7;

		public int[] minCount		= new int[3];
		public int[] maxCount		= new int[3];
		public int[] perCoin		= new int[3];
		public int[] perAccessory	= new int[3];
		public int[] perSeal		= new int[3];
		public int[] perStone		= new int[3];
		public int[] maxSoul		= new int[3];

		DropData() {
			foreach(XmlRow r in XmlRow.Load("DropData")) {
				int t = r.Int("Type");
				minCount[t]		= r.Int("minCount");
				maxCount[t]		= r.Int("maxCount");
				perCoin[t]		= r.Int("perCoin");
				perAccessory[t]	= r.Int("perAccessory");
				perSeal[t]		= r.Int("perSeal");
				perStone[t]		= r.Int("perStone");
				maxSoul[t]		= r.Int("maxSoul");
			}
		}

		// soul type 1..7 (drop id 20 + type - 1)
		public int RandomEvolutionSoulType(int type) {
			return UnityEngine.Random.Range(1, SOUL_TYPES + 1);
		}
	}
}
