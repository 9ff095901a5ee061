/*
 * Drives the option panel, the stat sheet, the floor-50 question, the list of other games,
 * language change, cloud save and load, and achievement progress through taps, as play/ does.
 * Cloud records each request in Cloud.Requests and keeps achievement progress in a file that
 * Game.Start leaves in place, so NewPlayerInBattle deletes it first for counts to begin at zero,
 * and Progress reads the values back through the provider. Die waits until the player is in
 * battle, then strikes until he falls, so deaths can be counted across relaunches. Most tests end
 * by checking that Host logged no exception.
 */
using GameDefine;
using Trollpants.CloudOnce;
using UnityEngine;
using Xunit;

public class OptionTests
{
	// a player new to the service too (the stand-in keeps the progress in a file beside the save)
	static void NewPlayerInBattle()
	{
		System.IO.File.Delete(Cloud.AchievementsPath);
		Game.NewUserInBattle();
	}

	// a blow kills the player once he is in battle (again, after a death)
	static void Die()
	{
		// A dead player has to come back first; the wait ends once he is in battle with HP left,
		// and fails after 30 seconds.
		Assert.True(Game.WaitFor(() => GPlayer.Instance.currentState == GPlayer.ePleyType.Battle && GPlayer.Instance.healthPoint > 0, 30f));
		// Each blow equals the current HP; the 60-blow limit keeps the loop finite if a blow
		// leaves him standing.
		for (int i = 0; i < 60 && GPlayer.Instance.healthPoint > 0; i++)
			GPlayer.Instance.SetDamage(GPlayer.Instance.healthPoint);
	}

	static double Progress(string id)
	{
		double p;
		// An id never reported counts as 0.
		return Cloud.Provider.Achievements.Progress.TryGetValue(id, out p) ? p : 0;
	}

