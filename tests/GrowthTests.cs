// Growth: gold upgrades and evolution (Evolution tab), soul gauges, abilities for seals and rebirth (Ability tab),
// driven as play/ does; statics are set only to reach a state quickly.
using System.Collections.Generic;
using System.Reflection;
using GameDefine;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a fresh save in battle through Game, sets Define's values directly to reach a
/// state, and checks both the stored numbers and what the labels read, ending with Host.Exceptions
/// empty.
/// </summary>
public class GrowthTests
{
	[Fact]
	public void GoldUpgradesRaiseAttackHpAndSkillAndTwoQuickTapsOfferTenOrFiftyMore()
	{
		Game.NewUserInBattle();
		// With no coins the first upgrade button refuses the tap, so Host.Tap returns false where
		// Game.Tap would fail the test.
		Define._coin.Long = 0;
		Game.Open("TabEvolution");
		Assert.False(Host.Tap("000/m_btnUpgrade"));		// 100 coins needed

		Define._coin.Long = 60000;
		// The wait lets the panel see the new balance before the buttons are tapped.
		Host.Wait(0.2f);
		Game.Tap("000/m_btnUpgrade");
		Game.Tap("000/m_btnUpgrade");
		Assert.Equal(3, Define._attackLv.Int);
		// The costs follow the formula given in the cost test below: level 1 gives 99.90, rounded
		// to 100, and level 2 gives 105.09, rounded to 105.
		Assert.Equal(60000 - 100 - 105, Define._coin.Long);
		Assert.Equal("AttackIncrease Lv 3", Game.Label("000/m_strName"));
		Assert.Equal("Attack + 19", Game.Label("000/m_strDesc0"));
		Host.Wait(0.2f);
		// After two quick taps a bulk button appears; with 60,000 coins it offers ten levels, so
		// one tap takes attack from level 3 to 13.
		Assert.Equal("+10", Game.Label("000/m_btnUpgradeExt/m_strUpgradeExt"));
		Game.Tap("000/m_btnUpgradeExt");
		Assert.Equal(13, Define._attackLv.Int);
		Host.Wait(0.2f);
		// The label and the player's attack must both equal GetAttackPowerFromLv(13), so the tab
		// and the battle agree.
		Assert.Equal(GameRuns.Instance.GetAttackPowerFromLv(13).ToString(), Game.Label("m_strAttPoint"));
		Assert.Equal(GameRuns.Instance.GetAttackPowerFromLv(13), GPlayer.Instance.attPoint);

		Game.Tap("001/m_btnUpgrade");
		Assert.Equal("HPIncrease Lv 2", Game.Label("001/m_strName"));
		Game.Tap("002/m_btnUpgrade");
		Assert.Equal("Action Skill Lv 2", Game.Label("002/m_strName"));
		Assert.Equal("Attack + 80", Game.Label("002/m_strDesc0"));
		Host.Wait(0.2f);
		Assert.Equal("108", Game.Label("m_strHPPoint"));
		Assert.Equal(108, GPlayer.Instance.maxHealthPoint);

		Define._coin.Long = 100000000;
		Host.Wait(0.2f);
		Game.Tap("001/m_btnUpgrade");
		Game.Tap("001/m_btnUpgrade");
		Host.Wait(0.2f);
		// With 100,000,000 coins the same two quick taps offer fifty levels instead: HP goes from
		// 2 to 4 with the taps, then to 54.
		Assert.Equal("+50", Game.Label("001/m_btnUpgradeExt/m_strUpgradeExt"));
		Game.Tap("001/m_btnUpgradeExt");
		Assert.Equal(54, Define._healthLv.Int);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void EvolveWithSoulsAndCoinsChangesLookAndBonusesAndTheGaugesFollow()
	{
		Game.NewUserInBattle();
		Game.Open("TabEvolution");
		Assert.Equal("0/3", Game.Label("SoulGage2/Slot0/m_strCount"));
		Assert.Equal("0/3", Game.Label("SoulGage2/Slot1/m_strCount"));
		// The slot counts are set directly; each slot of this gauge shows its count over the three
		// souls it needs.
		Define._seoulCount.SetAt(0, 3);
		Define._seoulCount.SetAt(1, 2);
		Define._coin.Long = 5000;
		Host.Wait(0.2f);
		Assert.Equal("3/3", Game.Label("SoulGage2/Slot0/m_strCount"));
		Assert.Equal("2/3", Game.Label("SoulGage2/Slot1/m_strCount"));
		Assert.False(Host.Tap("003/m_btnEvolution"));	// a soul short
		Define._seoulCount.SetAt(1, 3);
		Define._coin.Long = 999;
		Host.Wait(0.2f);
		Assert.False(Host.Tap("003/m_btnEvolution"));	// a coin short
		Define._coin.Long = 5000;
		Host.Wait(0.2f);
		// HP is read before evolving so the bonus can be checked afterwards as hp * 120 / 100.
		long hp = GPlayer.Instance.GetLastHealthPoint();
		Game.Tap("003/m_btnEvolution");
		Host.Wait(3f);

		Assert.Equal(1, Define._evolutionLv.Int);
		// 5000 less the 1000 evolution cost leaves 4000, and both soul slots are emptied.
		Assert.Equal(4000, Define._coin.Long);
		Assert.Equal(0, Define._seoulCount.At(0) + Define._seoulCount.At(1));
		Assert.Equal("Horned Devil", Game.Label("003/m_strName"));
		Assert.Equal("50,000", Game.Label("003/m_strUpgradeCost"));
		Assert.StartsWith("Char01", GPlayer.Instance.m_anim.clip.name);
		Assert.Equal(hp * 120 / 100, GPlayer.Instance.GetLastHealthPoint());
		Assert.Equal(5 + 2, GPlayer.Instance.GetLastCriticalPoint());
		// After the first evolution the two-slot gauge is gone, and a three-slot gauge needing
		// five souls a slot replaces it.
		Assert.Null(Game.Label("SoulGage2/Slot0/m_strCount"));
		for (int i = 0; i < 3; i++)
			Assert.Equal("0/5", Game.Label("SoulGage3/Slot" + i + "/m_strCount"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AbilitiesCostSealsAndShowInThePlayersNumbersAndStatSheet()
	{
		Game.NewUserInBattle();
		// One seal buys the one-seal ability 002 but not the two-seal ability 005.
		Define._sealCount.Int = 1;
		Game.Open("TabAbility");
		Assert.False(Host.Tap("005/m_btnUpgrade"));		// 2 seals needed
		Game.Tap("002/m_btnUpgrade");
		Assert.Equal(0, Define._sealCount.Int);
		Assert.Equal("Devil Power Lv 1", Game.Label("002/m_strName"));
		Assert.Equal("Attack +10%", Game.Label("002/m_strDesc"));
		Define._sealCount.Int = 10;
		Host.Wait(0.2f);
		Game.Tap("005/m_btnUpgrade");
		Game.Tap("003/m_btnUpgrade");
		// 10 seals less 2 and 1 leaves 7, which the seal label shows as x 7.
		Assert.Equal(10 - 2 - 1, Define._sealCount.Int);
		Host.Wait(0.2f);
		Assert.Equal("x 7", Game.Label("m_strSealCount"));
		// The main labels must show attack and HP with the bought abilities applied; the stat
		// sheet must show the same attack and 6.00% critical chance, one point over the 5.00% a
		// new player shows in the options tests.
		Assert.Equal("11", Game.Label("m_strAttPoint"));
		Assert.Equal("110", Game.Label("m_strHPPoint"));

		Game.Tap("m_btnStateShow");
		Assert.Equal("Attack: 11", Game.Label("PanelStateShow(Clone)/m_strAttPoint"));
		Assert.Equal("Critical Chance: 6.00%", Game.Label("PanelStateShow(Clone)/m_strCriPercent"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RebirthFromFloor100ResetsTheRunAddsSealsAndAGeneration()
	{
		Game.NewUserInBattle();
		// Stage counts from 0: stage 99 does not yet allow rebirth, stage 100 shows as floor 101
		// in the panel, and after rebirth stage 0 shows as 1F.
		Define._stage.Int = 99;
		Game.Open("TabAbility");
		Assert.False(Host.Tap("000/m_btnPromotion"));
		Define._stage.Int = 100;
		Define._coin.Long = 5000;
		Define._attackLv.Int = 20;
		Define._evolutionLv.Int = 1;
		Define._sealCount.Int = 4;
		Host.Wait(0.2f);
		Game.Tap("000/m_btnPromotion");
		Assert.Equal("Current floor: 101", Game.Label("m_strCurrentFlow"));
		Assert.Equal("Seals to receive: 100", Game.Label("m_strGetSealNum"));
		Assert.False(Host.Tap("m_btnSuperEvolution"));	// 300 stones needed
		Game.Tap("PanelRebirthAsk(Clone)/m_btnEvolution");
		Host.Wait(2f);
		Assert.Equal("Homeless Devil Gen. 2", Game.Label("m_obRebirth/m_strGeneration"));
		Host.Wait(5f);
		// Rebirth clears stage and evolution, puts attack back to level 1, and adds the 100 seals
		// to the 4 held: 104.
		Assert.Equal(0, Define._stage.Int);
		Assert.Equal(0, Define._evolutionLv.Int);
		Assert.Equal(1, Define._attackLv.Int);
		Assert.Equal(104, Define._sealCount.Int);
		Assert.Equal("1F", Game.Label("m_strFloor"));
		Assert.Equal("x 104", Game.Label("m_strSealCount"));
		Assert.Equal("Homeless Devil Gen. 2", Game.Label("m_strPlayerName"));
		Assert.StartsWith("Char00", GPlayer.Instance.m_anim.clip.name);

		Define._stage.Int = 109;
		Define._stoneCount.Int = 300;
		Game.Open("TabAbility");
		Game.Tap("000/m_btnPromotion");
		Assert.Equal("Seals to receive: 115", Game.Label("m_strGetSealNum"));
		// Seeding makes the super rebirth's talent roll repeatable; seed 3 yields a talent, so
		// Define._talent ends non-zero.
		UnityEngine.Random.InitState(3);
		Game.Tap("m_btnSuperEvolution");
		Host.Wait(2f);
		Assert.Equal(0, Define._stoneCount.Int);
		// Super rebirth spends the 300 stones and doubles the seals offered: 115 for stage 109
		// becomes 230.
		Assert.Equal(104 + 230, Define._sealCount.Int);
		Assert.Equal("Homeless Devil Gen. 3", Game.Label("m_obRebirth/m_strGeneration"));
		Assert.Equal(UIPanelMain.GetTalentDesc(), Game.Label("m_obRebirth/m_strTalent"));
		Assert.NotEqual(0, Define._talent.Int);
		Host.Wait(5f);
		Assert.Equal("Homeless Devil Gen. 3", Game.Label("m_strPlayerName"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void UpgradeCostFollowsTheLevelTheBargainAbilityAndTheCap()
	{
		Game.NewUserInBattle();
		Define._attackLv.Int = 10;
		Define._healthLv.Int = 50;
		Define._attSklLv.Int = 999;
		Define._coin.Long = 100000000;
		Game.Open("TabEvolution");
		Assert.Equal("421", Game.Label("000/m_strUpgradeCost"));		// 0.125 lv^3 + 2.1875 lv^2 - 2.2497 lv + 99.841, rounded
		// Level 50: 0.125 x 125000 + 2.1875 x 2500 - 2.2497 x 50 + 99.841 = 21081.1, shown as
		// 21081.
		Assert.Equal("21081", Game.Label("001/m_strUpgradeCost"));
		Assert.False(Host.Tap("002/m_btnUpgrade"));		// level 999 is the last
		Game.Tap("000/m_btnUpgrade");
		Assert.Equal(100000000 - 421, Define._coin.Long);

		// After the tap attack is level 11, priced 506.16, shown as 506; five bargain levels take
		// 10% off, 455.5, shown as 456. Switching tabs away and back redraws the rows.
		Define._abilityLv.SetAt(8, 5);				// 5 x 2% off
		Game.Open("TabQuest");
		Game.Open("TabEvolution");
		Assert.Equal("456", Game.Label("000/m_strUpgradeCost"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SealCostRisesPerLevelUpToTheMaximum()
	{
		Game.NewUserInBattle();
		Define._sealCount.Int = 300;
		Game.Open("TabAbility");
		Assert.Equal("x 3", Game.Label("008/m_btnUpgrade/m_strSealNum"));	// base 3, +2 a level after the first
		Assert.Null(Game.Label("000/m_btnUpgrade/m_strSealNum"));	// Rebirth: no seal cost
		// need[lv] is the price at level lv: levels 0 and 1 both cost the base 3, then each level
		// adds 2, so the three taps spend 3 + 3 + 5 = 11 and the label then asks 7.
		int[] need = { 3, 3, 5, 7 };
		for (int lv = 0; lv < 3; lv++)
		{
			int seals = Define._sealCount.Int;
			Game.Tap("008/m_btnUpgrade");
			Assert.Equal(seals - need[lv], Define._sealCount.Int);
			Assert.Equal("x " + need[lv + 1], Game.Label("008/m_btnUpgrade/m_strSealNum"));
		}
		for (int lv = 0; lv < 20; lv++)
			Game.Tap("001/m_btnUpgrade");				// base 1, +1 a level, at most 20 levels
		// The same pattern for 001 (base 1, step 1) makes the twenty levels cost 1 + 1 + 2 + ... +
		// 19 = 191, leaving 300 - 11 - 191 = 98.
		Assert.Equal(300 - 11 - 191, Define._sealCount.Int);
		Assert.Equal("MAX", Game.Label("001/m_btnUpgrade/m_strUpgradePoint"));
		// A tap at the cap is refused: the level stays 20 and no seal is spent.
		Host.Tap("001/m_btnUpgrade");
		Assert.Equal(20, Define._abilityLv.At(1));
		Assert.Equal(98, Define._sealCount.Int);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RebirthSealsGrowPerTenFloorsPastOneHundredAndTheTalentPacksTypeAndPoints()
	{
		Game.NewUserInBattle();
		// Pairs of stage and seals; stage 99 is floor 100. Each ten whole floors past 100 add 15
		// up to floor 200, 20 up to 300, then 25: floor 199 gives 100 + 9 x 15 = 235, floor 210
		// gives 250 + 20 = 270, floor 310 gives 450 + 25 = 475.
		int[,] seals = { { 99, 100 }, { 108, 100 }, { 109, 115 }, { 198, 235 }, { 199, 250 }, { 209, 270 }, { 299, 450 }, { 309, 475 } };
		for (int i = 0; i < seals.GetLength(0); i++)
		{
			Define._stage.Int = seals[i, 0];
			Assert.Equal(seals[i, 1], GPlayer.Instance.GetLastRebirthSealCount());
		}

		// A talent keeps its buff type above bit 16 and its points in the low 16 bits; with +10%
		// HP the player's HP must read 110.
		Define._talent.Int = ((int)eBuffType.Health_Percent << 16) | 10;
		Assert.Equal(eBuffType.Health_Percent, Define.Instance.GetTalentType());
		Assert.Equal(10, Define.Instance.GetTalentPoint());
		Assert.Equal(110, GPlayer.Instance.GetLastHealthPoint());
		Assert.Equal("Talent: +HP 10%", UIPanelMain.GetTalentDesc());

		// each kind a rebirth may give, with its range of points
		Dictionary<eBuffType, int[]> kinds = new Dictionary<eBuffType, int[]> {
			{ eBuffType.Attack_Percent, new[] { 5, 10 } }, { eBuffType.Health_Percent, new[] { 5, 10 } },
			{ eBuffType.HealthRegen, new[] { 1, 5 } }, { eBuffType.Critical_Percent, new[] { 1, 4 } },
			{ eBuffType.Critical_Damage, new[] { 10, 20 } }, { eBuffType.AttackSpeed, new[] { 3, 7 } },
			{ eBuffType.Avoid_Percent, new[] { 1, 3 } }, { eBuffType.ObtainGold_Percent, new[] { 3, 7 } } };
		// CreateTalent is private, so it is found by reflection and invoked on the main panel.
		MethodInfo create = typeof(UIPanelMain).GetMethod("CreateTalent", BindingFlags.Instance | BindingFlags.NonPublic);
		int given = 0;
		for (int seed = 0; seed < 40; seed++)
		{
			UnityEngine.Random.InitState(seed);
			// Zeroing first tells a roll that gives no talent from one that does.
			Define._talent.Int = 0;
			create.Invoke(GameRuns.Instance.m_panelMain, null);
			if (Define._talent.Int == 0) continue;
			given++;
			int[] range = kinds[Define.Instance.GetTalentType()];
			Assert.InRange(Define.Instance.GetTalentPoint(), range[0], range[1]);
			Assert.StartsWith("Talent: +", UIPanelMain.GetTalentDesc());
		}
		// Not every roll gives a talent; over 40 seeds the count of those that do must fall
		// between 4 and 24.
		Assert.InRange(given, 4, 24);
		Assert.Empty(Host.Exceptions);
	}
}
