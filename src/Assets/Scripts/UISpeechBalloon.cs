/*
 * Queues and shows character speech. Normal and evolution lines appear in a timed bubble that
 * follows the speaker, while tutorial lines appear in a fixed panel with a portrait that stays
 * until the next button is pressed. LateUpdate pulls one queued entry at a time and treats a
 * current timer of zero as idle. Every 40 unpaused seconds it tries to add a random ambient line.
 * Awake publishes the single instance through Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISpeechBalloon : MonoBehaviour {

	static UISpeechBalloon		m_instance;
	public static UISpeechBalloon Instance{  get{return m_instance;}  }

	[SerializeField] GameObject		m_btnNext;
	[SerializeField] GameObject[]	m_obParent;
	[SerializeField] UISprite 		m_sprBack;
	[SerializeField] UILabel		m_strDesc;
	[SerializeField] UISprite 		m_sprBackExt;
	[SerializeField] UILabel		m_strDescExt;
	[SerializeField] UISprite 		m_texPortrait;

	AntiHackInt	m_stoneNo;
	float					m_timerNormal;
	bool					m_isHided;

	List<iSpeech>				m_arrSpeech = new List<iSpeech>();
	iSpeech						m_current;
	List<int>					m_arrNormalSpeech = new List<int>();
	Dictionary<int, int> 		m_arrNormalSpeechPermission = new Dictionary<int, int>();
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	enum eType {
		Normal,
		Evolution,
		Tutorial
	}
	struct iSpeech {
		public string 	desc;
		public float 	timer;
		public int		talker;
		public eType	type;
	}

	void Awake() {
		m_instance = this;

		m_stoneNo = new AntiHackInt(25);
		m_arrNormalSpeechPermission.Add(25, 25);

		GameDefine.Define.Instance.AddClickEventListener(m_btnNext, onClickNext);
	}

	void Start() {
		m_obParent[0].SetActive(false);
		m_obParent[1].SetActive(false);
	}

	void LateUpdate() {
		if(GameDefine.Define._isPause) return;
		// A timer of zero means nothing is showing, and the default struct starts that way.
		if(m_current.timer == 0.0f) {
			if(m_arrSpeech.Count > 0) {
				m_current = m_arrSpeech[0];
				m_arrSpeech.RemoveAt(0);
				if(m_current.type == eType.Normal || m_current.type == eType.Evolution) {
					m_obParent[0].SetActive(true);
					m_obParent[1].SetActive(false);
					m_obParent[0].transform.localScale = m_current.type == eType.Normal ? Vector3.one : new Vector3(1.1f, 1.1f, 1.1f);
					SetPosition();
					m_strDesc.text = m_current.desc;
				} else {
					m_obParent[1].SetActive(true);
					m_obParent[0].SetActive(false);
					m_strDescExt.text = m_current.desc;
					// Tutorial entries keep their timer, so the panel counts as busy until a click
					// sets m_isHided.
					m_isHided = false;
					m_texPortrait.spriteName = m_current.talker == 0 ? "speechimg00" : "speechimg01";
				}
			} 
		} else {
			SetPosition();
			
			bool bClear = false;
			if(m_obParent[0].activeSelf) {
				m_current.timer -= Time.deltaTime;
				if(m_current.timer <= 0.0f) bClear = true;
			} else if(m_obParent[1].activeSelf && m_isHided) {
				m_isHided = false;
				bClear = true;
			}
			if(bClear) {
				m_current.timer = 0.0f;
				m_obParent[0].SetActive(false);
				m_obParent[1].SetActive(false);
			}
		}

		m_timerNormal += Time.deltaTime;
		if(m_timerNormal >= 40.0f) {
			m_timerNormal = 0.0f;
			InvokeNormalSpeech();
		}
	}

	void SetPosition() {
		if(m_current.timer <= 0.0f || m_obParent[0].activeSelf == false) return;

		bool bPlayer = true;
		// Talker 1 is placed on the first colleague when one exists, and otherwise on the player.
		if(m_current.talker == 1 && GameRuns.Instance.GetColleague.Count > 0) {
			bPlayer = false;
		}
		// Maps the speaker from the game camera's viewport into the first UI camera's local space,
		// so the bubble sits over the speaker.
		Vector3 vWorldPos = GPlayer.Instance.GetMainCamera.WorldToViewportPoint(bPlayer ? GPlayer.Instance.transform.localPosition : GameRuns.Instance.GetColleague[0].transform.localPosition);
		vWorldPos = GameRuns.Instance.m_camera[0].ViewportToWorldPoint(vWorldPos);
		vWorldPos = GameRuns.Instance.m_camera[0].transform.InverseTransformPoint(vWorldPos);
		vWorldPos.y -= m_current.talker == 1 ? 30.0f : 0.0f;
		vWorldPos.z = 0.0f;
		if(GPlayer.Instance.healthPoint <= 0) {
			vWorldPos.x -= 190.0f;
			vWorldPos.y -= 50.0f;
		}

		// Clamps x so the bubble does not go past -240 on the left.
		if(vWorldPos.x < -240.0f) vWorldPos.x = -240.0f;
		
		m_obParent[0].transform.localPosition = vWorldPos;
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	void InvokeNormalSpeech() {
		if(GPlayer.Instance.currentState != GPlayer.ePleyType.Battle || GameDefine.Define._enablespeech == false) return;
		if(m_arrSpeech.Count == 0) {
			if(m_arrNormalSpeech.Count <= 0) {
				// Line indexes come from a pool of 28, drawn without repeats and refilled once
				// empty. Indexes without permission are removed without being shown.
				for(int i=0; i<28; ++i) {
					m_arrNormalSpeech.Add(i);
				}
			} 
			int indexSpeech = Random.Range(0, m_arrNormalSpeech.Count);
			if(m_arrNormalSpeechPermission.ContainsKey(m_arrNormalSpeech[indexSpeech])) {
				AddNormalSpeech(Localization.Get(string.Format("NormalSpeech{0:00}", m_arrNormalSpeech[indexSpeech])), false, 5.0f);
				// Two seconds after the stone line, three items of id 3 are added to the drop
				// list, if an enemy exists at that moment.
				if(m_arrNormalSpeech[indexSpeech] == m_stoneNo.Int) Invoke("InvokeSpeechStoneItem", 2.0f);
			}
			m_arrNormalSpeech.RemoveAt(indexSpeech);
		}
	}

	void InvokeSpeechStoneItem() {
		GEnemy enemy = GEnemy.Instance;
		if(enemy != null) {
			for(int i=0; i<3; ++i) GameRuns.Instance.GetDropItem.Add(3);
		}
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public void ClearSpeech() {
		m_arrSpeech.Clear();
		if(m_current.timer > 0.0f) {
			// A showing bubble is cut to 0.01 seconds, so it closes on the next frame through the
			// normal clear path.
			m_current.timer = 0.01f;
		}
		m_timerNormal = 0.0f;
	}
	
	public void AddNormalSpeech(string strSpeech, bool isClearAll, float wTime = 5.0f) {
		if(GameDefine.Define._enablespeech) {
			if(isClearAll) ClearSpeech();
			iSpeech data = new iSpeech();
			data.desc 	= strSpeech;
			data.timer	= wTime;
			data.talker	= 0;
			data.type 	= eType.Normal;
			m_arrSpeech.Add(data);
		}
	}

	public void AddExternSpeech(StaticData.iSpeechEvent speech, bool isEvolution = false) {
		if(GameDefine.Define._enablespeech == false) return;
		// An evolution or tutorial sequence that is already showing is not interrupted, but a
		// normal line is.
		if(m_current.timer > 0.0f && m_current.type > eType.Normal) return;
		
		m_timerNormal = 0.0f;
		m_arrSpeech.Clear();
		// The pattern is talker,index pairs joined by dashes. For example, 0,5-1,12 queues
		// ExtSpeech005 for talker 0 and ExtSpeech012 for talker 1, each for 5 seconds.
		string[] listData = speech.Pattern.Split('-');
		for(int i=0; i<listData.Length; ++i) {
			string[] data = listData[i].Split(',');
			int talker 		= int.Parse(data[0]);
			int speechIndex = int.Parse(data[1]);
			
			iSpeech d = new iSpeech();
			d.desc 	= Localization.Get("ExtSpeech"+speechIndex.ToString("D3"));
			d.timer	= 5.0f;
			d.talker= talker;
			d.type	= isEvolution ? eType.Evolution : eType.Tutorial;
			m_arrSpeech.Add(d);
		}
		if(m_current.timer > 0.0f) {
			m_current.timer = 0.1f;
		}
	}
	
	void onClickNext(GameObject go) {
		m_isHided = true;
	}
}
