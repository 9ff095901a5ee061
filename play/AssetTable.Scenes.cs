// The four scenes the code loads (GameLogo, GamePrologue, GameRuns, GameEnding): objects, scripts, arrays, tags and values
// that the scripts read. Serialized references left null here get placeholders (a child named after the field).
using System.Collections.Generic;
using UnityEngine;

public static partial class AssetTable
{
	/// <summary>
	/// Each entry maps a scene name to the delegate that builds its objects; GameRuns takes the
	/// method group BuildGameRuns, and the other three build inline.
	/// </summary>
	static void RegisterScenes()
	{
		Host.Scenes["GameLogo"] = () =>
		{
			GameLogo logo = Add<GameLogo>(Obj("GameLogo"));
			// The GameLogo camera is tagged MainCamera, and the array holds only this one camera.
			logo.m_cameras = new Camera[] { Add<Camera>(Obj("Camera", null, "MainCamera")) };
			logo.m_audioClips = Sounds("logo");
			// The AdMob child starts hidden under the logo object, and AdMobManager is then added
			// to that hidden object.
			logo.m_objAdmob = Hidden(Obj("AdMob", logo.gameObject));
			Add<AdMobManager>(logo.m_objAdmob);
		};
		// The prologue has five steps, Step00 to Step04, with the "prologue" bgm; the ending below
		// has three, Step00 to Step02.
		Host.Scenes["GamePrologue"] = () => StoryScene(Add<GamePrologue>(Obj("GamePrologue")), 5, "prologue");
		Host.Scenes["GameEnding"] = () => StoryScene(Add<GameEnding>(Obj("GameEnding")), 3, "ending");
		Host.Scenes["GameRuns"] = BuildGameRuns;
	}

	// GamePrologue and GameEnding: steps (the first shown), a Next button, the fade sprite (hidden until Next)
	static void StoryScene(GameBasic scene, int steps, string bgm)
	{
		// One object serves as the UI camera and as the parent of every step, button and fade
		// sprite; it is tagged MainCamera.
		GameObject ui = Obj("Camera", Obj("UI Root"), "MainCamera");
		GameObject[] step = new GameObject[steps];
		// Only step 0 starts visible; every later step is created hidden.
		for (int i = 0; i < steps; i++)
			step[i] = i == 0 ? Obj("Step00", ui) : Hidden(Obj("Step" + i.ToString("D2"), ui));
		Set(scene, "m_cameras", new Camera[] { Add<Camera>(ui) });
		Set(scene, "m_obStep", step);
		Set(scene, "m_btnNext", Obj("m_btnNext", ui));
		// The bgm is an AudioClip with only its name set.
		Set(scene, "m_bgm", new AudioClip { name = bgm });
		Set(scene, "m_fadeground", Add<UISprite>(Hidden(Obj("m_fadeground", ui))));
	}

