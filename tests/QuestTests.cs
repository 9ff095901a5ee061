// Quests: the main quest chain, the offer every second floor, the rows' buttons, progress, rewards, reset and save.
using System.Collections.Generic;
using System.Linq;
using GameDefine;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a new user in battle and works the main panel's quest list through its rows and
/// the notice button, checking the ids held, progress, labels and rewards.
/// </summary>
public class QuestTests
{
	static UIPanelMain Main { get { return GameRuns.Instance.m_panelMain; } }

	/// <summary>
	/// The held quest ids in list order, the main quest first.
	/// </summary>
	static int[] Held() { return Main.CurrentQuest.Select(m => m.idnr).ToArray(); }

	static UIPanelContentQuest Row(int id)
	{
		// Only rows active in the hierarchy count, so a hidden row still carrying the id is not
		// found; null when the quest has no shown row.
		return Object.FindObjectsOfType<UIPanelContentQuest>().FirstOrDefault(r => r.Idnr == id && r.gameObject.activeInHierarchy);
	}

	static string RowText(int id, string label) { return Row(id).transform.Find(label).GetComponent<UILabel>().text; }

	/// <summary>
	/// Tapping by the button's full path reaches this row's button rather than another row's of the
	/// same name.
	/// </summary>
	static void TapRow(int id, string button) { Game.Tap(Host.PathOf(Row(id).transform.Find(button).gameObject)); }

	static void SetProgress(int id, int progress, int clearstage)
	{
		List<iMission> list = Main.CurrentQuest;
		int i = list.FindIndex(m => m.idnr == id);
		iMission m = list[i];
		m.progress = progress;
		m.clearstage = clearstage;
		// The changed element is put back into the list, and the wait lets the rows redraw with
		// it.
		list[i] = m;
		Host.Wait(0.2f);
	}

	static void NextFloor()
	{
		int stage = Define._stage.Int;
		// A huge blow kills the enemy; up to 60 waits of 0.25 s, 15 seconds in all, give the stage
		// time to change, and 1.5 s more lets the next floor start.
		GEnemy.Instance.SetDamage(long.MaxValue / 4, false);
		for (int i = 0; i < 60 && Define._stage.Int == stage; i++) Host.Wait(0.25f);
		Host.Wait(1.5f);
	}

