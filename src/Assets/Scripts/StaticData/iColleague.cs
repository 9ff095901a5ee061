// Colleague row (index == ID - 1).
using UnityEngine;

namespace StaticData
{
	public struct iColleague
	{
		public int		ID;
		public string	NameCode;
		public string	IconName;
		public int		MaxLv;
		public int		HateID;
		public int		BuffType1;
		public int		Attribute1Point;
		public int		AtrributeUP1;
		public int		BuffType2;
		public int		Attribute2Point;
		public int		AtrributeUP2;
		public int		AttackPower;
		public int		AttackPowerUP;

		public Texture GetIcon() {
			// Each call loads again from Texture/Army in Resources, and Resources.Load gives null
			// when no texture has that IconName.
			return Resources.Load<Texture>("Texture/Army/" + IconName);
		}
	}
}