	/// <summary>
	/// Builds the GameRuns scene in this order: the GameRuns object, the managers and cameras, then
	/// the prefab references, and last the UI panels under the UI camera.
	/// </summary>
	static void BuildGameRuns()
	{
		// created first: GameRuns.Awake reads the save, its Start builds enemy and player before the UI starts
		GameRuns runs = Add<GameRuns>(Obj("GameRuns"));
		Add<AchievementManager>(Obj("AchievementManager"));
		// Each layer camera gets a tag equal to its own name.
		Add<Camera>(Obj("CameraLayer0", null, "CameraLayer0"));
		Add<Camera>(Obj("CameraLayer1", null, "CameraLayer1"));
		Camera uiCam = Add<Camera>(Obj("Camera", Obj("UI Root"), "MainCamera"));
		GameObject ui = uiCam.gameObject;

		// m_camera holds the UI camera alone; the two layer cameras are not stored on GameRuns.
		runs.m_camera = new Camera[] { uiCam };
		// One name-only clip per name, in the order listed.
		runs.m_audioClips = Sounds("attack00", "attack01", "attack02", "damage00", "supercriti", "skill_hero",
			"button_none", "button_skill", "button_upgrade", "draw", "drop_coin", "drop_holystone", "evolution", "inherit",
			"quest", "quest_coin", "sell", "step01", "skill_army00", "skill_army01", "skill_army04", "skill_army07",
			"skill_army11", "skill_army12", "take_coin", "take_soul", "take_item", "enemydie", "bossdie");
		// Two render mode settings, AlphaBlend first and Additive second.
		runs.m_alphaBlendMode = new EasyMotion2D.SpriteRenderModeSetting[] {
			new EasyMotion2D.SpriteRenderModeSetting { name = "AlphaBlend" }, new EasyMotion2D.SpriteRenderModeSetting { name = "Additive" } };
		// drop items and hit effects are prefabs (play/AssetTable.Prefabs.cs)
		runs.m_obItemCoin = Prefab("Prefabs/ItemCoin");
		runs.m_obItemSeal = Prefab("Prefabs/ItemSeal");
		runs.m_obItemStone = Prefab("Prefabs/ItemStone");
		runs.m_obAccessory = Prefab("Prefabs/ItemAccessory");
		// These seven paths, ItemSoul00 to ItemSoul06, match the seven soul items that
		// RegisterPrefabs registers. Prefab returns null for a path whose load is not a
		// GameObject.
		runs.m_obItemSoul = new GameObject[7];
		for (int i = 0; i < 7; i++) runs.m_obItemSoul[i] = Prefab("Prefabs/ItemSoul" + i.ToString("D2"));
		// The three hit effects, Hitef00 to Hitef02, are the ones EffectPrefab registers with
		// length 0.8 and no event.
		runs.m_obHitef = new GameObject[3];
		for (int i = 0; i < 3; i++) runs.m_obHitef[i] = Prefab("Prefabs/Hitef" + i.ToString("D2"));
		List<GameObject> quests = new List<GameObject>();
		// This uses the same MainType == 1 filter as RegisterPrefabs, so every path loaded here
		// has a registered builder. The array follows the dictionary's enumeration order.
		foreach (KeyValuePair<int, StaticData.iQuest> q in StaticData.QuestData.Instance.GetArrQuest)
			if (q.Value.MainType == 1) quests.Add(Prefab("Prefabs/ItemQuest" + q.Key.ToString("D2")));
		runs.m_obQuest = quests.ToArray();

		// Only the main panel is stored on GameRuns; the effect, foreground and balloon panels are
		// just created under the UI camera.
		runs.m_panelMain = PanelMain(ui);
		PanelEffect(ui);
		PanelForeground(ui);
		SpeechBalloon(ui);
	}

