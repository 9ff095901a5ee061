// Accessory row: Type 1 ring, 2 necklace.
using UnityEngine;

namespace StaticData
{
	public struct iItem
	{
		public int		ID;
		public string	NameCode;
		public int		Type;
		public string	IconName;

		public Texture GetIcon() {
			// Resources.Load gives null when Texture/Item has no texture with this IconName.
			return Resources.Load<Texture>("Texture/Item/" + IconName);
		}
	}
}
