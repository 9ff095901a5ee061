// Stands in for CloudOnce's generated CloudVariables (the game's cloud-save list); Cloud.Provider.Storage saves and loads them.
using System;

namespace Trollpants.CloudOnce
{
	/// <summary>
	/// Plain static properties held in memory only: a value outlives the process only once
	/// Cloud.Provider.Storage.Save has written it, and Load restores it by property name.
	/// </summary>
	public static class CloudVariables
	{
		public static double Coin { get; set; }
		public static int Stage { get; set; }
		public static string Quest { get; set; } = "";
		public static int EvolutionLv { get; set; }
		public static int AttackLv { get; set; }
		public static int HealthLv { get; set; }
		public static int ActionSkillLv { get; set; }
		public static string SoulCount { get; set; } = "";
		public static int SealCount { get; set; }
		public static int StoneCount { get; set; }
		public static string AbilityLv { get; set; } = "";
		public static string ArmyLv { get; set; } = "";
		public static string ArmySlotBuy { get; set; } = "";
		public static string ArmySlotIdnr { get; set; } = "";
		public static int InvenCount { get; set; }
		public static string Inven { get; set; } = "";
		public static int Pendent { get; set; }
		public static int Ring { get; set; }
		public static string SkillCoolTime { get; set; } = "";
		public static string SkillKeepTime { get; set; } = "";
		public static long CurrentHP { get; set; }
		public static int Talent { get; set; }
		public static int Purchase { get; set; }
		public static int QuestNumLv { get; set; }
		public static int ItemIdleTimeLv { get; set; }
		public static int isReviewed { get; set; }
		public static int sealIncreaseLv { get; set; }
		public static string StoneBuffAttack { get; set; } = "";
		public static string StoneBuffHealth { get; set; } = "";
		public static string StoneBuffGameMoney { get; set; } = "";
	}
}