	static UIPanelMain PanelMain(GameObject ui)
	{
		GameObject go = Obj("PanelMain", ui);
		UIPanelMain main = Add<UIPanelMain>(go);

		string[] tabs = { "Quest", "Evolution", "Ability", "Colleague", "Shop" };
		// Both arrays are sized by eContentsType.Count, while tabs holds five names, so a Count
		// above 5 would throw in the loop.
		GameObject[] tab = new GameObject[(int)UIPanelMain.eContentsType.Count];
		UIScrollView[] list = new UIScrollView[(int)UIPanelMain.eContentsType.Count];
		for (int i = 0; i < (int)UIPanelMain.eContentsType.Count; i++)
		{
			// Only the Quest tab gets a tag, QuestPosition.
			tab[i] = Obj("Tab" + tabs[i], go, i == (int)UIPanelMain.eContentsType.Quest ? "QuestPosition" : null);
			GameObject listObj = Obj("List" + tabs[i], go);
			// Only the first list starts active; every other list is deactivated.
			if (i > 0) listObj.SetActive(false);
			list[i] = Add<UIScrollView>(listObj);
			UIPanelMainList ml = Add<UIPanelMainList>(listObj);
			Set(ml, "m_type", (UIPanelMain.eContentsType)i);
			GameObject grid = Obj("Grid", listObj);
			Set(ml, "m_grid", Add<UIGrid>(grid));
			// Every tab except Colleague has m_teamEditor nulled; the Colleague tab sets it
			// further down to the TeamEditor it builds.
			if (i != (int)UIPanelMain.eContentsType.Colleague) Null(ml, "m_teamEditor");
			// The Evolution tab has no row template. Its four fixed rows go straight into the
			// grid, and continue skips the hidden Row below.
			if (i == (int)UIPanelMain.eContentsType.Evolution) { Null(ml, "m_obListChild"); EvolutionRows(grid); continue; }
			// For the other tabs the Row is a hidden template, and the tab's row builder adds its
			// content script to it.
			GameObject row = Hidden(Obj("Row", listObj));
			Set(ml, "m_obListChild", row);
			if (i == (int)UIPanelMain.eContentsType.Quest) QuestRow(row);
			else if (i == (int)UIPanelMain.eContentsType.Abillity) AbilityRow(row);
			else if (i == (int)UIPanelMain.eContentsType.Colleague) { ColleagueRow(row); Set(ml, "m_teamEditor", TeamEditor(listObj)); }
			else ShopRow(row);
		}
		Set(main, "m_btnTab", tab);
		Set(main, "m_panelList", list);

		// HUD: money, stones, seals (the drop items fly to these tags), floor, player and enemy
		Set(main, "m_strGameMoney", Label("m_strGameMoney", Obj("Gold", go, "GoldPosition")));
		// The Gold, Stone, Seal and accessory button objects carry position tags, and each label
		// is a child of its tagged object.
		Set(main, "m_strStoneNum", Label("m_strStoneNum", Obj("Stone", go, "StonePosition")));
		Set(main, "m_strSealCount", Label("m_strSealCount", Obj("Seal", go, "SealPosition")));
		Set(main, "m_btnAccessory", Obj("m_btnAccessory", go, "AccessoryPosition"));
		// The enemy HP group has its appear animation (0.5 s), a slider and two labels under one
		// parent.
		GameObject enemyHP = Obj("EnemyHP", go);
		Set(main, "m_animEnemyHP", AnimClip(Add<Animation>(enemyHP), "EnemyHPAppear", 0.5f));
		Set(main, "m_sliderEnemyHP", Add<UISlider>(Obj("m_sliderEnemyHP", enemyHP)));
		Set(main, "m_strEnemyHP", Label("m_strEnemyHP", enemyHP));
		Set(main, "m_strEnemyName", Label("m_strEnemyName", enemyHP));

		// shown later by the scripts
		GameObject returnButton = Hidden(Obj("m_btnReturnGame", go));
		// The Arbeit sprite is a child of the hidden return button, so it stays hidden until the
		// button is shown.
		Set(main, "m_btnReturnGame", returnButton);
		Set(main, "m_sprArbeit", Add<UISprite>(Obj("m_sprArbeit", returnButton)));
		Set(main, "m_btnNoticQuest", Hidden(Obj("m_btnNoticQuest", go)));
		main.m_obAccessoryNotic = Hidden(Obj("m_obAccessoryNotic", go));
		main.m_obTouchWall = Hidden(Obj("m_obTouchWall", go));
		main.m_btnQueryInventory = Hidden(Obj("m_btnQueryInventory", go));
		Set(main, "m_obNewQuestNotic", Hidden(Obj("m_obNewQuestNotic", go)));
		Set(main, "m_obHealTutorial", Hidden(Obj("m_obHealTutorial", go)));

		// the offline-gold coin: a hidden template whose clip ends with onEndAnimation
		GameObject coin = Hidden(Obj("ReturnGold", go));
		// ContentReturnCoin sits on the same hidden template as the Animation, whose 0.8 s clip
		// fires onEndAnimation.
		Add<ContentReturnCoin>(coin);
		AnimClip(Add<Animation>(coin), "ReturnGold", 0.8f, "onEndAnimation");
		Set(main, "m_obReturnGold", coin);

		// four colleague skills and the player's action skill
		main.m_obSkill = new UISkillButton[5];
		// Each button gets its own index in m_skillIndex, 0 to 4, plus a progress bar with a
		// remaining-time label under it.
		for (int i = 0; i < 5; i++)
		{
			UISkillButton sk = main.m_obSkill[i] = Add<UISkillButton>(Obj("Skill" + i, go));
			UIProgressBar bar = Add<UIProgressBar>(Obj("m_progressBar", sk.gameObject));
			Set(sk, "m_skillIndex", i);
			Set(sk, "m_progressBar", bar);
			Set(sk, "m_strRemainTime", Label("m_strRemainTime", bar.gameObject));
		}

		// soul gauges for 1, 2 or 3 soul kinds; slot j of the gauge for k kinds is tagged SoulPosition{k}_{j}
		GameObject[] gage = new GameObject[3];
		// Gauge k is named SoulGage{k+1} and has k+1 slots. For example, k = 2 gives SoulGage3
		// with Slot0 to Slot2, tagged SoulPosition3_0 to SoulPosition3_2, and m_slot set to 0, 1
		// and 2.
		for (int k = 0; k < 3; k++)
		{
			gage[k] = Obj("SoulGage" + (k + 1), go);
			for (int j = 0; j <= k; j++)
				Set(Add<UISoulGage>(Obj("Slot" + j, gage[k], "SoulPosition" + (k + 1) + "_" + j)), "m_slot", j);
		}
		Set(main, "m_obSoulGage", gage);

		// The shop buff has three progress bars, created hidden, each with an Icon sprite child;
		// the bars and icons share an index.
		UIShopBuff buff = Add<UIShopBuff>(Obj("ShopBuff", go));
		UIProgressBar[] bars = new UIProgressBar[3];
		UISprite[] icons = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			bars[i] = Add<UIProgressBar>(Hidden(Obj("Buff" + i, buff.gameObject)));
			icons[i] = Add<UISprite>(Obj("Icon", bars[i].gameObject));
		}
		Set(buff, "m_progress", bars);
		Set(buff, "m_Icons", icons);
		main.m_obShopBuff = buff;
		return main;
	}

	/// <summary>
	/// The prize label is a child of the complete button, so it shows and hides with the button.
	/// </summary>
	static void QuestRow(GameObject row)
	{
		UIPanelContentQuest q = Add<UIPanelContentQuest>(row);
		GameObject done = Obj("m_btnComplete", row);
		Set(q, "m_btnComplete", done);
		Set(q, "m_strCompletePrize", Label("m_strCompletePrize", done));
	}

	// the seal cost, its icon and the upgrade point stand on the upgrade button (hidden on the Rebirth row)
	static void AbilityRow(GameObject row)
	{
		UIPanelContentAbility a = Add<UIPanelContentAbility>(row);
		GameObject up = Obj("m_btnUpgrade", row);
		Set(a, "m_btnUpgrade", up);
		Set(a, "m_strSealNum", Label("m_strSealNum", up));
		Set(a, "m_obIcon", Obj("m_obIcon", up));
		Set(a, "m_strUpgradePoint", Label("m_strUpgradePoint", up));
	}

	// cost labels on their buttons; the remaining-time labels shown by the script
	static void ShopRow(GameObject row)
	{
		// The stone and dollar buttons each carry their own cost label as a child.
		UIPanelContentShop s = Add<UIPanelContentShop>(row);
		GameObject stone = Obj("m_btnStone", row);
		Set(s, "m_btnStone", stone);
		Set(s, "m_strStoneCost", Label("m_strStoneCost", stone));
		GameObject dollar = Obj("m_btnDollar", row);
		Set(s, "m_btnDollar", dollar);
		Set(s, "m_strDollarCost", Label("m_strDollarCost", dollar));
		Set(s, "m_strRemainVideoTime", Add<UILabel>(Hidden(Obj("m_strRemainVideoTime", row))));
		Set(s, "m_strRemainBuffTime", Add<UILabel>(Hidden(Obj("m_strRemainBuffTime", row))));
	}

	// the Evolution tab: four rows in the scene (attack, HP, action skill: upgrade buttons; evolution: promotion button)
	static void EvolutionRows(GameObject grid)
	{
		// The rows are named 000 to 003, with m_index equal to their position. Row 3 gets three
		// description labels (m_strDesc0 to m_strDesc2) and rows 0 to 2 get one.
		for (int i = 0; i < 4; i++)
		{
			UIPanelContentEvolution r = Add<UIPanelContentEvolution>(Obj(i.ToString("D3"), grid));
			Set(r, "m_index", i);
			List<UILabel> desc = new List<UILabel>();
			for (int d = 0; d < (i == 3 ? 3 : 1); d++) desc.Add(Label("m_strDesc" + d, r.gameObject));
			Set(r, "m_strDesc", desc.ToArray());
			// Rows 0 to 2 get the ext upgrade button and its label, with the evolution fields
			// nulled. Row 3 has its upgrade fields nulled instead.
			if (i < 3)
			{
				GameObject ext = Obj("m_btnUpgradeExt", r.gameObject);
				Set(r, "m_btnUpgradeExt", ext);
				Set(r, "m_strUpgradeExt", Label("m_strUpgradeExt", ext));
				Null(r, "m_btnEvolution", "m_strPromotion");
			}
			else
				Null(r, "m_btnUpgrade", "m_btnUpgradeExt", "m_strUpgradeExt", "m_strUpgradePoint");
		}
	}

	/// <summary>
	/// The same component type also serves the TeamEditor. The row template nulls the summon
	/// fields, which only the TeamEditor uses.
	/// </summary>
	static void ColleagueRow(GameObject row)
	{
		UIPanelContentColleague c = Add<UIPanelContentColleague>(row);
		Null(c, "m_btnSummon", "m_strSummonCost");
	}

	// the Colleague tab's head: summon button and the four team slots
	static UIPanelContentColleague TeamEditor(GameObject list)
	{
		// The team editor nulls the per-colleague row fields, the reverse of ColleagueRow.
		UIPanelContentColleague c = Add<UIPanelContentColleague>(Obj("TeamEditor", list));
		Null(c, "m_btnUpgrade", "m_btnOutMember", "m_btnGetMember", "m_btnState", "m_strUpgradeCost", "m_texPortrait",
			"m_strName", "m_strDesc1", "m_strDesc2", "m_obIcon", "m_strUpgradeName");
		// Each of the four slots holds a sprite on the slot itself (m_sprSlotCost), a Portrait
		// texture child and a Cost child with its label. Index i is the same slot in all five
		// arrays.
		GameObject[] slot = new GameObject[4], cost = new GameObject[4];
		UISprite[] spr = new UISprite[4];
		UITexture[] tex = new UITexture[4];
		UILabel[] lbl = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			slot[i] = Obj("Slot" + i, c.gameObject);
			spr[i] = Add<UISprite>(slot[i]);
			tex[i] = Add<UITexture>(Obj("Portrait", slot[i]));
			cost[i] = Obj("Cost", slot[i]);
			lbl[i] = Label("m_strTeamCost", cost[i]);
		}
		Set(c, "m_btnSlot", slot);
		Set(c, "m_obSlotCost", cost);
		Set(c, "m_sprSlotCost", spr);
		Set(c, "m_texTeam", tex);
		Set(c, "m_strTeamCost", lbl);
		return c;
	}

	/// <summary>
	/// Each of the four templates is hidden and carries a GEffectContent with an Animation, whose 1
	/// s clip is named after the field, and a label. The field is set to the template object.
	/// </summary>
	static void PanelEffect(GameObject ui)
	{
		GameObject go = Obj("PanelEffect", ui);
		UIPanelEffect fx = Add<UIPanelEffect>(go);
		foreach (string f in new string[] { "m_damage00font52", "m_damage01font58", "m_damage02font58", "m_obGoldGet" })
		{
			GameObject t = Hidden(Obj(f, go));
			GEffectContent e = Add<GEffectContent>(t);
			e.m_anim = AnimClip(Add<Animation>(t), f, 1.0f);
			e.m_strLabel = Label("m_strLabel", t);
			Set(fx, f, t);
		}
		Set(fx, "m_obBosswarning", Hidden(Obj("m_obBosswarning", go)));
		GameObject notic = Hidden(Obj("m_obStageNotic", go));
		Set(fx, "m_obStageNotic", notic);
		Set(fx, "m_strStageNotic", Label("m_strStageNotic", notic));
	}

	/// <summary>
	/// The three fade sprites and all the notices start hidden. The rebirth panel's three labels
	/// sit under the hidden m_obRebirth.
	/// </summary>
	static void PanelForeground(GameObject ui)
	{
		GameObject go = Obj("PanelForeground", ui);
		UIPanelForeground fg = Add<UIPanelForeground>(go);
		foreach (string f in new string[] { "m_fadeBackgroundBlackTop", "m_fadeBackgroundBlack", "m_fadeBackgroundWhite" })
			Set(fg, f, Add<UISprite>(Hidden(Obj(f, go))));
		foreach (string f in new string[] { "m_obNoticQuest", "m_obNoticEvolution", "m_obNoticRebirth", "m_obNoticColleague", "m_obTouchWall" })
			Set(fg, f, Hidden(Obj(f, go)));
		GameObject rebirth = Hidden(Obj("m_obRebirth", go));
		Set(fg, "m_obRebirth", rebirth);
		foreach (string f in new string[] { "m_strRebirth", "m_strGeneration", "m_strTalent" })
			Set(fg, f, Label(f, rebirth));
	}

	/// <summary>
	/// The balloon has two parents, normal first and ext second. The portrait and the Next button
	/// exist only under ext.
	/// </summary>
	static void SpeechBalloon(GameObject ui)
	{
		UISpeechBalloon sb = Add<UISpeechBalloon>(Obj("SpeechBalloon", ui));
		GameObject normal = Obj("Balloon", sb.gameObject), ext = Obj("BalloonExt", sb.gameObject);
		Set(sb, "m_obParent", new GameObject[] { normal, ext });
		Set(sb, "m_sprBack", Add<UISprite>(normal));
		Set(sb, "m_strDesc", Label("m_strDesc", normal));
		Set(sb, "m_sprBackExt", Add<UISprite>(ext));
		Set(sb, "m_strDescExt", Label("m_strDescExt", ext));
		Set(sb, "m_texPortrait", Add<UISprite>(Obj("m_texPortrait", ext)));
		Set(sb, "m_btnNext", Obj("m_btnNext", ext));
	}

	// ---- small builders used by the scenes ----
	static GameObject Prefab(string path) { return Resources.Load(path) as GameObject; }
	/// <summary>
	/// Builds one clip per name, carrying only its name and kept in argument order; no names give
	/// an empty array.
	/// </summary>
	static AudioClip[] Sounds(params string[] names)
	{
		AudioClip[] clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++) clips[i] = new AudioClip { name = names[i] };
		return clips;
	}
}
