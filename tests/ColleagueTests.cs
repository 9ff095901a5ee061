/*
 * Tests colleagues through taps on row paths and Host steps. The helpers set ownership in
 * Define._armyLv, employ colleagues into Define._armyslotidnr, find the live GColleague in
 * GameRuns and wait until a fight is under way. The tests check seal and stone prices, panel text,
 * where members walk and that they shoot, refusals and skill buttons. They also check skill keep
 * and cool timers, including time spent away, and how buffs and skills scale with level.
 */
using System;
using System.Linq;
using GameDefine;
using UnityEngine;
using Xunit;

// Colleagues, the team and the skills, driven from the Colleague tab and the skill buttons
public class ColleagueTests
{
	// a new user in battle who owns these colleagues (level 1), on the Colleague tab
	static void OnColleagueTab(params int[] owned)
	{
		Game.NewUserInBattle();
		// _armyLv holds each colleague's level at index id − 1, and a level above 0 means the
		// colleague is owned.
		foreach (int id in owned) Define._armyLv.SetAt(id - 1, 1);
		Game.Open("TabColleague");
	}

	/// <summary>
	/// Rows are named by the colleague id in three digits; for example, 4 gives 004/m_btnGetMember.
	/// </summary>
	static void Employ(int id) { Game.Tap(id.ToString("D3") + "/m_btnGetMember"); }

	/// <summary>
	/// Returns the team's live unit with that id, or null if there is none.
	/// </summary>
	static GColleague Member(int id) { return GameRuns.Instance.GetColleague.Find(c => c.Idnr == id); }

	/// <summary>
	/// A skill's tint shows as the colour of the sprite renderer under the unit.
	/// </summary>
	static Color Colour(GClient c) { return c.GetComponentInChildren<EasyMotion2D.SpriteRenderer>().color; }

	/// <summary>
	/// Reads element id of a JSON number array in the invariant culture; for example, "[0,2.5,9]"
	/// with id 1 gives 2.5.
	/// </summary>
	static float Timer(string json, int id) { return float.Parse(json.Trim('[', ']').Split(',')[id], System.Globalization.CultureInfo.InvariantCulture); }

	/// <summary>
	/// Steps up to 900 frames until the player is fighting an enemy with at least 20 HP, so that a
	/// skill tapped next acts during a fight.
	/// </summary>
	static void UntilBattle()
	{
		for (int i = 0; i < 900 && (GPlayer.Instance.currentState != GPlayer.ePleyType.Battle || GEnemy.Instance == null || GEnemy.Instance.healthPoint < 20); i++) Host.Step();
		Assert.Equal(GPlayer.ePleyType.Battle, GPlayer.Instance.currentState);
	}

