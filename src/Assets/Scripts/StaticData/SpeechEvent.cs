// Narration events (Data/SpeechEvent): the first matching row goes to UISpeechBalloon.AddExternSpeech;
// rows marked Once fire a single time (remembered in PlayerPrefs "SpeechEvent<ID>").
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
	public class SpeechEvent
	{
		static SpeechEvent _instance;
		public static SpeechEvent Instance { get { if(_instance == null) _instance = new SpeechEvent(); return _instance; } }

		List<iSpeechEvent> m_arrEvent = new List<iSpeechEvent>();

		SpeechEvent() {
			foreach(XmlRow r in XmlRow.Load("SpeechEvent")) {
				iSpeechEvent d = new iSpeechEvent();
				d.ID		= r.Int("ID");
				d.EventType	= r.Str("EventType");
				d.Param		= r.Int("Param");
				d.Once		= r.Int("Once") != 0;
				d.Pattern	= r.Str("Pattern");
				m_arrEvent.Add(d);
			}
		}

		public void CheckEvolutionEvent(int evolutionLv) {
			// Only evolution checks pass true, which is handed on to AddExternSpeech.
			Check("Evolution", evolutionLv, true);
		}

		public void CheckHealthPointEvent() {
			Check("HealthPoint", 0, false);
		}

		public void CheckFirstStageEnterEvent(int stage) {
			Check("FirstStage", stage, false);
		}

		public void CheckDiedEvent() {
			Check("Died", 0, false);
		}

		public void CheckAfterRebirthEvent() {
			Check("AfterRebirth", 0, false);
		}

		/// <summary>
		/// At most one speech plays per call, because rows are tried in file order and the first
		/// with a matching EventType and Param wins. With no UISpeechBalloon instance, or with
		/// speech turned off, nothing happens and no Once row is marked.
		/// </summary>
		void Check(string type, int param, bool isEvolution) {
			if(UISpeechBalloon.Instance == null || GameDefine.Define._enablespeech == false) return;
			foreach(iSpeechEvent e in m_arrEvent) {
				if(e.EventType != type || e.Param != param) continue;
				if(e.Once) {
					string key = "SpeechEvent" + e.ID;
					// A Once row that was already shown is skipped and the search goes on, so a
					// later matching row can still play.
					if(PlayerPrefs.HasKey(key)) continue;
					// The row is marked before the speech is handed over; for example, ID 7 sets
					// "SpeechEvent7" to 1.
					PlayerPrefs.SetInt(key, 1);
				}
				UISpeechBalloon.Instance.AddExternSpeech(e, isEvolution);
				return;
			}
		}
	}
}
