// The game's buff kinds; the numbers are stored in the data tables, the talent and the saved inventory.
namespace GameDefine
{
	public enum eBuffType
	{
		None = 0,
		Attack_Point = 1,
		Attack_Percent = 2,
		Health_Point = 3,
		Health_Percent = 4,
		Critical_Percent = 5,
		Critical_Damage = 6,
		Avoid_Percent = 7,
		EnemyHealth_Percent = 8,
		ObtainGold_Percent = 9,
		ItemDrop_Percent = 10,
		AttackSpeed = 11,
		HealthRegen = 12,
		TabAttack = 13,
		TabCoinDrop = 14,
		ArmyAttackSpeed = 15,
		FinalDamageIncrease = 16,
		DamageBuff = 17,
		EnemyAttackDown = 18,
		EnemySwoon = 19,
		Heal = 20,
		Meteo = 21,
		ArmySelfAttackSpeed = 22,
		Avoid_Attack = 23,
		ColleagueLvAdd = 24,
	}
}
