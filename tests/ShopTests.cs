// The shop: stone purchases, video rewards, in-app stones (billing answers unpaid) and full-page ads.
using System;
using System.Reflection;
using GameDefine;
using UnityEngine;
using Xunit;

public class ShopTests
{
	static readonly string[] BuffKeys = { "CggI_tXHmwoQAhAP", "CggI_tXHmwoQAhAQ", "CggI_tXHmwoQAhAR" };

	static void OpenShop(int stones)
	{
		Game.NewUserInBattle();
		Define._stoneCount.Int = stones;
		Game.Open("TabShop");
	}

	static void Age(string key, double seconds)
	{
		PlayerPrefs.SetString(key, DateTime.Now.AddSeconds(-seconds).ToBinary().ToString());
	}

	[Fact]
	public void StoneBuffsCostStonesShowCountdownsAndDoubleDamageHpAndGold()
	{
		OpenShop(10);
		Assert.False(Host.Tap("002/m_btnStone"));
		Define._stoneCount.Int = 60;
		Host.Wait(0.5f);
		long att = long.Parse(Game.Label("m_strAttPoint")), hp = long.Parse(Game.Label("m_strHPPoint"));
		float gold = GPlayer.Instance.GetLastCoinIncreaseAfterEnemyKill(true);

		for (int i = 0; i < 3; i++) Game.Tap("00" + (2 + i) + "/m_btnStone");
		Host.Wait(1.5f);
		Assert.Equal(0, Define._stoneCount.Int);
		Assert.Equal("0", Game.Label("m_strStoneNum"));
		string[] icons = { "shopBufAtt", "shopBufHp", "shopBufGold" };
		for (int i = 0; i < 3; i++)
		{
			Assert.True(PlayerPrefs.HasKey(BuffKeys[i]));
			Assert.Matches("^(09:5[0-9]|10:00)$", Game.Label("00" + (2 + i) + "/m_strRemainBuffTime"));
			Assert.True(Game.Find("ShopBuff/Buff" + i, false).activeSelf);
			Assert.Equal(icons[i], Game.Find("Buff" + i + "/Icon", false).GetComponent<UISprite>().spriteName);
		}
		Assert.NotNull(Game.Find("Shopbuff00(Clone)", false));
		Assert.Equal(att * 2, long.Parse(Game.Label("m_strAttPoint")));
		Assert.Equal(hp * 2, long.Parse(Game.Label("m_strHPPoint")));
		Assert.Equal(gold + 1f, GPlayer.Instance.GetLastCoinIncreaseAfterEnemyKill(true), 3);
		Define._stoneCount.Int = 60;
		Host.Wait(0.5f);
		Assert.False(Host.Tap("002/m_btnStone"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BuffIsRestoredOnLaunchAndExpiresAfterTenMinutes()
	{
		OpenShop(20);
		long att = long.Parse(Game.Label("m_strAttPoint"));
		Game.Tap("002/m_btnStone");
		Game.Restart();
		Assert.True(Game.Find("ShopBuff/Buff0", false).activeSelf);
		Assert.Equal(att * 2, long.Parse(Game.Label("m_strAttPoint")));

		Age(BuffKeys[0], 599);
		Host.Wait(1.5f);
		Assert.True(PlayerPrefs.HasKey(BuffKeys[0]));
		Age(BuffKeys[0], 601);
		Host.Wait(1.5f);
		Assert.False(PlayerPrefs.HasKey(BuffKeys[0]));
		Assert.False(Game.Find("ShopBuff/Buff0", false).activeSelf);
		Assert.Null(Game.Find("Shopbuff00(Clone)", false));
		Assert.Equal(att, long.Parse(Game.Label("m_strAttPoint")));
		Define._stoneCount.Int = 20;
		Game.Tap("TabShop");
		Host.Wait(1.5f);
		Assert.Null(Game.Label("002/m_strRemainBuffTime"));
		Assert.True(Host.Tap("002/m_btnStone"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void GoldPackPaysAThousandKillsOfGoldAndShowsTheResult()
	{
		OpenShop(30);
		long coin = Define._coin.Long, pay = GameRuns.Instance.GetCoinValue(Define._stage.Int) * 1000;
		Game.Tap("005/m_btnStone");
		Host.Wait(0.5f);
		Assert.Equal(coin + pay, Define._coin.Long);
		Assert.Equal(0, Define._stoneCount.Int);
		Assert.Equal("+" + pay.ToString("#,##0"), Game.Label("PanelVideoResult(Clone)/m_strNum"));
		Assert.True(Game.Find("PanelVideoResult(Clone)/m_obGold", false).activeSelf);
		Game.Tap("m_btnOK");
		Assert.Null(Game.Label("PanelVideoResult(Clone)/m_strNum"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void QuestSlotAndItemIdleTimeRiseThreeLevelsAt100150And200Stones()
	{
		OpenShop(1000);
		int[] cost = { 100, 150, 200 };
		string[] row = { "006", "007" };
		for (int r = 0; r < 2; r++)
		{
			for (int lv = 0; lv < 3; lv++)
			{
				Assert.Equal(cost[lv].ToString(), Game.Label(row[r] + "/m_btnStone/m_strStoneCost"));
				int before = Define._stoneCount.Int;
				Game.Tap(row[r] + "/m_btnStone");
				Assert.Equal(before - cost[lv], Define._stoneCount.Int);
				Assert.EndsWith(" Lv" + (lv + 1), Game.Label(row[r] + "/m_strName"));
			}
			Assert.Equal("MAX", Game.Label(row[r] + "/m_btnStone/m_strStoneCost"));
			Assert.False(Host.Tap(row[r] + "/m_btnStone"));
		}
		Assert.Equal(3, Define._questNumLv.Int);
		Assert.Equal(3, Define._itemIdleTimeLv.Int);
		Assert.Equal(100, Define._stoneCount.Int);
		Game.Restart();
		Assert.Equal(3, Define._questNumLv.Int);
		Assert.Equal(3, Define._itemIdleTimeLv.Int);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FreeVideosPayStonesOrGoldShowTheResultAndStartTheCountdown()
	{
		OpenShop(0);
		Game.Tap("000/m_btnFree");
		Host.Wait(0.5f);
		Assert.Equal("ShowUnityAdsVedio:0", UnityAdsManager.Requests[^1]);
		Assert.InRange(Define._stoneCount.Int, 10, 15);
		Assert.Equal("+" + Define._stoneCount.Int, Game.Label("PanelVideoResult(Clone)/m_strNum"));
		Assert.True(Game.Find("PanelVideoResult(Clone)/m_obStone", false).activeSelf);
		Assert.Matches("^(19:5[0-9]|20:00)$", Game.Label("000/m_strRemainVideoTime"));
		Assert.False(Host.Tap("000/m_btnFree"));
		Game.Tap("m_btnOK");

		long coin = Define._coin.Long, pay = GameRuns.Instance.GetCoinValue(Define._stage.Int) * 100;
		Game.Tap("001/m_btnFree");
		Host.Wait(0.5f);
		Assert.Equal("ShowUnityAdsVedio:1", UnityAdsManager.Requests[^1]);
		Assert.Equal(coin + pay, Define._coin.Long);
		Assert.Equal("+" + pay.ToString("#,##0"), Game.Label("PanelVideoResult(Clone)/m_strNum"));
		Assert.True(Game.Find("PanelVideoResult(Clone)/m_obGold", false).activeSelf);
		Assert.NotNull(Game.Label("001/m_strRemainVideoTime"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void VideoRowOpensAgainWhenItsCountdownEnds()
	{
		OpenShop(0);
		Game.Tap("000/m_btnFree");
		Game.Tap("m_btnOK");
		Age("CggI_tXHmwoQAhBF", 900);
		Game.Open("TabQuest");
		Game.Open("TabShop");
		Assert.False(Host.Tap("000/m_btnFree"));
		Assert.NotNull(Game.Label("000/m_strRemainVideoTime"));
		Age("CggI_tXHmwoQAhBF", 1195);
		Host.Wait(1.5f);
		Assert.False(Host.Tap("000/m_btnFree"));
		Assert.Matches("^00:0[0-5]$", Game.Label("000/m_strRemainVideoTime"));
		Age("CggI_tXHmwoQAhBF", 1201);
		Host.Wait(1.5f);
		Assert.Null(Game.Label("000/m_strRemainVideoTime"));
		Assert.False(PlayerPrefs.HasKey("CggI_tXHmwoQAhBF"));
		Assert.True(Host.Tap("000/m_btnFree"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void InAppRowsAskBillingWhichAnswersUnpaidAndNothingIsAdded()
	{
		OpenShop(5);
		Assert.False(Game.Find("m_btnQueryInventory", false).activeSelf);
		for (int i = 0; i < 4; i++)
		{
			int asked = Prime31.GoogleIAB.Requests.Count;
			Game.Tap((8 + i).ToString("D3") + "/m_btnDollar");
			Host.Wait(0.5f);
			Assert.Equal("purchaseProduct:" + Define._arrInAppProducts[i], Prime31.GoogleIAB.Requests[asked]);
			Assert.False(Game.Find("PanelLoading(Clone)", false).activeSelf);
			Assert.False(Define._isPause);
			Assert.Equal("The purchase failed.", Game.Label("PanelMessageBox(Clone)/m_strContent"));
			Game.Tap("PanelMessageBox(Clone)/m_btnCenterOK");
		}
		Assert.Equal(5, Define._stoneCount.Int);
		Assert.Equal(0, Define._ispurchase);
		Assert.False(Game.Find("m_btnQueryInventory", false).activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AGrantedPurchaseAddsItsStonesAndMarksThePlayerAsPayer()
	{
		OpenShop(5);
		Prime31.GoogleIAB.TestGrantPurchase(Define._arrInAppProducts[1]);
		Game.Tap("009/m_btnDollar");
		Host.Wait(0.5f);
		Assert.Equal("consumeProduct:" + Define._arrInAppProducts[1], Prime31.GoogleIAB.Requests[^1]);
		Assert.Equal(305, Define._stoneCount.Int);
		Assert.Equal(1, Define._ispurchase);
		Assert.False(Define._isPause);
		Assert.False(Game.Find("PanelLoading(Clone)", false).activeSelf);
		Assert.Equal("305", Game.Label("m_strStoneNum"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FullPageAdOnlyAfterFifteenMinutesForNonPayersWithBanners()
	{
		Game.NewUserInBattle();
		FieldInfo runtime = typeof(UIPanelMain).GetField("m_timerRuntime", BindingFlags.NonPublic | BindingFlags.Instance);
		UIPanelMain main = GameRuns.Instance.m_panelMain;
		int before = AdMobManager.Requests.Count;
		Func<string, int> tab = name => { Game.Tap(name); return AdMobManager.Requests.Count - before; };
		Assert.Equal(0, tab("TabShop"));
		runtime.SetValue(main, 899.5f);
		Assert.Equal(0, tab("TabQuest"));
		runtime.SetValue(main, 900f);
		Assert.Equal(1, tab("TabShop"));
		Assert.Equal(1, tab("TabQuest"));
		runtime.SetValue(main, 900f);
		Define._ispurchase = 1;
		Assert.Equal(1, tab("TabShop"));
		runtime.SetValue(main, 900f);
		Define._ispurchase = 0;
		Define._isEnableBanner = false;
		Assert.Equal(1, tab("TabQuest"));
		Assert.Empty(Host.Exceptions);
	}
}
