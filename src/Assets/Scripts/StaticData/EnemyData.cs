// Enemy table (Data/EnemyData), keyed by the enemy prefab's GEnemy.m_idnr.
using System.Collections.Generic;

namespace StaticData
{
	public class EnemyData
	{
		static EnemyData _instance;
		public static EnemyData Instance { get { if(_instance == null) _instance = new EnemyData(); return _instance; } }

		/// <summary>
		/// AppearanceType0 value that RandomAssetID substitutes for normal enemies on a 1-in-10
		/// roll.
		/// </summary>
		const int LUCKY = 100000;

		Dictionary<int, iEnemy> m_arrEnemy = new Dictionary<int, iEnemy>();
		public Dictionary<int, iEnemy> GetArrEnemy { get { return m_arrEnemy; } }

		EnemyData() {
			foreach(XmlRow r in XmlRow.Load("EnemyData")) {
				iEnemy d = new iEnemy();
				d.ID				= r.Int("ID");
				d.NameCode			= r.Str("NameCode");
				d.Type				= r.Int("Type");
				d.AppearanceType0	= r.Int("AppearanceType0");
				d.DropItemID		= r.Int("DropItemID");
				d.AssetID			= r.Str("AssetID");
				// Dictionary.Add throws on a repeated ID, so each ID may appear only once in the
				// file.
				m_arrEnemy.Add(d.ID, d);
			}
		}

		public string GetBigBossAssetID() {
			return RandomAssetID(2, -1);
		}

		public string GetMiddleBossAssetID(int appearance) {
			return RandomAssetID(1, appearance);
		}

		public string GetNormalMobAssetID(int appearance) {
			return RandomAssetID(0, appearance);
		}

		// a random enemy of that kind shown in that appearance (-1 = any); 1 normal floor in 10 gets a lucky enemy
		string RandomAssetID(int type, int appearance) {
			// Random.Range(0, 10) yields 0..9, so 0 comes up once in ten; a hit replaces whatever
			// appearance was requested.
			if(type == 0 && UnityEngine.Random.Range(0, 10) == 0) appearance = LUCKY;
			List<string> list = new List<string>();
			foreach(iEnemy e in m_arrEnemy.Values) {
				// An appearance of -1 accepts any appearance, which is how GetBigBossAssetID picks
				// from all big bosses.
				if(e.Type == type && (appearance < 0 || e.AppearanceType0 == appearance))
					list.Add(e.AssetID);
			}
			// No match gives string.Empty, e.g. after a lucky roll when no normal enemy has
			// AppearanceType0 equal to LUCKY.
			return list.Count > 0 ? list[UnityEngine.Random.Range(0, list.Count)] : string.Empty;
		}
	}
}
