// The battle loop: fighting and regeneration, drops and pickup, floors and bosses up to the ending, death;
// then the rules they rest on (coin value by floor, boss floors, drop counts).
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Define = GameDefine.Define;

public class BattleTests
{
	/// <summary>
	/// Reads a slider's fill, from 0 to 1, for comparison with hp divided by the maximum.
	/// </summary>
	static float Bar(string name) { return Game.Find(name).GetComponent<UISlider>().value; }

	/// <summary>
	/// Counts the drops still lying on the field, found by their ItemObject tag.
	/// </summary>
	static int Items() { return GameObject.FindGameObjectsWithTag("ItemObject").Length; }

	// the enemy falls at the next hit; the floor label then reads floor
	static void NextFloor(string floor)
	{
		GEnemy.Instance.healthPoint = 1;
		// The floor string doubles as the assert message, so a timeout reports which floor was not
		// reached.
		Assert.True(Game.WaitFor(() => Game.Label("m_strFloor") == floor, 40f), floor);
	}

	[Fact]
	public void PlayerAndEnemyHitEachOtherBarsFollowAndHpRegenerates()
	{
		Game.NewUserInBattle();
		// A first-floor enemy has 30 HP. The first hit shows 30 − hp as a floating damage label
		// and sets the bar to hp / 30.
		Assert.Equal("30/30", Game.Label("m_strEnemyHP"));
		Assert.True(Game.WaitFor(() => Game.Label("m_strEnemyHP") != "30/30", 5f));
		long hp = GEnemy.Instance.healthPoint;
		Assert.Equal((30 - hp).ToString(), Game.Label("m_damage00font52(Clone)/m_strLabel"));
		Assert.Equal(hp / 30f, Bar("m_sliderEnemyHP"), 3);

		// A near-unkillable enemy keeps the fight going long enough for the m_damage01 or
		// m_damage02 labels used by critical hits to appear.
		GEnemy.Instance.healthPoint = GEnemy.Instance.maxHealthPoint = 1000000;
		Define._abilityLv.SetAt(5, 95);		// every hit critical
		Assert.True(Game.WaitFor(() => Game.Label("m_damage01font58(Clone)/m_strLabel") != null || Game.Label("m_damage02font58(Clone)/m_strLabel") != null, 3f));

		// The player starts at 100 HP, and the test waits until the enemy has hurt it.
		Assert.True(Game.WaitFor(() => Game.Label("m_strPlayerHP") != "100/100", 20f));
		hp = GPlayer.Instance.healthPoint;
		Assert.Equal(hp + "/100", Game.Label("m_strPlayerHP"));
		Assert.Equal(hp / 100f, Bar("m_sliderPlayerHP"), 3);

		Define._abilityLv.SetAt(4, 1);		// regeneration, every second
		Host.Wait(1.5f);
		// HP must rise within 1.5 s, which means at least one regeneration tick.
		Assert.True(GPlayer.Instance.healthPoint > hp);
		Assert.Equal(GPlayer.Instance.healthPoint + "/100", Game.Label("m_strPlayerHP"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void KilledEnemyDropsItemsThatWaitFlyToTheHudAndAreCountedOrTouched()
	{
		Game.NewUserInBattle();
		UIPanelMain pm = GameRuns.Instance.m_panelMain;
		pm.CurrentQuest.Add(new GameDefine.iMission { idnr = 9 });	// the Bat's quest item
		// GetDropItem is the live queue of drop ids filled by the kill. The test appends one id of
		// each other kind so that every counter gets exercised.
		List<int> queue = GameRuns.Instance.GetDropItem;
		GEnemy.Instance.healthPoint = 1;
		for (int i = 0; i < 300 && queue.Count == 0; i++) Host.Step();
		Assert.Contains(0, queue);
		StaticData.iEvolution next = StaticData.EvolutionData.Instance.GetArrEvolution[1];
		// The ids are 0 for a coin, 1 for an accessory, 2 for a seal, 3 for a stone, 19 + soul
		// type for a soul of the next evolution, and 109 for the quest item.
		foreach (int id in new int[] { 1, 2, 3, 19 + next.Soul1Type, 19 + next.Soul2Type, 109 })
			if (!queue.Contains(id)) queue.Add(id);	// one of each kind
		// n counts the queued drops by id and gives the expected totals after pickup.
		int[] n = new int[110];
		foreach (int id in queue) n[id]++;

		Host.Wait(3f);	// fallen, waiting
		int lying = Items();
		Assert.True(lying > 1);
		// Nothing is counted while the items are still lying on the ground.
		Assert.Equal("0", Game.Label("m_strGameMoney"));
		Assert.Equal(0, Define._sealCount.Int + Define._stoneCount.Int);
		// A touch collects some items at once, before their wait ends.
		Program.Touch();
		Host.Wait(0.5f);
		Assert.True(Items() < lying);

		Host.Wait(8f);
		Assert.Equal(0, Items());
		// Once every item has flown in, coins total n[0] times the first floor's coin value and
		// are shown with thousands separators.
		long coins = n[0] * GameRuns.Instance.GetCoinValue(0);
		Assert.Equal(coins, Define._coin.Long);
		Assert.Equal(coins.ToString("#,##0"), Game.Label("m_strGameMoney"));
		Assert.Equal("x " + n[2], Game.Label("m_strSealCount"));
		Assert.Equal(n[3].ToString(), Game.Label("m_strStoneNum"));
		Assert.Equal(n[19 + next.Soul1Type], Define._seoulCount.At(0));
		Assert.Equal(n[19 + next.Soul2Type], Define._seoulCount.At(1));
		Assert.Equal(n[1], AccessoryManager.Instance.GetItemCount());
		Assert.Equal(n[109], pm.CurrentQuest.Find(m => m.idnr == 9).progress);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FloorsClimbWithMiddleAndBigBossesAndTheEndingPlaysOnce()
	{
		Game.NewUserInBattle();
		Assert.Equal("1F", Game.Label("m_strFloor"));
		Assert.True(Game.WaitFor(() => Game.Label("m_strFloor") == "2F", 30f));
		Assert.True(Game.WaitFor(() => Game.Label("m_strFloor") == "3F", 30f));
		AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();
		// Normal floors do not play battle01, the track that plays on boss floors.
		Assert.NotEqual("battle01", music.clip.name);
		Assert.Null(Game.Find("m_obBosswarning"));
		Define._itemIdleTimeLv.Int = 3;	// items fly at once

		// The floor label shows _stage + 1, so _stage 8 becomes 9 on the kill and the label reads
		// 10F.
		Define._stage.Int = 8;
		NextFloor("10F");
		// A tenth floor brings enemy type 1 with a warning and battle01, and a hundredth floor
		// brings type 2.
		Assert.Equal(1, StaticData.EnemyData.Instance.GetArrEnemy[GEnemy.Instance.Idnr].Type);
		Assert.NotNull(Game.Find("m_obBosswarning"));
		Assert.Equal("battle01", music.clip.name);

		Define._stage.Int = 98;
		NextFloor("100F");
		Assert.Equal(2, StaticData.EnemyData.Instance.GetArrEnemy[GEnemy.Instance.Idnr].Type);
		Assert.Equal("battle01", music.clip.name);
		NextFloor("101F");
		// The music returns to normal on the floor after a boss.
		Assert.NotEqual("battle01", music.clip.name);

		Define._stage.Int = 998;
		NextFloor("1000F");
		GEnemy.Instance.healthPoint = 1;
		// Killing the 1000F boss logs the ending scene. Three taps of Next, a second apart, lead
		// back to battle at 1001F.
		Assert.True(Game.WaitFor(() => Game.Output.Contains("scene: GameEnding"), 40f));
		for (int i = 0; i < 3; i++)
		{
			Host.Wait(1f);
			Game.Tap("m_btnNext");
		}
		Assert.True(Game.WaitFor(() => Game.Label("m_strFloor") == "1001F", 20f));

		Define._stage.Int = 998;
		NextFloor("1000F");
		NextFloor("1001F");
		// Passing 1000F a second time must not play the ending again.
		Assert.Single(Game.Output.FindAll(s => s == "scene: GameEnding"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void DeathEndsInAFadeAndSendsTheFloorBackToTheFirstOfItsTen()
	{
		Game.NewUserInBattle();
		// Sets up floor 15F, an enemy that cannot be beaten and a player one hit from death.
		Define._stage.Int = 14;
		GEnemy.Instance.healthPoint = 1000000;
		GPlayer.Instance.healthPoint = 1;
		Assert.True(Game.WaitFor(() => Game.Label("m_strPlayerHP") == "0/100", 20f));
		Assert.Equal("15F", Game.Label("m_strFloor"));
		// While the player is dying, clicks are blocked: _OnClickEnabledTime is 100 and drops back
		// to 0 once play resumes.
		Assert.Equal(100f, UIEventListener._OnClickEnabledTime);
		Assert.True(Game.WaitFor(() => UIPanelForeground.Instance.FadeBackgroundWhite.alpha >= 1f, 8f));
		// Death sends 15F back to 11F, setting _stage to 10 and restoring full HP.
		Assert.True(Game.WaitFor(() => Game.Label("m_strFloor") == "11F", 8f));
		Assert.Equal(10, Define._stage.Int);
		Assert.Equal("100/100", Game.Label("m_strPlayerHP"));
		Assert.Equal(0f, UIEventListener._OnClickEnabledTime);
		GEnemy enemy = GEnemy.Instance;
		Host.Wait(3f);	// the die clip raised EndDied once: no second return
		Assert.Same(enemy, GEnemy.Instance);
		Assert.Equal("11F", Game.Label("m_strFloor"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CoinValueGrowsWithTheFloor()
	{
		Game.NewUserInBattle();
		GameRuns g = GameRuns.Instance;
		// GetCoinValue takes the zero-based stage, so 9 is floor 10F.
		Assert.Equal(new long[] { 20, 47, 758, 52418 }, new long[] { g.GetCoinValue(0), g.GetCoinValue(9), g.GetCoinValue(99), g.GetCoinValue(999) });
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BossesComeEveryTenthAndHundredthFloorAndKillsDropTheTableCounts()
	{
		Game.NewUserInBattle();
		StaticData.DropData drop = StaticData.DropData.Instance;
		List<int> queue = GameRuns.Instance.GetDropItem;
		AccessoryManager.iAccessory o = null;
		// Pass 0 has room in the bag. Pass 1 fills the bag first, and then no accessory (id 1) may
		// drop.
		for (int bag = 0; bag < 2; bag++)
		{
			if (bag == 1)
				while (!AccessoryManager.Instance.isBagFull()) AccessoryManager.Instance.CreateItem(1, true, ref o);
			// Each pair is a _stage and the enemy type CreateEnemy must give. For example, 9 gives
			// 10F and type 1, 99 gives 100F and type 2, and 109 gives type 1 again.
			foreach (int[] c in new int[][] { new[] { 8, 0 }, new[] { 9, 1 }, new[] { 98, 0 }, new[] { 99, 2 }, new[] { 109, 1 }, new[] { 199, 2 }, new[] { 999, 2 } })
			{
				Define._stage.Int = c[0];
				GameRuns.Instance.CreateEnemy();
				int type = StaticData.EnemyData.Instance.GetArrEnemy[GEnemy.Instance.Idnr].Type;
				Assert.Equal(c[1], type);
				Assert.Equal(CommonDefine.CalculationEnemyHealthPoint(c[0]), GEnemy.Instance.maxHealthPoint);
				queue.Clear();
				// Damage equal to the remaining HP kills the enemy at once, and the queue is read
				// right after the call.
				GEnemy.Instance.SetDamage(GEnemy.Instance.healthPoint, false);
				int coins = queue.FindAll(id => id == 0).Count;
				// Counts the ids below 20 plus the coins, counting only half the coins while
				// GItemCoin._isLuck is set. The total must lie between minCount and maxCount − 1
				// for the type.
				int items = queue.FindAll(id => id > 0 && id < 20).Count + (GItemCoin._isLuck ? coins / 2 : coins);
				Assert.InRange(items, drop.minCount[type], drop.maxCount[type] - 1);
				Assert.Contains(0, queue);
				// Souls, ids 20 to 26, number at most maxSoul for the type.
				Assert.InRange(queue.FindAll(id => id >= 20 && id < 27).Count, 0, drop.maxSoul[type]);
				Assert.True(bag == 0 || !queue.Contains(1));
			}
		}
		queue.Clear();
		Assert.Empty(Host.Exceptions);
	}
}
