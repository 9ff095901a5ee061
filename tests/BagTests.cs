/*
 * Tests the accessory bag through the Game and Host drivers. Most tests start a new user in battle
 * and place items straight into AccessoryManager. They then tap buttons and read labels found by
 * path, check Define values, and end by requiring that Host.Exceptions stayed empty. The tests
 * cover opening the bag, equipping, selling, sorting, extending, the four gacha buttons and
 * mixing. The last test checks rolled items against the HLItemGrade table.
 */
using System.Collections.Generic;
using GameDefine;
using UnityEngine;
using Xunit;

public class BagTests
{
	static AccessoryManager Bag { get { return AccessoryManager.Instance; } }

	// a new user in battle with an empty bag, then these items (grade, pendant) from the first slot
	static void NewUserWith(params (int grade, bool neck)[] items)
	{
		Game.NewUserInBattle();
		// Clears every cell, whatever the bag's size, so items left from the game's own setup
		// cannot shift where the listed items land.
		for (int i = 0; i < Bag.GetItems.Count; i++) Bag.ResetItem(i);
		// CreateItem fills ret with the item it creates; this helper ignores it.
		AccessoryManager.iAccessory ret = null;
		foreach (var it in items) Bag.CreateItem(it.grade, it.neck, ref ret);
	}

