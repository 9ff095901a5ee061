// The prefabs and panels that the code loads with Resources.Load, and the drop items and hit effects the
// GameRuns scene refers to: the scripts on them, arrays, tags, ids and animation clips with their events. No art.
using System;
using System.Collections.Generic;
using UnityEngine;
using EasyMotion2D;

public static partial class AssetTable
{
	static void RegisterPrefabs()
	{
		// Paths under these prefixes are registered with a type instead of a builder.
		Host.Placeholders["Texture/"] = typeof(Texture2D);
		Host.Placeholders["Sound/"] = typeof(AudioClip);
		Host.Placeholders["Shader/"] = typeof(Shader);

		// the player (its body is Prefabs/Player00), one body per evolution row, the enemies of the enemy table, the colleagues
		Host.Prefabs["Prefabs/Player"] = Player;
		for (int k = 0; k < StaticData.EvolutionData.Instance.GetArrEvolution.Count; k++)
		{
			// Copied so each builder keeps its own row; a lambda capturing k would see the loop's
			// final value, which is the row count.
			int lv = k;
			// Row k is built as "Prefabs/PlayerKK", for example row 3 as "Prefabs/Player03", with
			// clips Char03*.
			Host.Prefabs["Prefabs/Player" + lv.ToString("D2")] = () => PlayerBody(Obj("Player" + lv.ToString("D2")), lv);
		}
		foreach (StaticData.iEnemy e in StaticData.EnemyData.Instance.GetArrEnemy.Values)
		{
			Host.Prefabs["Prefabs/" + e.AssetID] = () => Enemy(e);
		}
		foreach (StaticData.iColleague c in StaticData.ColleagueData.Instance.GetArrColleague)
		{
			// Colleague ids start at 1, so id 1 gives "00": Colleague00 and Army00ef.
			string nn = (c.ID - 1).ToString("D2");
			Host.Prefabs["Prefabs/Colleague" + nn] = () => Colleague(nn);
			Host.Prefabs["Prefabs/Army" + nn + "ef"] = () => { GameObject go = Obj("Army" + nn + "ef"); Add<GBullet>(go); return go; };
		}

		// landscapes, found again by their tag and name
		foreach (string name in new string[] { "LandscapeBoss", "Landscape00", "Landscape01", "Landscape02", "Landscape03" })
		{
			Host.Prefabs["Prefabs/" + name] = () => Obj(name, null, "Landscape");
		}

		// drop items (GameRuns.m_obItem*, m_obQuest): tagged ItemObject, touched through their BoxCollider
		ItemPrefab<GItemCoin>("ItemCoin");
		ItemPrefab<GItemSeal>("ItemSeal");
		ItemPrefab<GItemStone>("ItemStone");
		ItemPrefab<GItemAccessory>("ItemAccessory");
		// Seven soul kinds, ItemSoul00 to ItemSoul06; GameRuns fills an array of the same length
		// from these keys.
		for (int i = 0; i < 7; i++)
			ItemPrefab<GItemSoul>("ItemSoul" + i.ToString("D2"));
		// Only quests with MainType 1 get an item, the same filter BuildGameRuns uses, so every
		// key it asks for exists.
		foreach (KeyValuePair<int, StaticData.iQuest> q in StaticData.QuestData.Instance.GetArrQuest)
			if (q.Value.MainType == 1)
				ItemPrefab<GItemQuest>("ItemQuest" + q.Key.ToString("D2"));

		// effects played once by OnceAnimation: length, time of its event (OnceAnimationEvent, onEventAnimation)
		foreach (string n in new string[] { "Lvupef", "Missef", "Herodamage", "Potionef", "BuffEft", "Army00skill", "Army01skill",
			"Army01SkillEft", "Army04skill", "Hitef00", "Hitef01", "Hitef02" })
			EffectPrefab(n, 0.8f, -1f, false);
		foreach (string n in new string[] { "Title_eng", "Title_kor", "Title_chn", "Title_jap" })
			EffectPrefab(n, 3f, -1f, false);
		EffectPrefab("EvolutionEF", 2f, 1.5f, false);
		EffectPrefab("Army12skill", 1.2f, 0.8f, false);
		EffectPrefab("Army11skill", 1f, 0.5f, false);
		// Looping effects never end by themselves; the owner has to remove them.
		EffectPrefab("Shopbuff00", 1f, -1f, true);		// removed by GPlayer when the buff ends
		EffectPrefab("Army11skill01", 1f, -1f, true);	// the swoon mark, removed with its enemy

		// panels (GameRuns.CreatePanel): the panel script on the root; other references are placeholders
		PanelPrefab<UIPanelQuestComfirm>("PanelQuestComfirm", null);
		PanelPrefab<UIPanelMessageBox>("PanelMessageBox", null);
		PanelPrefab<UIPanelRebirthAsk>("PanelRebirthAsk", null);
		PanelPrefab<UIPanelStateShow>("PanelStateShow", null);
		PanelPrefab<UIPanelSummonResult>("PanelSummonResult", null);
		PanelPrefab<UIPanelAccessory>("PanelAccessory", AccessoryPanel);
		PanelPrefab<UIPanelAccessoryMixResult>("PanelAccessoryMixResult", null);
		PanelPrefab<UIPanelAccessoryMix>("PanelAccessoryMix", MixPanel);
		PanelPrefab<UIPanelInvenAddAsk>("PanelInvenAddAsk", null);
		PanelPrefab<UIPanelPause>("PanelPause", PausePanel);
		PanelPrefab<UIPanelColleagueState>("PanelColleagueState", null);
		PanelPrefab<UIPanelBasic>("PanelLoading", null);
		PanelPrefab<UIPanelVideoResult>("PanelVideoResult", null);
		PanelPrefab<UIPanelLanguage>("PanelLanguage", null);
		PanelPrefab<UIPanelMoreGame>("PanelMoreGame", p => p.m_contents = Add<UIPanelMoreGameContents>(Hidden(Obj("m_contents", p.gameObject))));
		PanelPrefab<UIPanelReviewAsk>("PanelReviewAsk", null);
	}