	[Fact]
	public void TheFirstSummonIsFreeGivesANewColleagueAndShowsWhoCame()
	{
		OnColleagueTab();
		Game.Tap("m_btnSummon");
		Assert.Equal(0, Define._sealCount.Int);
		// The free summon spent no seals. The new colleague is the one whose level is now 1.
		int id = Array.FindIndex(Define._armyLv.ToIntArray(), lv => lv == 1) + 1;
		Assert.True(id > 0);
		Host.Wait(1f);
		string name = Localization.Get(StaticData.ColleagueData.Instance.GetArrColleague[id - 1].NameCode);
		Assert.Equal(name, Game.Label("PanelSummonResult(Clone)/m_strName"));
		Assert.Equal("-" + name + "- Lv1", Game.Label(id.ToString("D3") + "/m_strName"));
		Game.Tap("PanelSummonResult(Clone)/m_btnOK");
		Assert.Null(Game.Label("PanelSummonResult(Clone)/m_strName"));
		Assert.False(Host.Tap("m_btnSummon"));	// the next costs 100
		Assert.Equal(1, Define._armyLv.ToIntArray().Sum());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LevelUpToFiveForSeals()
	{
		OnColleagueTab(11);
		Define._sealCount.Int = 2000;
		Host.Step();
		for (int i = 0; i < 4; i++) { Game.Tap("011/m_btnUpgrade"); Host.Step(); }
		Host.Tap("011/m_btnUpgrade");	// at MAX: nothing
		Assert.Equal(5, Define._armyLv.At(10));
		// Going from level 1 to level 5 costs 100, 200, 400 and 600 seals.
		Assert.Equal(2000 - 100 - 200 - 400 - 600, Define._sealCount.Int);
		Assert.Equal("-Minotaurus- Lv5", Game.Label("011/m_strName"));
		Assert.Equal("MAX", Game.Label("011/m_strUpgradeName"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void StatusPanelShowsLevelBuffsAndSkillAsTheyWork()
	{
		OnColleagueTab(11);
		// Puts colleague 11 at level 3, so its panel shows the buff and skill values for that
		// level.
		Define._armyLv.SetAt(10, 3);
		Game.Tap("011/m_btnState");
		Assert.Equal("Minotaurus Lv 3", Game.Label("PanelColleagueState(Clone)/m_strName"));
		Assert.StartsWith("Critical Damage +50%", Game.Label("PanelColleagueState(Clone)/m_strDesc"));
		Assert.Equal("Rampage", Game.Label("PanelColleagueState(Clone)/m_strSkillName"));
		// the skill it runs at level 3: +140% for 12 s
		Assert.Equal("Critical damage +140% for 12 s.", Game.Label("PanelColleagueState(Clone)/m_strSkillDesc"));
		Game.Tap("PanelColleagueState(Clone)/m_btnOK");
		Assert.Null(Game.Label("PanelColleagueState(Clone)/m_strName"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TeamMemberWalksBehindAttacksAndBuffsThenLeaves()
	{
		OnColleagueTab(4);
		Employ(4);
		// Employing puts the id into the first free team slot.
		Assert.Equal(4, Define._armyslotidnr.At(0));
		GColleague c = Member(4);
		Host.Wait(1f);
		Assert.Equal("110", Game.Label("m_strHPPoint"));	// Dracula: HP +10%
		bool shot = false, moved = false;
		// Watches up to 900 frames for a bullet and for the member to move, checking each frame
		// that the member stays left of the player.
		float x = c.transform.localPosition.x;
		for (int i = 0; i < 900 && !(shot && moved); i++)
		{
			Host.Step();
			shot |= Host.Objects(true).Any(g => g.GetComponent<GBullet>() != null);
			moved |= c.transform.localPosition.x != x;
			Assert.True(c.transform.localPosition.x < GPlayer.Instance.GetPosition().x);
		}
		Assert.True(shot && moved);
		Game.Tap("004/m_btnOutMember");
		Host.Wait(1f);
		// Dismissing frees slot 0, removes the unit and takes away the +10 HP.
		Assert.Equal(0, Define._armyslotidnr.At(0));
		Assert.Empty(GameRuns.Instance.GetColleague);
		Assert.Equal("100", Game.Label("m_strHPPoint"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SavedTeamMemberFightsBehindThePlayerFromTheFirstFloorAfterARelaunch()
	{
		OnColleagueTab(4);
		Employ(4);
		// Restart relaunches from saved data. The member must come back and fight without the
		// floor changing.
		Game.Restart();
		GColleague c = Member(4);
		int floor = Define._stage.Int;
		bool shot = false;
		for (int i = 0; i < 900 && !shot; i++)
		{
			Host.Step();
			shot = Host.Objects(true).Any(g => g.GetComponent<GBullet>() != null);
			Assert.True(c.transform.localPosition.x < GPlayer.Instance.GetPosition().x);
		}
		Assert.True(shot);
		Assert.Equal(floor, Define._stage.Int);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SlotsThreeAndFourAreBoughtForStonesAfterConfirmation()
	{
		OnColleagueTab();
		Define._stoneCount.Int = 300;
		Game.Tap("TeamEditor/Slot2");
		// The third slot costs 200 stones, so 300 leaves 100, too few for the fourth slot, which
		// costs 500.
		Assert.Equal("Open a new colleague slot for 200 holy stones?", Game.Label("m_strContent"));
		Game.Tap("PanelMessageBox(Clone)/m_btnOK");
		Assert.True(Define._armyslotbuy.At(2) > 0);
		Assert.Equal(100, Define._stoneCount.Int);
		Game.Tap("TeamEditor/Slot3");
		Assert.Equal("Not enough holy stones.", Game.Label("m_strContent"));
		// The refusal uses a one-button box and buys nothing.
		Game.Tap("m_btnCenterOK");
		Assert.Equal(0, Define._armyslotbuy.At(3));
		Define._stoneCount.Int = 500;
		Game.Tap("TeamEditor/Slot3");
		Game.Tap("PanelMessageBox(Clone)/m_btnOK");
		Assert.True(Define._armyslotbuy.At(3) > 0);
		Assert.Equal(0, Define._stoneCount.Int);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ColleagueThatHatesAMemberIsRefused()
	{
		OnColleagueTab(3, 4);
		Employ(4);
		Employ(3);	// Wolfman hates Dracula
		Assert.Equal("Dracula refuses to fight alongside this one.", Game.Label("m_strContent"));
		// Only Dracula stays, in slot 0.
		Assert.Equal(new[] { 4, 0, 0, 0 }, Define._armyslotidnr.ToIntArray());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SkillButtonRunsTheSkillOfTheColleagueInItsSlot()
	{
		OnColleagueTab(1, 4, 11);
		// A non-zero entry opens the third slot so that three colleagues can be employed.
		Define._armyslotbuy.SetAt(2, 50);
		Employ(1); Employ(4); Employ(11);
		Game.Tap("001/m_btnOutMember");	// slot 0 empty; the team list now holds Dracula, Minotaurus
		Host.Step();
		// An empty slot's skill button does not respond. Skill1 belongs to Dracula (id 4) in slot
		// 1.
		Assert.False(Host.Tap("Skill0/m_btnSkill"));
		Assert.Equal(4, GameRuns.Instance.m_panelMain.m_obSkill[1].GetData.ID);
		UntilBattle();
		Game.Tap("Skill1/m_btnSkill");
		// GetArrSkill[3] is the skill expected for Dracula. It raises colleague attack speed and
		// tints every team member but not the player.
		StaticData.iSkill s = StaticData.SkillData.Instance.GetArrSkill[3];
		Assert.True(SkillManager.Instance.isRunSkill(eBuffType.ArmyAttackSpeed));
		Assert.False(SkillManager.Instance.isRunSkill(eBuffType.Critical_Damage));
		Assert.Equal(s.BlendColor, Colour(Member(4)));
		Assert.Equal(s.BlendColor, Colour(Member(11)));
		Assert.Equal(Color.white, Colour(GPlayer.Instance));
		Assert.True(Host.Objects(true).Count(g => g.name.StartsWith("BuffEft")) >= 2);
		Host.Wait(1.5f);
		// 15 − 1.5 = 13.5 shows as 00:13, so the display drops fractions.
		Assert.Equal("00:13", Game.Label("Skill1/m_progressBar/m_strRemainTime"));	// keep 15 s
		Host.Wait(14f);
		Assert.False(SkillManager.Instance.isRunSkill(eBuffType.ArmyAttackSpeed));
		// The cooldown runs from the tap: 60 − 15.5 = 44.5, shown as 00:44.
		Assert.Equal("00:44", Game.Label("Skill1/m_progressBar/m_strRemainTime"));	// cool 60 s
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ActionSkillFiresAtTheEndOfTheAttack()
	{
		Game.NewUserInBattle();
		UntilBattle();
		// Skill4 is the player's action skill. Tapping it only reserves the skill until the
		// current attack ends.
		Game.Tap("Skill4/m_btnSkill");
		Assert.True(GPlayer.Instance.m_isReservedActionSkill);
		for (int i = 0; i < 90 && GPlayer.Instance.m_isReservedActionSkill; i++) Host.Step();
		Assert.False(GPlayer.Instance.m_isReservedActionSkill);
		// Cooldown slot 29 has just started its 10 s when the reservation clears, so it lies
		// between 9.5 and 10.
		Assert.InRange(Timer(SkillManager.Instance.ToJsonStringCooltime(), 29), 9.5f, 10f);
		Host.Wait(1.5f);
		// 1.5 s later about 8.5 s remain, shown as 00:08.
		Assert.Equal("00:08", Game.Label("Skill4/m_progressBar/m_strRemainTime"));
		Assert.Empty(Host.Exceptions);
	}

	// Minotaurus' skill run for a second, then the app left 30 s ago
	static void LeaveWithASkillRunning()
	{
		OnColleagueTab(11);
		Employ(11);
		UntilBattle();
		Game.Tap("Skill0/m_btnSkill");
		Host.Wait(1f);
		Host.Pause();
		// Moves the stored time 30 s into the past, so the next resume or relaunch sees 30 s away.
		PlayerPrefs.SetString("CggI_tXHmwoQAhBI", DateTime.Now.AddSeconds(-30).ToBinary().ToString());
	}

	[Fact]
	public void RunningTimersCountTheTimeAwayWhenResumed()
	{
		LeaveWithASkillRunning();
		// Resuming alone, without a relaunch, must already count the time away.
		Host.Resume();
		Host.Step();
		Assert.False(SkillManager.Instance.isRunSkill(eBuffType.Critical_Damage));	// keep 10 s: over
		Assert.InRange(Timer(SkillManager.Instance.ToJsonStringCooltime(), 11), 28.5f, 29.1f);	// cool 60 s - 1 - 30
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RunningTimersCountTheTimeAwayAfterARelaunch()
	{
		LeaveWithASkillRunning();
		Game.Restart();
		Assert.False(SkillManager.Instance.isRunSkill(eBuffType.Critical_Damage));	// keep 10 s: over
		Assert.InRange(Timer(SkillManager.Instance.ToJsonStringCooltime(), 11), 27f, 29.1f);	// cool 60 s - 1 - 30, then the time in GameRuns
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SkillKeepAndCoolTimesAndPowerFollowTheLevel()
	{
		Game.NewUserInBattle();
		Define._armyLv.SetAt(10, 1);
		Define._armyslotidnr.SetAt(0, 11);
		// initialize is called again because the slot and level were set directly.
		SkillManager.Instance.initialize();
		UISkillButton b = GameRuns.Instance.m_panelMain.m_obSkill[0];
		Assert.Equal(new[] { 10f, 60f }, new[] { b.GetKeepTimeMax(), b.GetCoolTimeMax() });
		Define._armyLv.SetAt(10, 5);
		// From level 1 to level 5, keep gains 4 s (10 to 14) and cooldown loses 4 s (60 to 56).
		Assert.Equal(new[] { 14f, 56f }, new[] { b.GetKeepTimeMax(), b.GetCoolTimeMax() });
		GameRuns.Instance.CreateColleague(11);
		UntilBattle();
		Game.Tap("Skill0/m_btnSkill");
		// At level 5 the skill gives 1.8, that is +180%, against +140% at level 3 on the status
		// panel.
		Assert.Equal(1.8f, SkillManager.Instance.GetSkillBufPercent(eBuffType.Critical_Damage), 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ColleagueBuffGrowsWithTheLevel()
	{
		Game.NewUserInBattle();
		Define._armyLv.SetAt(3, 1);
		GameRuns.Instance.CreateColleague(4);
		GColleague c = Member(4);
		// Dracula at level 1 gives 10 attack speed and 10% HP and no attack buff. At level 5 it
		// gives 30 each, so 100 HP becomes 130.
		Assert.Equal(new[] { 10, 10, 0 }, new[] { c.GetBuffPoint(eBuffType.ArmyAttackSpeed), c.GetBuffPoint(eBuffType.Health_Percent), c.GetBuffPoint(eBuffType.Attack_Percent) });
		Define._armyLv.SetAt(3, 5);
		Assert.Equal(new[] { 30, 30 }, new[] { c.GetBuffPoint(eBuffType.ArmyAttackSpeed), c.GetBuffPoint(eBuffType.Health_Percent) });
		Assert.Equal(130, GPlayer.Instance.GetLastHealthPoint());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SummonCostsHundredSealsPerOwnedColleague()
	{
		OnColleagueTab(1);
		// With one colleague owned a summon costs 100, and with two owned it costs 200.
		Assert.Equal("x100", Game.Label("m_strSummonCost"));
		Define._sealCount.Int = 150;
		Host.Step();
		Game.Tap("m_btnSummon");
		Assert.Equal(50, Define._sealCount.Int);
		Game.Tap("PanelSummonResult(Clone)/m_btnOK");
		Host.Step();
		Assert.Equal("x200", Game.Label("m_strSummonCost"));
		Assert.False(Host.Tap("m_btnSummon"));	// 50 < 200
		Assert.Empty(Host.Exceptions);
	}
}