	[Fact]
	public void StatSheetShowsThePlayersFormulasCountingAColleaguesDodgeOnce()
	{
		Game.NewUserInBattle();
		// Colleague 5 is set to level 1 and hired; its dodge must appear once on the sheet, as 3%.
		Define._armyLv.SetAt(5, 1);
		Assert.True(GameRuns.Instance.m_panelMain.EmployMember(StaticData.ColleagueData.Instance.GetArrColleague[5]));
		Game.Tap("m_btnStateShow");
		GPlayer p = GPlayer.Instance;
		Assert.Equal("Attack: " + p.GetLastAttackPoint(false), Game.Label("PanelStateShow(Clone)/m_strAttPoint"));
		Assert.Equal("HP: " + p.GetLastHealthPoint(), Game.Label("PanelStateShow(Clone)/m_strHPPoint"));
		// A short name matches the first active label with that name, here the sheet's.
		Assert.Equal("Critical Chance: 5.00%", Game.Label("m_strCriPercent"));
		Assert.Equal("Critical Damage: 200%", Game.Label("m_strCriDamage"));
		Assert.Equal("Dodge: 3%", Game.Label("m_strAVoidPercent"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void OptionPanelPausesTogglesKeepTheirStateAfterQuittingAndReplaysTheStory()
	{
		Game.NewUserInBattle();
		Game.Open("m_btnOption");
		Assert.True(Define._isPause);
		// The enemy's HP label stays the same over three seconds only if the pause stops the
		// battle.
		string hp = Game.Label("m_strEnemyHP");
		Host.Wait(3f);
		Assert.Equal(hp, Game.Label("m_strEnemyHP"));
		Assert.Equal("Quality HIGH", Game.Label("m_obQualityArrow1"));
		Assert.Null(Game.Label("m_obAlarmOff"));
		// The sound button turns off both music and sound; with quality off the target frame rate
		// drops to 30.
		foreach (string b in new[] { "m_btnSound", "m_btnQuality", "m_btnSpeechBubble", "m_btnAlarm" }) Game.Tap(b);
		Assert.False(Define._enablemusic || Define._enablesound || Define._enablequality || Define._enablespeech || Define._enablealarm);
		Assert.Equal(30, Application.targetFrameRate);
		Game.Tap("m_btnExit");
		Assert.False(Define._isPause);
		Game.Open("m_btnOption");
		// The ending cannot be replayed before the GameEnding key is set, while the prologue
		// replay loads its scene.
		Assert.False(Host.Tap("m_btnEndingAgain"));
		Game.Tap("m_btnPrologueAgain");
		Host.Wait(2f);
		Assert.Equal("scene: GamePrologue", Game.Output[Game.Output.Count - 1]);

		// The key is set before the relaunch, which must also bring back every toggle as it was
		// left.
		PlayerPrefs.SetInt("GameEnding", 1);
		Game.Restart();
		Assert.False(Define._enablemusic || Define._enablesound || Define._enablequality || Define._enablespeech || Define._enablealarm);
		Assert.Equal(30, Application.targetFrameRate);
		Game.Open("m_btnOption");
		Assert.Equal("Alarm OFF", Game.Label("m_obAlarmOff"));
		Assert.Equal("Speech OFF", Game.Label("m_obSpeechOff"));
		Assert.Equal("Quality LOW", Game.Label("m_obQualityArrow0"));
		Game.Tap("m_btnEndingAgain");
		Host.Wait(2f);
		Assert.Equal("scene: GameEnding", Game.Output[Game.Output.Count - 1]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LanguageButtonAsksThenReloadsTheSceneInThatLanguage()
	{
		Game.NewUserInBattle();
		Game.Open("m_btnOption");
		Game.Tap("m_btnLanguage");
		Game.Tap("m_btnJapan");
		Assert.Equal("Change the language to 日本語?", Game.Label("m_strContent"));
		// Define._language is still 0 while the question is open; only OK changes it and reloads
		// GameRuns, a second load after the launch.
		Assert.Equal(0, Define._language);
		Game.Tap("m_btnOK");
		Host.Wait(3f);
		Assert.Equal("scene: GameRuns", Game.Output[Game.Output.Count - 1]);
		Assert.Equal(2, Game.Output.FindAll(s => s == "scene: GameRuns").Count);
		Assert.Equal("ホームレス悪魔", Game.Label("m_strPlayerName"));
		Assert.Equal("コウモリ", Game.Label("m_strEnemyName"));
		Assert.Equal("塔を登れ", Game.Label("m_strTitle"));
		// After a relaunch the language read back is still Japanese.
		Game.Restart();
		Assert.Equal("Japanese", Localization.language);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ReviewQuestionOnTheFiftiethFloorOpensTheStoreAndPaysFiftyStonesOnce()
	{
		Game.NewUserInBattle();
		// A high attack level clears floors fast enough that twelve seconds take stage 49 to 50,
		// where the question appears.
		Define._attackLv.Int = 200;
		Define._stage.Int = 49;
		Host.Wait(12f);
		Assert.Equal(50, Define._stage.Int);
		int stones = Define._stoneCount.Int;
		Game.Tap("m_BtnOK");
		Host.Wait(1f);
		Assert.Equal("market://details?id=com.example.homelessdevil", Host.OpenedUrls[Host.OpenedUrls.Count - 1]);
		// OK opens the store page, adds 50 stones and marks the question answered; pausing and
		// resuming the app must not pay again.
		Assert.Equal(stones + 50, Define._stoneCount.Int);
		Assert.Equal(1, Define._isReviewed.Int);
		Assert.False(Host.Tap("m_BtnOK"));
		Host.Pause();
		Host.Resume();
		Assert.Equal(stones + 50, Define._stoneCount.Int);
		// Reaching stage 100 does not bring the question back.
		Define._stage.Int = 99;
		Host.Wait(12f);
		Assert.Equal(100, Define._stage.Int);
		Assert.False(Host.Tap("m_BtnOK"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MoreGamesListsTheOtherGamesOfTheCompanyAndOpensTheirStorePages()
	{
		Game.NewUserInBattle();
		Game.Open("m_btnOption");
		Game.Tap("m_btnMoreGame");
		Host.Wait(0.5f);
		// Only two other games are listed, and their store pages open in the order they were
		// tapped.
		Assert.False(Host.Tap("Content02"));
		Game.Tap("Content01");
		Game.Tap("Content00");
		Assert.Equal(new[] { "market://details?id=com.example.dungeontapper", "market://details?id=com.example.lastchanceclicker" }, Host.OpenedUrls.ToArray());
		Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(Application.persistentDataPath, "MoreGame")));	// the images failed to load: nothing kept
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AchievementAndRankingButtonsOpenTheViewsAndPlayIsReported()
	{
		NewPlayerInBattle();
		Game.Open("m_btnOption");
		Game.Tap("m_btnArbeit");
		Game.Tap("m_btnRanking");
		// The last two requests sent to the service are the two overlays.
		Assert.Equal(new[] { "Achievements.ShowOverlay", "Leaderboards.ShowOverlay:" }, Cloud.Requests.GetRange(Cloud.Requests.Count - 2, 2).ToArray());
		Game.Tap("m_btnExit");
		Define.Instance.SendCoinAchievement();
		// Gold progress is coins / 50 percent; with the start as baseline, thirty seconds of play
		// must raise it by exactly the coins gained / 50, while floor progress is stage x 2, so
		// stage 50 would be 100%.
		double gold = Progress("Collect5000Gold") - Define._coin.Long / 50.0;
		Host.Wait(30f);
		Assert.True(Define._stage.Int > 0);
		Assert.Equal(Define._stage.Int * 2.0, Progress("arrivedonthe50thfloor"), 3);
		Assert.Equal(gold + Define._coin.Long / 50.0, Progress("Collect5000Gold"), 3);

		Define._sealCount.Int = 10000;
		Game.Tap("TabColleague");
		Game.Tap("m_btnSummon");
		Host.Wait(1f);
		Game.Tap("m_btnSummon");
		// Two summons: 2 of 2 colleagues is 100%, 2 of 5 is 40%.
		Assert.Equal(100, Progress("colleagues2tocollect"));
		Assert.Equal(40, Progress("colleagues5tocollect"));

		Die();
		Assert.Equal(100, Progress("Dieonetime"));
		// One death fills the first achievement and a fifth of the five-death one.
		Assert.Equal(20, Progress("Diefivetimes"));
		Host.Wait(10f);
		// Ten seconds after the death the click lock time is back to 0.
		Assert.Equal(0f, UIEventListener._OnClickEnabledTime);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AchievementProgressGoesOnAfterARelaunch()
	{
		NewPlayerInBattle();
		Die();
		Die();
		Assert.Equal(40, Progress("Diefivetimes"));
		Game.Restart();
		Die();
		// Two deaths gave 40%; the relaunch keeps it, so the third death makes 60%.
		Assert.Equal(60, Progress("Diefivetimes"), 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CloudSaveKeepsTheGameAndCloudLoadReloadsTheSceneWithItQuestsIncluded()
	{
		Game.NewUserInBattle();
		Host.Wait(30f);
		Game.Open("m_btnOption");
		Game.Tap("m_btnCloudSave");
		Assert.Equal("Game data saved to the cloud.", Game.Label("m_strContent"));
		Game.Tap("m_btnCenterOK");
		Game.Tap("m_btnExit");
		string[] saved = { Game.Label("m_strFloor"), Game.Label("m_strGameMoney"), Game.Label("m_strProgress") };
		foreach (bool relaunch in new[] { false, true })	// after a relaunch the values come only with the service's answer
		{
			Host.Wait(30f);
			if (relaunch) Game.Restart();
			// 777 stones change the money label, so the load can be seen to bring back the saved
			// value.
			Define._stoneCount.Int = 777;
			Assert.NotEqual(saved[1], Game.Label("m_strGameMoney"));

			Game.Open("m_btnOption");
			Game.Tap("m_btnCloudLoad");
			Assert.Equal("Game data loaded from the cloud.", Game.Label("m_strContent"));
			Game.Tap("m_btnCenterOK");
			Host.Wait(2f);
			Assert.Equal("scene: GameRuns", Game.Output[Game.Output.Count - 1]);
			Assert.Equal(saved, new[] { Game.Label("m_strFloor"), Game.Label("m_strGameMoney"), Game.Label("m_strProgress") });
			Assert.NotEqual(777, Define._stoneCount.Int);
			// Without a relaunch the load follows the save; after one it follows the service's
			// start-up request.
			Assert.Equal(new[] { relaunch ? "Initialize" : "Storage.Save", "Storage.Load" }, Cloud.Requests.GetRange(Cloud.Requests.Count - 2, 2).ToArray());
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AchievementTiersReportTheirPercentAndPassTheTotalToTheNextTier()
	{
		NewPlayerInBattle();
		AchievementManager a = AchievementManager.Instance;
		// Calls with false add their count: seven add up to 7, filling the five-time tier and 7 of
		// 10 = 70% of the next.
		for (int i = 0; i < 7; i++) a.IncrementAchievement(CloudIDs.AchievementIDs.Evolution5times, 1, false);
		Assert.Equal(100, Progress("Evolution5times"));
		Assert.Equal(70, Progress("Evolution10times"));
		// Calls with true give the total: 1 then 2 leaves 2, all of the one-time tier and 2 of 5 =
		// 40% of the next; 120 floors likewise are 120 of 500 = 24%.
		a.IncrementAchievement(CloudIDs.AchievementIDs.Inheritto1times, 1, true);
		a.IncrementAchievement(CloudIDs.AchievementIDs.Inheritto1times, 2, true);
		Assert.Equal(100, Progress("Inheritto1times"));
		Assert.Equal(40, Progress("Inheritto5times"));
		a.IncrementAchievement(CloudIDs.AchievementIDs.arrivedonthe50thfloor, 120, true);
		Assert.Equal(100, Progress("arrivedonthe100thfloor"));
		Assert.Equal(24, Progress("arrivedonthe500thfloor"));
		a.IncrementAchievement(CloudIDs.AchievementIDs.Collect1colleaguesat5Lv, 10, true);
		Assert.Equal(100, Progress("Collect10colleaguesat5Lv"));
		// A total past the last tier must not throw.
		a.IncrementAchievement(CloudIDs.AchievementIDs.Collect1colleaguesat5Lv, 11, true);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void OptionsAreReadBackAsSavedEachOnItsOwn()
	{
		Game.Start(true);
		// Two passes with opposite values; between save and read every option is set the other
		// way, so only what read_option loads can pass. Language 2 reads back as Chinese and 3 as
		// Japanese.
		foreach (bool on in new[] { true, false })
		{
			Define._enablemusic = on; Define._enablesound = !on; Define._enablealarm = on;
			Define._enablespeech = !on; Define._enablequality = on; Define._language = on ? 2 : 3;
			Define.Instance.save_option();
			Define._enablemusic = Define._enablealarm = Define._enablequality = !on;
			Define._enablesound = Define._enablespeech = on; Define._language = 0;
			Define.Instance.read_option();
			Assert.Equal(new[] { on, !on, on, !on, on }, new[] { Define._enablemusic, Define._enablesound, Define._enablealarm, Define._enablespeech, Define._enablequality });
			Assert.Equal(on ? "Chinese" : "Japanese", Localization.language);
		}
	}
}