	// Prefabs/Player: GPlayer, its body (the evolution 0 body) as the child "Content"
	static GameObject Player()
	{
		GameObject go = Obj("Player");
		go.transform.localPosition = new Vector3(-475f, GameRuns.FLOOR, 0f);	// the start point GPlayer.Initialize uses
		// The body is evolution 0 on the child "Content"; m_anim is that child's SpriteAnimation,
		// not one on the root.
		Add<GPlayer>(go).m_anim = PlayerBody(Obj("Content", go), 0).GetComponent<SpriteAnimation>();
		return go;
	}

	// Prefabs/PlayerNN: the clips GPlayer plays (GetAnimString): CharNN idle, move, attack00..02, skill00, die.
	// die holds its last pose (ClampForever, so GPlayer does not replay it): EndDied once, at its end.
	static GameObject PlayerBody(GameObject go, int lv)
	{
		string c = "Char" + lv.ToString("D2");
		SpriteAnimation a = Body(go, c + "idle", c + "move");
		for (int i = 0; i < 3; i++)
			SpriteClip(a, c + "attack" + i.ToString("D2"), 0.8f, false, 0.4f, "StartAttack", 0.8f, "EndAttack");
		SpriteClip(a, c + "skill00", 1.2f, false, 0.6f, "StartAttack", 1.2f, "EndAttack");
		SpriteClip(a, c + "die", 1f, false, 1f, "EndDied").wrapMode = WrapMode.ClampForever;
		return go;
	}

	// an enemy prefab: GEnemy with its table id; clips <3-char prefix>idle (the default), damage, die (EndDie at its end);
	// the image size (GEnemy.GetRect) grows with the class: normal, middle boss, big boss
	static GameObject Enemy(StaticData.iEnemy e)
	{
		GameObject go = Obj(e.AssetID);
		go.transform.localPosition = new Vector3(720f, GameRuns.FLOOR, 0f);
		// The prefix uses the last two digits of the id: id 1203 gives "M03", so ids 103 and 203
		// share clip names.
		string c = "M" + (e.ID % 100).ToString("D2");
		SpriteAnimation a = Body(go);
		// Type 0, 1 and 2 give 200, 260 and 320 pixels.
		float size = 200f + 60f * e.Type;
		// This needs the new clip to hold at least two sub-components, the second with a key
		// frame; otherwise the indexing throws.
		SpriteClip(a, c + "idle", 1f, true).subComponents[1].keyFrames[0].sprite.linkedImageRect = new Rect(0f, 0f, size, size);
		SpriteClip(a, c + "damage", 0.3f, false);
		SpriteClip(a, c + "die", 1f, false, 1f, "EndDie").wrapMode = WrapMode.ClampForever;
		GEnemy g = Add<GEnemy>(go);
		g.m_anim = a;
		Set(g, "m_idnr", e.ID);
		Null(g, "m_obEffet");
		return go;
	}

	// Prefabs/ColleagueNN: GColleague and its clips ArmyNN idle, move, attack (StartAttack fires the bullet)
	static GameObject Colleague(string nn)
	{
		GameObject go = Obj("Colleague" + nn);
		string c = "Army" + nn;
		SpriteAnimation a = Body(go, c + "idle", c + "move");
		SpriteClip(a, c + "attack", 1f, false, 0.5f, "StartAttack", 1f, "EndAttack");
		Add<GColleague>(go).m_anim = a;
		return go;
	}

	// a SpriteAnimation and its SpriteRenderer; the looping clips first (the first one is the default)
	static SpriteAnimation Body(GameObject go, params string[] loops)
	{
		Add<EasyMotion2D.SpriteRenderer>(go);
		SpriteAnimation a = Add<SpriteAnimation>(go);
		foreach (string n in loops)
			SpriteClip(a, n, 1f, true);
		return a;
	}

	// a clip with its events as (time, function) pairs
	static SpriteAnimationClip SpriteClip(SpriteAnimation a, string name, float length, bool loop, params object[] events)
	{
		SpriteAnimationClip c = new SpriteAnimationClip(name, length, loop);
		a.AddClip(c);
		// Events come as (float, string) pairs. An odd count throws on the missing name, and the
		// unboxing cast needs a real float, so write 1f, not 1 or 1.0.
		for (int i = 0; i < events.Length; i += 2)
			c.AddEvent((float)events[i], (string)events[i + 1]);
		return c;
	}