	[Fact]
	public void MainQuestIsListedFromTheStartAndChainsToTheNext()
	{
		Game.NewUserInBattle();
		Assert.Equal(new[] { 1 }, Held());
		Assert.Equal("Climb the Tower", RowText(1, "m_strTitle"));
		Assert.False(Row(1).transform.Find("m_btnGiveUp").gameObject.activeSelf);

		SetProgress(1, 30, 4);
		long coin = Define._coin.Long;
		TapRow(1, "m_btnComplete");
		// The main quest pays GetCoinValue of its clear stage times 50, and completing it replaces
		// quest 1 with quest 2.
		Assert.Equal(coin + GameRuns.Instance.GetCoinValue(4) * 50, Define._coin.Long);
		Assert.Equal(new[] { 2 }, Held());
		Assert.Equal("Tower Hunter", RowText(2, "m_strTitle"));
		Assert.Equal("Defeat 100 enemies(0/100)", RowText(2, "m_strProgress"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void EverySecondFloorTheNoticeOffersASubQuestToAcceptOrRefuse()
	{
		Game.NewUserInBattle();
		GameObject notice = Game.Find("m_btnNoticQuest", false);
		int floors = 0;
		// The offer comes every second floor, so it shows within two floors of the battle's start.
		while (!notice.activeSelf && floors < 3) { NextFloor(); floors++; }
		Assert.True(notice.activeSelf && floors <= 2);

		Game.Tap("m_btnNoticQuest");
		Assert.False(notice.activeSelf);
		Assert.True(Game.Find("m_btnAccept", false).activeInHierarchy && Game.Find("m_btnRefuse", false).activeInHierarchy);
		Assert.NotEmpty(Game.Label("m_strCondition"));
		Game.Tap("m_btnRefuse");
		Assert.False(Game.Find("m_btnAccept", false).activeInHierarchy);
		Assert.Equal(new[] { 1 }, Held());

		// After a refusal the next floor brings no notice and the one after does.
		NextFloor();
		Assert.False(notice.activeSelf);
		NextFloor();
		Assert.True(notice.activeSelf);
		Game.Tap("m_btnNoticQuest");
		string condition = Game.Label("m_strCondition");
		Game.Tap("m_btnAccept");
		Assert.Equal(2, Held().Length);
		StaticData.iQuest q = StaticData.QuestData.Instance.GetArrQuest[Held()[1]];
		Assert.False(q.IsMainQuest);
		// The accepted quest is a sub quest of appearance type 0 or 100, and its progress line
		// begins with the condition shown in the offer.
		Assert.Contains(q.AppearanceType, new[] { 0, 100 });
		Assert.StartsWith(condition + "(0/", RowText(q.ID, "m_strProgress"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ARowCanBeShownGivenUpAndCompleted()
	{
		Game.NewUserInBattle();
		// Quests added directly follow the main quest in the order added.
		Main.CreateMissionData(8, true);
		Main.CreateMissionData(6, true);
		Host.Wait(0.2f);

		TapRow(8, "m_btnShow");
		Assert.Equal("Defeat 50 enemies", Game.Label("m_strCondition"));
		// Showing a held quest opens the confirm panel without the accept button.
		Assert.False(Game.Find("m_btnAccept", false).activeInHierarchy);
		Game.Tap("PanelQuestComfirm(Clone)/m_btnOK");
		Assert.Null(Game.Label("m_strCondition"));

		TapRow(8, "m_btnGiveUp");
		Assert.Equal("Give up \"Monster Bounty\"?", Game.Label("PanelMessageBox(Clone)/m_strContent"));
		// Cancel leaves the list as it was; OK removes the quest and its row.
		Game.Tap("m_btbCancel");
		Assert.Equal(new[] { 1, 8, 6 }, Held());
		TapRow(8, "m_btnGiveUp");
		Game.Tap("PanelMessageBox(Clone)/m_btnOK");
		Host.Wait(0.1f);
		Assert.Equal(new[] { 1, 6 }, Held());
		Assert.Null(Row(8));

		Assert.False(Row(6).transform.Find("m_btnComplete").gameObject.activeSelf);
		SetProgress(6, 10, 2);
		long coin = Define._coin.Long;
		TapRow(6, "m_btnComplete");
		Host.Wait(0.1f);
		// Quest 6 pays GetCoinValue(2) x 30 and leaves the list.
		Assert.Equal(coin + GameRuns.Instance.GetCoinValue(2) * 30, Define._coin.Long);
		Assert.Equal(new[] { 1 }, Held());
		Assert.Null(Row(6));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void KillsAndDroppedQuestItemsAdvanceTheirQuests()
	{
		Game.NewUserInBattle();
		Define._itemIdleTimeLv.Int = 3;
		foreach (int id in new[] { 8, 6, 7, 9 }) Main.CreateMissionData(id, true);
		int main = Main.GetMissionProgress(1), slimes = 0;
		for (int i = 0; i < 4; i++)
		{
			// Counted before the kill, while that floor's enemy is current: only enemies with Idnr
			// 1 advance quest 6.
			if (GEnemy.Instance.Idnr == 1) slimes++;
			NextFloor();
		}
		// Over four floors every kill advances the main quest and quest 8, quest 7 does not move,
		// and quest 9 counts drops from at most the Idnr 1 kills.
		Assert.Equal(main + 4, Main.GetMissionProgress(1));
		Assert.Equal(4, Main.GetMissionProgress(8));
		Assert.Equal(slimes, Main.GetMissionProgress(6));
		Assert.Equal(0, Main.GetMissionProgress(7));
		Assert.InRange(Main.GetMissionProgress(9), 1, slimes);
		Assert.EndsWith("(4/50)", RowText(8, "m_strProgress"));
		Assert.EndsWith("(" + Main.GetMissionProgress(9) + "/5)", RowText(9, "m_strProgress"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheListSurvivesARestartAndABigBossClearsTheSubQuests()
	{
		Game.NewUserInBattle();
		Define._itemIdleTimeLv.Int = 3;
		Main.CreateMissionData(8, true);
		Main.CreateMissionData(9, true);
		NextFloor();
		int kills = Main.GetMissionProgress(8), items = Main.GetMissionProgress(9);
		// Adding item 109 to the drop list advances quest 9 by one.
		GameRuns.Instance.GetDropItem.Add(109);
		Host.Wait(2f);
		Assert.Equal(items + 1, Main.GetMissionProgress(9));
		Game.Restart();
		// After a relaunch the same quests and their progress come back from the save.
		Assert.Equal(new[] { 1, 8, 9 }, Held());
		Assert.Equal(kills, Main.GetMissionProgress(8));
		Assert.Equal(items + 1, Main.GetMissionProgress(9));
		Assert.EndsWith("(" + (items + 1) + "/5)", RowText(9, "m_strProgress"));

		// From stage 98 one floor brings a type 2 enemy; killing it reaches stage 100 and clears
		// every sub quest, leaving only quest 1.
		Define._stage.Int = 98;
		NextFloor();
		Assert.Equal(2, StaticData.EnemyData.Instance.GetArrEnemy[GEnemy.Instance.Idnr].Type);
		NextFloor();
		Assert.Equal(100, Define._stage.Int);
		Assert.Equal(new[] { 1 }, Held());
		Assert.Null(Row(8));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SubQuestsAreCappedAtFivePlusTheShopSlots()
	{
		Game.NewUserInBattle();
		GameObject notice = Game.Find("m_btnNoticQuest", false);
		for (int i = 0; i < 5; i++)
		{
			// ShowQuestNotic(true) brings the offer at once; five accepts give the main quest and
			// five sub quests.
			Main.ShowQuestNotic(true);
			Game.Tap("m_btnNoticQuest");
			Game.Tap("m_btnAccept");
		}
		Assert.Equal(6, Held().Distinct().Count());
		Main.ShowQuestNotic(true);
		// At six held the offer stays hidden, and a quest added directly is refused.
		Assert.False(notice.activeSelf);
		int spare = GameRuns.Instance.GetMissionWithRandom();
		Assert.NotEqual(0, spare);
		Main.CreateMissionData(spare, true);
		Assert.Equal(6, Held().Length);

		// One level of quest slots raises the limit to seven.
		Define._questNumLv.Int = 1;
		Main.ShowQuestNotic(true);
		Assert.True(notice.activeSelf);
		Game.Tap("m_btnNoticQuest");
		Game.Tap("m_btnAccept");
		Assert.Equal(7, Held().Distinct().Count());
		Main.ShowQuestNotic(true);
		Assert.False(notice.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RewardsAreGoldByFloorStonesOrSealsAsTheRowSays()
	{
		Game.NewUserInBattle();
		PlayerPrefs.SetString("CggI_tXHmwoQAhAR", System.DateTime.Now.ToBinary().ToString());	// the shop's gold buff: +100%
		foreach (int id in new[] { 6, 7, 8 }) { Main.CreateMissionData(id, true); SetProgress(id, 50, 9); }
		// With the gold buff the multiplier doubles to x60; quest 6 showed x30 without it.
		Assert.Equal("x60", RowText(6, "m_btnComplete/m_strCompletePrize"));
		long coin = Define._coin.Long;
		int stones = Define._stoneCount.Int, seals = Define._sealCount.Int;
		TapRow(6, "m_btnComplete");
		Assert.Equal(coin + GameRuns.Instance.GetCoinValue(9) * 60, Define._coin.Long);
		TapRow(7, "m_btnComplete");
		// Quest 7 pays 3 stones and quest 8 pays 2 seals instead of gold.
		Assert.Equal(stones + 3, Define._stoneCount.Int);
		TapRow(8, "m_btnComplete");
		Assert.Equal(seals + 2, Define._sealCount.Int);
		Assert.Equal(new[] { 1 }, Held());
		Assert.Empty(Host.Exceptions);
	}
}
