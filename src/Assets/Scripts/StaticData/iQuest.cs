// Quest row.
using UnityEngine;

namespace StaticData
{
	public struct iQuest
	{
		public int			ID;
		public bool			IsMainQuest;
		public int			AppearanceType;
		public int			MainType;
		public int			SubType;
		public int			TypeNum;
		public int			RewardType;
		/// <summary>
		/// RewardNum is the only AntiHackInt here; the other numeric fields are plain ints.
		/// </summary>
		public AntiHackInt	RewardNum;
		public string		Name;
		public string		Desc;
		public string		CompleteDesc;
		public string		OrderCode;
		public string		IconName;

		public Texture GetIcon() {
			// Each call loads again from Texture/Quest, and a missing asset gives null.
			return Resources.Load<Texture>("Texture/Quest/" + IconName);
		}
	}
}
