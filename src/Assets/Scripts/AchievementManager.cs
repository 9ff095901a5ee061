/*
 * Tracks tiered achievement chains, such as gold collected or floors reached, and reports progress
 * to the Cloud provider. Start registers each tier with its target count and the ID of the next
 * tier, then pulls stored progress from the provider when signed in. IncrementAchievement finds
 * the first unfinished tier in a chain, updates its count, reports a percentage and carries any
 * overflow into the next tier. Instance stays null until Awake has run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using Trollpants.CloudOnce.Internal.TaskMachinery;

public class AchievementManager : MonoBehaviour {

	/// <summary>
	/// One tier: point is the target, current the progress capped at point, complete is 1 once
	/// reached, and child is the next tier's ID or null for the last. Being a struct, every change
	/// must be written back into m_arrAchievement.
	/// </summary>
	struct iAchievement {
		public string idnr;
		public string child;
		public int point;
		public int current;
		public int complete;
	};

	static AchievementManager m_instance;
	public static AchievementManager Instance { get {
			return m_instance;
		}}

	Dictionary<string, iAchievement> m_arrAchievement = new Dictionary<string, iAchievement>();
	/// <summary>
	/// Display labels keyed by achievement ID.
	/// </summary>
	Dictionary<string, string> m_arrName = new Dictionary<string, string>();
	void Awake () {

		m_instance = this;
	}

	// Use this for initialization
	void Start () {
		// Targets are cumulative counts, and each tier names the next as its child, so a chain
		// runs from the smallest target up; a null child ends the chain.
		AddAchievement (Achievements.Collect5000Gold.ID,	5000,		Achievements.Collect10000Gold.ID );
		AddAchievement (Achievements.Collect10000Gold.ID,	10000,		Achievements.Collect100000Gold.ID );
		AddAchievement (Achievements.Collect100000Gold.ID,	100000,		Achievements.Collect1000000Gold.ID );
		AddAchievement (Achievements.Collect1000000Gold.ID,	1000000,	Achievements.Collect10000000Gold.ID );
		AddAchievement (Achievements.Collect10000000Gold.ID,10000000,	null );
		
		m_arrName.Add(Achievements.Collect5000Gold.ID, "5000 gold");
		m_arrName.Add(Achievements.Collect10000Gold.ID, "10000 gold");
		m_arrName.Add(Achievements.Collect100000Gold.ID, "100000 gold");
		m_arrName.Add(Achievements.Collect1000000Gold.ID, "1000000 gold");
		m_arrName.Add(Achievements.Collect10000000Gold.ID, "10000000 gold");
		
		AddAchievement (Achievements.arrivedonthe50thfloor.ID,	50,		Achievements.arrivedonthe100thfloor.ID );
		AddAchievement (Achievements.arrivedonthe100thfloor.ID, 100,	Achievements.arrivedonthe500thfloor.ID );
		AddAchievement (Achievements.arrivedonthe500thfloor.ID,	500,	Achievements.arrivedonthe1000thfloor.ID );
		AddAchievement (Achievements.arrivedonthe1000thfloor.ID,1000,	Achievements.arrivedonthe3000thfloor.ID );
		AddAchievement (Achievements.arrivedonthe3000thfloor.ID,3000,	null );
		
		m_arrName.Add(Achievements.arrivedonthe50thfloor.ID, "50th floor");
		m_arrName.Add(Achievements.arrivedonthe100thfloor.ID, "100th floor");
		m_arrName.Add(Achievements.arrivedonthe500thfloor.ID, "500th floor");
		m_arrName.Add(Achievements.arrivedonthe1000thfloor.ID, "100th floor");
		m_arrName.Add(Achievements.arrivedonthe3000thfloor.ID, "300th floor");
		
		AddAchievement (Achievements.Inheritto1times.ID,	1, 	Achievements.Inheritto5times.ID );
		AddAchievement (Achievements.Inheritto5times.ID,	5,	Achievements.Inheritto10times.ID );
		AddAchievement (Achievements.Inheritto10times.ID,	10,	Achievements.Inheritto30times.ID );
		AddAchievement (Achievements.Inheritto30times.ID,	30,	Achievements.Inheritto100times.ID );
		AddAchievement (Achievements.Inheritto100times.ID,	100, null );
		
		m_arrName.Add(Achievements.Inheritto1times.ID, "inherit 1");
		m_arrName.Add(Achievements.Inheritto5times.ID, "inherit 5");
		m_arrName.Add(Achievements.Inheritto10times.ID, "inherit 10");
		m_arrName.Add(Achievements.Inheritto30times.ID, "inherit 30");
		m_arrName.Add(Achievements.Inheritto100times.ID, "inherit 100");
		
		AddAchievement (Achievements.Evolution5times.ID,	5,		Achievements.Evolution10times.ID );
		AddAchievement (Achievements.Evolution10times.ID,	10,		Achievements.Evolution30times.ID );
		AddAchievement (Achievements.Evolution30times.ID,	30,		Achievements.Evolution100times.ID );
		AddAchievement (Achievements.Evolution100times.ID,	100,	null );
		
		m_arrName.Add(Achievements.Evolution5times.ID, "Evolution 5");
		m_arrName.Add(Achievements.Evolution10times.ID, "Evolution 10");
		m_arrName.Add(Achievements.Evolution30times.ID, "Evolution 30");
		m_arrName.Add(Achievements.Evolution100times.ID, "Evolution 100");
		
		AddAchievement (Achievements.Dieonetime.ID,		1,		Achievements.Diefivetimes.ID );
		AddAchievement (Achievements.Diefivetimes.ID,	5,		Achievements.Dietentimes.ID );
		AddAchievement (Achievements.Dietentimes.ID,	10,		Achievements.Die30times.ID );
		AddAchievement (Achievements.Die30times.ID,		30,		Achievements.Die100times.ID );
		AddAchievement (Achievements.Die100times.ID,	100,	null );
		
		m_arrName.Add(Achievements.Dieonetime.ID, "Die 1");
		m_arrName.Add(Achievements.Diefivetimes.ID, "Die 5");
		m_arrName.Add(Achievements.Dietentimes.ID, "Die 10");
		m_arrName.Add(Achievements.Die30times.ID, "Die 30");
		m_arrName.Add(Achievements.Die100times.ID, "Die 100");
		
		AddAchievement (Achievements.colleagues2tocollect.ID,	2,	Achievements.colleagues5tocollect.ID );
		AddAchievement (Achievements.colleagues5tocollect.ID,	5,	Achievements.colleagues10tocollect.ID );
		AddAchievement (Achievements.colleagues10tocollect.ID,	10,	Achievements.colleagues15tocollect.ID );
		AddAchievement (Achievements.colleagues15tocollect.ID,	15,	null );
		
		m_arrName.Add(Achievements.colleagues2tocollect.ID, "2 colleagues collect");
		m_arrName.Add(Achievements.colleagues5tocollect.ID, "5 colleagues collect");
		m_arrName.Add(Achievements.colleagues10tocollect.ID, "10 colleagues collect");
		m_arrName.Add(Achievements.colleagues15tocollect.ID, "15 colleagues collect");
		
		
		AddAchievement (Achievements.Collect1colleaguesat5Lv.ID,	1,	Achievements.Collect3colleaguesat5Lv.ID );
		AddAchievement (Achievements.Collect3colleaguesat5Lv.ID,	3,	Achievements.Collect10colleaguesat5Lv.ID );
		AddAchievement (Achievements.Collect10colleaguesat5Lv.ID,	10,	null );
		
		m_arrName.Add(Achievements.Collect1colleaguesat5Lv.ID, "Collect 1 Lv5 Army");
		m_arrName.Add(Achievements.Collect3colleaguesat5Lv.ID, "Collect 5 Lv5 Army");
		m_arrName.Add(Achievements.Collect10colleaguesat5Lv.ID, "Collect 10 Lv5 Army");

		LoadAchievementFromHost();
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate ID, so each tier can be registered only once.
	/// </summary>
	void AddAchievement(string strID, int end, string child) {
		iAchievement achievement = new iAchievement();
		achievement.idnr = strID;
		achievement.point = end;
		achievement.child = child;
		achievement.current = 0;
		achievement.complete = 0;
		m_arrAchievement.Add(strID, achievement);
	}

	/// <summary>
	/// Updates are dropped while not signed in. With isSet false, addpoint is added to current;
	/// with isSet true it replaces current, which suits a running total.
	/// </summary>
	public void IncrementAchievement (string idnr, int addpoint, bool isSet = false) {

		if(!Cloud.Provider.IsSignedIn) return;

		if(idnr == null || !m_arrAchievement.ContainsKey(idnr))	return;

		iAchievement entry = m_arrAchievement[idnr];
		// Follows child links while the current tier is complete, stopping at a tier with no
		// child; if that last tier is complete too, nothing below runs.
		while (entry.complete > 0) {
			if(entry.child != null && m_arrAchievement.ContainsKey(entry.child)) {
				entry = m_arrAchievement[entry.child];
			}

			if(entry.child == null || entry.child.Length <= 1){
				break;
			}
		}

		if(entry.complete == 0){
			string strnextidnr = string.Empty;
			int nextAddPoint = 0;
			if(isSet == false){
				entry.current += addpoint;
			}else{
				entry.current = addpoint;
			}
			// Overflow moves to the next tier as the capped count plus the remainder, which is the
			// total reached because targets are cumulative. For example, Collect5000Gold at 4000
			// plus 2000 caps at 5000 with 1000 left, and Collect10000Gold then receives 6000.
			if(entry.current >= entry.point) {
				int nRemainPoint = entry.current - entry.point;
				entry.current = entry.point;
				entry.complete = 1;
				m_arrAchievement[entry.idnr] = entry;

				if(entry.child != null && m_arrAchievement.ContainsKey(entry.child)) {
					strnextidnr = entry.child;
					nextAddPoint = nRemainPoint + entry.point;
				}
			}else{
				m_arrAchievement[entry.idnr] = entry;
			}

			// Percent of the target, e.g. 300 of 500 gives 60; the float cast keeps integer
			// division from truncating it to 0.
			double progress = (float)entry.current / entry.point * 100;
			if(entry.complete > 0)
				progress = 100;
			Cloud.Provider.Achievements.IncrementAchievement(entry.idnr, progress);

			// strnextidnr stays empty unless a child took overflow; the recursive call adds rather
			// than sets.
			if(strnextidnr.Length > 2){
				IncrementAchievement(strnextidnr, nextAddPoint);
			}
		}
	}

	/// <summary>
	/// Rebuilds counts from the provider's percentages so later increments resume from them; it
	/// runs once from Start and only when already signed in.
	/// </summary>
	void LoadAchievementFromHost() {

		if(!Cloud.Provider.IsSignedIn) return;

		foreach (var achiev in new List<UnifiedAchievement> {
			Achievements.Collect5000Gold,
			Achievements.Collect10000Gold,
			Achievements.Collect100000Gold,
			Achievements.Collect1000000Gold,
			Achievements.Collect10000000Gold,
			
			Achievements.arrivedonthe50thfloor,
			Achievements.arrivedonthe100thfloor,
			Achievements.arrivedonthe500thfloor,
			Achievements.arrivedonthe1000thfloor,
			Achievements.arrivedonthe3000thfloor,
			
			Achievements.Inheritto1times,
			Achievements.Inheritto5times,
			Achievements.Inheritto10times,
			Achievements.Inheritto30times,
			Achievements.Inheritto100times,
			
			Achievements.Evolution5times,
			Achievements.Evolution10times,
			Achievements.Evolution30times,
			Achievements.Evolution100times,
			
			Achievements.Dieonetime,
			Achievements.Diefivetimes,
			Achievements.Dietentimes,
			Achievements.Die30times,
			Achievements.Die100times,

			Achievements.colleagues2tocollect,
			Achievements.colleagues5tocollect,
			Achievements.colleagues10tocollect,
			Achievements.colleagues15tocollect,
			
			Achievements.Collect1colleaguesat5Lv,
			Achievements.Collect3colleaguesat5Lv,
			Achievements.Collect10colleaguesat5Lv
		})
		{
			if(m_arrAchievement.ContainsKey(achiev.ID)){
				iAchievement entry = m_arrAchievement[achiev.ID];
				entry.current = GetProgress(entry, (float)achiev.Progress);
				entry.complete = achiev.Progress >= 100 ? 1 : 0;

				m_arrAchievement[achiev.ID] = entry;
			}
		}
	}

	/// <summary>
	/// Turns a percentage back into a count, e.g. 40 percent of a 500 target gives round(500 * 0.4)
	/// = 200.
	/// </summary>
	int GetProgress(iAchievement db, float progress) {
		return Mathf.RoundToInt(db.point * (progress * 0.01f));
	}
}