	[Fact]
	public void TheBagPausesTheGameShowsItsCellsNewMarksAndAddCellAndTheSelectedItem()
	{
		// Sets up a grade-3 ring in cell 0 and a grade-1 pendant in cell 1.
		NewUserWith((3, false), (1, true));
		Game.Open("m_btnAccessory");
		Assert.True(Define._isPause);
		Assert.Equal("3", Game.Label("Cell0/Item/m_obEnable/m_strGrade"));
		Assert.Equal("1", Game.Label("Cell1/Item/m_obEnable/m_strGrade"));
		// Cells 0 to 14 are item slots and cell 15 holds the Add button, so a new bag has 15 slots
		// and no cell 16.
		Assert.NotNull(Game.Find("Cell14/Item"));
		Assert.NotNull(Game.Find("Cell15/Add"));
		Assert.Null(Game.Find("Cell16"));
		Assert.Null(Game.Find("Cell0/Item/m_obNew"));	// the first item is selected on opening
		Assert.NotNull(Game.Find("Cell1/Item/m_obNew"));

		// Tapping marks the item as seen: its New badge goes away and its NewItem1 preference key
		// is deleted.
		Game.Tap("Cell1");
		Assert.Null(Game.Find("Cell1/Item/m_obNew"));
		Assert.False(PlayerPrefs.HasKey("NewItem1"));
		AccessoryManager.iAccessory item = Bag.GetItem(1);
		Assert.Equal(Localization.Get(StaticData.ItemData.Instance.GetArrItem[item.itemID].NameCode), Game.Label("m_strItemName"));
		// A grade-1 item shows one grade mark and one info line holding its single buff's value.
		// Game.Label gives null for a path that is not there.
		Assert.NotNull(Game.Find("m_obItemInfo/Grade0"));
		Assert.Null(Game.Find("m_obItemInfo/Grade1"));
		Assert.Contains(" " + item.point.At(0), Game.Label("m_obItemInfo/Info0"));
		Assert.Null(Game.Label("m_obItemInfo/Info1"));

		Game.Tap("PanelAccessory(Clone)/m_btnExit");
		Assert.False(Define._isPause);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void EquippingARingOrAPendantChangesTheStatSheetAndUnequippingRestoresIt()
	{
		NewUserWith((1, false), (1, true));
		// Fixed buffs replace the rolled ones so the stat totals are known: +17 attack on the ring
		// and +20 HP on the pendant.
		Bag.GetItem(0).buff[0] = (int)eBuffType.Attack_Point;
		Bag.GetItem(0).point.SetAt(0, 17);
		Bag.GetItem(1).buff[0] = (int)eBuffType.Health_Point;
		Bag.GetItem(1).point.SetAt(0, 20);
		Game.Open("m_btnAccessory");
		Game.Tap("Cell0");
		Game.Tap("m_btnEquip");
		Game.Tap("Cell1");
		Game.Tap("m_btnEquip");
		// _ring and _pendant hold the equipped cell index plus one, and 0 means nothing is
		// equipped.
		Assert.Equal(1, Define._ring.Int);
		Assert.Equal(2, Define._pendant.Int);
		Assert.NotNull(Game.Find("Cell0/Item/m_obCheck"));
		Game.Tap("m_btnStateShow");
		// A new user has 10 attack and 100 HP, so the totals are 10 + 17 = 27 and 100 + 20 = 120.
		Assert.Equal("Attack: 27", Game.Label("PanelStateShow(Clone)/m_strAttPoint"));
		Assert.Equal("HP: 120", Game.Label("PanelStateShow(Clone)/m_strHPPoint"));
		Game.Tap("PanelStateShow(Clone)/m_btnExit");

		// Unequipping the ring brings attack back to 10 while the pendant stays on.
		Game.Tap("Cell0");
		Game.Tap("m_btnUnEquip");
		Assert.Equal(0, Define._ring.Int);
		Assert.Null(Game.Find("Cell0/Item/m_obCheck"));
		Game.Tap("m_btnStateShow");
		Assert.Equal("Attack: 10", Game.Label("PanelStateShow(Clone)/m_strAttPoint"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SellingAnItemAfterTheQuestionPaysTheCoinsOfItsGrade()
	{
		NewUserWith((3, false));
		Define._coin.Long = 1000;
		Game.Open("m_btnAccessory");
		Game.Tap("Cell0");
		Game.Tap("m_btnSell");
		string name = Game.Label("m_obItemInfo/m_strItemName");
		// The question names the item and the 200 gold price for grade 3. No coins move until OK
		// is tapped.
		Assert.Equal("Sell " + name + " for 200 gold?", Game.Label("PanelMessageBox(Clone)/m_strContent"));
		Assert.Equal(1000, Define._coin.Long);
		Game.Tap("m_btnOK");
		Assert.Equal(1200, Define._coin.Long);
		// The sold cell is left empty rather than removed, so cell 0 shows no grade.
		Assert.Equal(0, Bag.GetItemCount());
		Assert.Null(Game.Label("Cell0/Item/m_obEnable/m_strGrade"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SortingTheBagPacksTheItemsAndTheEquippedOneStaysEquipped()
	{
		// Cells 0 and 2 are then emptied, leaving the grade-2 ring in cell 1 and the grade-4 ring
		// in cell 3, each with a gap before it.
		NewUserWith((1, false), (2, false), (3, true), (4, false));
		Bag.ResetItem(0);
		Bag.ResetItem(2);
		AccessoryManager.iAccessory ring = Bag.GetItem(3);
		Game.Open("m_btnAccessory");
		Game.Tap("Cell3");
		// Equipping cell 3 sets _ring to 4. Sorting moves that ring to cell 1, so _ring must
		// follow it to 2 and the same object must sit there.
		Game.Tap("m_btnEquip");
		Game.Tap("m_btnBagSort");
		Assert.Equal("2", Game.Label("Cell0/Item/m_obEnable/m_strGrade"));
		Assert.Equal("4", Game.Label("Cell1/Item/m_obEnable/m_strGrade"));
		Assert.Null(Game.Label("Cell2/Item/m_obEnable/m_strGrade"));
		Assert.Equal(2, Define._ring.Int);
		Assert.Same(ring, Bag.GetItem(1));
		Assert.NotNull(Game.Find("Cell1/Item/m_obCheck"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ExtendingTheBagAddsFiveCellsForTheStonesShown()
	{
		// Starts with an empty 15-cell bag. The 25 stones cover exactly two extensions, the first
		// costing 10 and the second 15.
		NewUserWith();
		Define._stoneCount.Int = 25;
		Game.Open("m_btnAccessory");
		Game.Tap("Cell15");
		Assert.Equal("x10", Game.Label("PanelInvenAddAsk(Clone)/m_strCost"));
		Game.Tap("m_BtnOK");
		Assert.Equal(15, Define._stoneCount.Int);
		// Each extension adds five cells, to 20 and then 25. The Add button moves to the cell
		// whose index equals the new count.
		Assert.Equal(20, Define._invenCount.Int);
		Assert.Equal(20, Bag.GetItems.Count);
		Assert.NotNull(Game.Find("Cell20/Add"));

		Game.Tap("Cell20");
		Assert.Equal("x15", Game.Label("PanelInvenAddAsk(Clone)/m_strCost"));
		Game.Tap("m_BtnOK");
		Assert.Equal(0, Define._stoneCount.Int);
		Assert.Equal(25, Define._invenCount.Int);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheFourGachaButtonsAddARolledItemAndShowItAndAFullBagRefuses()
	{
		NewUserWith();
		// These amounts are spent exactly by one press of each of the four buttons, since both
		// counts end at 0.
		Define._sealCount.Int = 250;
		Define._stoneCount.Int = 125;
		Game.Open("m_btnAccessory");
		// low and high give the grade range expected from each button. Buttons 1 and 3 roll from 2
		// to 6, and buttons 0 and 2 from 1 to 4.
		int[] low = { 1, 2, 1, 2 }, high = { 4, 6, 4, 6 };
		for (int i = 0; i < 4; i++)
		{
			Game.Tap("m_btnGacha" + i);
			Host.Wait(1f);
			// The rolled item lands in the next cell, i, and becomes the bag panel's selected
			// item.
			Assert.Equal(i, (GameRuns.Instance.GetPanel(GameRuns.ePanelType.Accessory) as UIPanelAccessory).Selected);
			AccessoryManager.iAccessory item = Bag.GetItem(i);
			Assert.InRange(item.grade.Int, low[i], high[i]);
			Assert.Equal(item.grade.Int.ToString(), Game.Label("PanelAccessoryMixResult(Clone)/m_strGrade"));
			Assert.Equal(Localization.Get(StaticData.ItemData.Instance.GetArrItem[item.itemID].NameCode), Game.Label("PanelAccessoryMixResult(Clone)/m_strName"));
			Game.Tap("PanelAccessoryMixResult(Clone)/m_btnExit");
		}
		Assert.Equal(0, Define._sealCount.Int);
		Assert.Equal(0, Define._stoneCount.Int);
		Assert.Equal(4, Bag.GetItemCount());

		AccessoryManager.iAccessory ret = null;
		while (!Bag.isBagFull()) Bag.CreateItem(1, true, ref ret);
		Define._sealCount.Int = 50;
		Game.Tap("m_btnGacha0");
		Assert.Equal("The bag is full.", Game.Label("PanelMessageBox(Clone)/m_strContent"));
		Assert.Equal(50, Define._sealCount.Int);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MixingFiveUnequippedItemsOfOneGradeAndTypeMakesOneOfTheNextGrade()
	{
		// There are six grade-1 pendants in cells 0, 1, 3, 4, 6 and 7, a ring in cell 2 and a
		// grade-2 pendant in cell 5. Setting _pendant to 8 equips cell 7, leaving exactly five
		// items that can be mixed.
		NewUserWith((1, true), (1, true), (1, false), (1, true), (1, true), (2, true), (1, true), (1, true));
		Define._pendant.Int = 8;
		Game.Open("m_btnAccessory");
		Game.Tap("Cell0");
		Game.Tap("m_btnMix");
		foreach (string row in new[] { "0002", "0005", "0007" }) Assert.Null(Game.Find(row));	// a ring, grade 2, equipped
		// Mix rows are named by the cell index in four digits. Four chosen items are one short of
		// five, so OK does not respond.
		foreach (string row in new[] { "0000", "0001", "0003", "0004" }) Game.Tap(row);
		Assert.False(Host.Tap("m_btnMixOK"));
		Game.Tap("0006");
		Game.Tap("PanelAccessoryMix(Clone)/Slot4");	// 0006 taken out again
		Assert.False(Host.Tap("m_btnMixOK"));
		Game.Tap("0006");
		Game.Tap("m_btnMixOK");
		Host.Wait(1f);
		Assert.Equal("2", Game.Label("PanelAccessoryMixResult(Clone)/m_strGrade"));
		// Five items are used up and one is made, so 8 − 5 + 1 = 4 remain. The grade-2 pendant
		// (type 2) takes cell 0, and cell 1 is left empty with itemID 0.
		Assert.Equal(4, Bag.GetItemCount());
		Assert.Equal(2, Bag.GetItem(0).grade.Int);
		Assert.Equal(2, StaticData.ItemData.Instance.GetArrItem[Bag.GetItem(0).itemID].Type);
		Assert.Equal(0, Bag.GetItem(1).itemID);
		Assert.Equal("2", Game.Label("Cell0/Item/m_obEnable/m_strGrade"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SortingKeepsThePendantAndTheRingOnTheirItemsInEitherOrder()
	{
		Game.Start(true);
		Assert.NotNull(Bag);
		Host.Step();
		AccessoryManager.iAccessory ret = null;
		foreach (bool pendantFirst in new[] { true, false })
		{
			for (int i = 0; i < Bag.GetItems.Count; i++) Bag.ResetItem(i);
			// Item i gets grade 1 + i % 3 (1, 2, 3, 1, 2, 3, 1, 2) and is a pendant when i is
			// even. Emptying cells 0, 1, 3 and 6 leaves items in cells 2, 4, 5 and 7.
			for (int i = 0; i < 8; i++) Bag.CreateItem(1 + i % 3, i % 2 == 0, ref ret);
			foreach (int i in new[] { 0, 1, 3, 6 }) Bag.ResetItem(i);
			// The equipped pair sits in cells 4 and 7, swapped between the two passes, so the sort
			// must remap each index on its own.
			Define._pendant.Int = pendantFirst ? 5 : 8;
			Define._ring.Int = pendantFirst ? 8 : 5;
			AccessoryManager.iAccessory pendant = Bag.GetItem(Define._pendant.Int - 1), ring = Bag.GetItem(Define._ring.Int - 1);
			// After sorting, the four items pack into cells 0 to 3, and each equipped index must
			// still point at the same object.
			Bag.SortItemSlot();
			Assert.Equal(4, Bag.GetItemCount());
			for (int i = 0; i < 4; i++) Assert.NotEqual(0, Bag.GetItem(i).itemID);
			Assert.Same(pendant, Bag.GetItem(Define._pendant.Int - 1));
			Assert.Same(ring, Bag.GetItem(Define._ring.Int - 1));
		}
	}

	[Fact]
	public void RolledItemsHaveOneBuffPerGradeEachWithinItsGradesRange()
	{
		Game.Start(true);
		Assert.NotNull(Bag);
		Host.Step();
		// Reads the shipped grade table, decrypted by PushEncryptor, to get each buff's allowed
		// range per grade.
		string xml = PushEncryptor.Decrypt(Resources.Load<TextAsset>("Data/HLItemGrade").text);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.LoadXml(xml);
		// Maps each buff type to the element holding its range in a grade row of that table.
		Dictionary<eBuffType, string> node = new Dictionary<eBuffType, string>
		{
			{ eBuffType.Attack_Point, "AttackPowerPoint" }, { eBuffType.Attack_Percent, "AttackPowerPercent" },
			{ eBuffType.Health_Point, "HealthPoint" }, { eBuffType.Health_Percent, "HealthPercent" },
			{ eBuffType.Critical_Percent, "CriticalPoint" }, { eBuffType.Critical_Damage, "CriticalDamage" },
			{ eBuffType.Avoid_Percent, "AvoidPoint" }, { eBuffType.ObtainGold_Percent, "EnemyGoldIncrease" },
			{ eBuffType.AttackSpeed, "AttackSpeed" }, { eBuffType.HealthRegen, "AutoHPRestore" },
		};
		// Rolls 20 items for each grade from 1 to 6, alternating pendant and ring.
		for (int grade = 1; grade <= 6; grade++)
			for (int n = 0; n < 20; n++)
			{
				bool neck = n % 2 == 0;
				AccessoryManager.iAccessory item = null;
				Assert.True(Bag.CreateItem(grade, neck, ref item) > -1);
				// Cell 0 is emptied after each of the 120 rolls so the rolls keep finding a free
				// cell.
				Bag.GetItems[0] = new AccessoryManager.iAccessory();
				Assert.Equal(neck ? 2 : 1, StaticData.ItemData.Instance.GetArrItem[item.itemID].Type);
				// Node element grade − 1 holds that grade's ranges.
				System.Xml.XmlNode row = doc.SelectNodes("/Root/Node")[grade - 1];
				for (int i = 0; i < 6; i++)
				{
					// A grade-g item has exactly g buffs, so every slot from g onward must be 0.
					if (i >= grade) { Assert.Equal(0, item.buff[i]); continue; }
					eBuffType b = (eBuffType)item.buff[i];
					// ColleagueLvAdd has no range in the table. It may appear only on pendants of
					// grade 4 or more, and its value is always 1.
					if (b == eBuffType.ColleagueLvAdd) { Assert.True(neck && grade >= 4); Assert.Equal(1, item.point.At(i)); continue; }
					// Ranges are written as [min,max] and both ends are inclusive. For example,
					// "[3,8]" gives 3 and 8.
					string[] range = row[node[b]].InnerText.Trim('[', ']').Split(',');
					Assert.InRange(item.point.At(i), int.Parse(range[0]), int.Parse(range[1]));
				}
			}
		Assert.Empty(Host.Exceptions);
	}
}