	static void ItemPrefab<T>(string name) where T : GItemObject
	{
		Host.Prefabs["Prefabs/" + name] = () =>
		{
			// The tag is what Program.Touch searches for; the BoxCollider is what gets touched.
			GameObject go = Obj(name, null, "ItemObject");
			Add<T>(go);
			Add<BoxCollider>(go);
			// The clip loops every 0.5 s and fires EndAnimation at its end on each pass.
			SpriteClip(Add<SpriteAnimation>(go), name, 0.5f, true, 0.5f, "EndAnimation");
			return go;
		};
	}

	// OnceAnimation plays the Animation's default clip; OnAnimationEvent at `ev` (none below 0); a looping one stays
	static void EffectPrefab(string name, float length, float ev, bool loop)
	{
		Host.Prefabs["Prefabs/" + name] = () =>
		{
			GameObject go = Obj(name);
			Null(Add<OnceAnimation>(go), "m_obFollowObject");
			// A clip that does not loop plays with WrapMode.Default.
			AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Default };
			// A negative ev means the clip has no event.
			if (ev >= 0f)
				clip.AddEvent(new AnimationEvent { time = ev, functionName = "OnAnimationEvent" });
			Add<Animation>(go).clip = clip;
			return go;
		};
	}

	static void PanelPrefab<T>(string name, Action<T> more) where T : UIPanelBasic
	{
		// Panels live under "Panel/", unlike the other prefabs under "Prefabs/".
		Host.Prefabs["Panel/" + name] = () =>
		{
			GameObject go = Obj(name);
			T p = Add<T>(go);
			if (more != null)
				more(p);
			return go;
		};
	}

	// the option marks the panel shows and hides, as words in place of their art
	static void PausePanel(UIPanelPause p)
	{
		// Pairs of field name and label text: even entries name the field, odd ones hold what the
		// label shows.
		string[] marks = { "m_obAlarmOff", "Alarm OFF", "m_obSpeechOff", "Speech OFF", "m_obQualityArrow0", "Quality LOW", "m_obQualityArrow1", "Quality HIGH" };
		for (int i = 0; i < marks.Length; i += 2)
		{
			UILabel l = Label(marks[i], p.gameObject);
			l.text = marks[i + 1];
			Set(p, marks[i], l.gameObject);
		}
	}

	// the bag: 4 gacha buttons, 6 grade marks and 6 buff lines (grades 1..6), the recycled list of UIPanelAccessoryContent cells
	static void AccessoryPanel(UIPanelAccessory p)
	{
		GameObject info = Obj("m_obItemInfo", p.gameObject);
		GameObject[] gacha = new GameObject[4], grade = new GameObject[6];
		UILabel[] lines = new UILabel[6];
		// One loop builds all three lists; only its first four passes add gacha buttons.
		for (int i = 0; i < 6; i++)
		{
			if (i < 4)
				gacha[i] = Obj("m_btnGacha" + i, p.gameObject);
			grade[i] = Obj("Grade" + i, info);
			lines[i] = Label("Info" + i, info);
		}
		Set(p, "m_obItemInfo", info);
		Set(p, "m_btnGacha", gacha);
		Set(p, "m_obGrade", grade);
		Set(p, "m_strItemInfo", lines);
		Set(p, "m_strItemName", Label("m_strItemName", info));
		UIScrollViewRecycle list = Add<UIScrollViewRecycle>(Obj("m_scrollView", p.gameObject));
		UIPanelAccessoryContent cell = Add<UIPanelAccessoryContent>(Hidden(Obj("Cell", list.gameObject)));
		// The cell's type array holds the item slot at index 0 and the "Add" object at index 1.
		GameObject item = Obj("Item", cell.gameObject), enable = Obj("m_obEnable", item);	// a bag slot (its grade shown when it holds an item)
		Set(cell, "m_obType", new GameObject[] { item, Obj("Add", cell.gameObject) });		// or the "add slots" cell
		Set(cell, "m_obEnable", enable);
		Set(cell, "m_strGrade", Label("m_strGrade", enable));
		foreach (string f in new string[] { "m_obCheck", "m_obFocus", "m_obNew" })
			Set(cell, f, Obj(f, item));
		list.m_template = cell;
		Set(p, "m_scrollView", list);
	}

	// the mix: 5 material slots, the grid and its hidden row template (UIPanelAccessoryMixContent)
	static void MixPanel(UIPanelAccessoryMix p)
	{
		ItemSlot[] slots = new ItemSlot[5];
		for (int i = 0; i < 5; i++)
			slots[i] = Add<ItemSlot>(Obj("Slot" + i, p.gameObject));
		Set(p, "m_slotMaterial", slots);
		Set(p, "m_grid", Add<UIGrid>(Obj("m_grid", p.gameObject)));
		Set(p, "m_obContent", Add<UIPanelAccessoryMixContent>(Hidden(Obj("m_obContent", p.gameObject))).gameObject);
	}
}
