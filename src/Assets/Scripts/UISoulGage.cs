/*
 * Shows one of three soul gauges for the next evolution level. initialize reads that level's cost
 * and soul type for this slot and sets the icon and colours. Update then polls the slot's
 * collected count every 0.05 seconds and refreshes the bar, the count label and a particle burst.
 * With no further level the gauge shows MAX, and m_maxcount 0 stops all polling.
 */
using UnityEngine;

public class UISoulGage : MonoBehaviour {

	[SerializeField] UIProgressBar	m_progress;
	[SerializeField] UISprite		m_sprIcon;
	[SerializeField] UILabel		m_strCount;
	[SerializeField] int			m_slot;
	[SerializeField] UISprite		m_foreground;
	[SerializeField] ParticleSystem m_sysParticle;

	int m_lastCount;
	float m_timer;
	int m_maxcount;

	void Awake() {
		// The value -1 means no count has been seen yet, so the first sync plays no particles
		// unless the gauge is already full.
		m_lastCount = -1;
	}

	void Start() {
	}

	void OnEnable() {
		if(m_sysParticle != null) m_sysParticle.Stop();
	}

	public void initialize() {
		// A next level exists only while the current level plus one is a valid index into the
		// evolution table.
		if(GameDefine.Define._evolutionLv.Int+1 < StaticData.EvolutionData.Instance.GetArrEvolution.Count) {
			m_progress.value = 0.0f;
			SetSoulIcon();
			m_strCount.text = string.Format("{0}/{1}", GameDefine.Define._seoulCount.At(m_slot), m_maxcount);
		} else {
			m_maxcount = 0;
			m_progress.value = 1.0f;
			m_strCount.text = "MAX";
		}
		if(m_sysParticle != null) {
			m_sysParticle.Stop();
			m_sysParticle.loop = false;
		}
	}

	void SetSoulIcon() {
		int soulix = 0;
		// The icon suffix is 00 until the bar is full, then 01. initialize sets the bar to 0
		// first, so the icon starts at 00.
		string strBright = m_progress.value < 1.0f ? "00" : "01";

		StaticData.iEvolution currentInfo = StaticData.EvolutionData.Instance.GetArrEvolution[GameDefine.Define._evolutionLv.Int+1];
		if(m_slot == 0) {
			m_maxcount = currentInfo.Soul1Cost;
			// Soul types are 1-based and become 0-based here; for example, type 3 gives the sprite
			// name item_soul02_00.
			soulix = currentInfo.Soul1Type - 1;
			m_sprIcon.spriteName = string.Format("item_soul{0:00}_{1}", soulix, strBright);
		} else if(m_slot == 1) {
			m_maxcount = currentInfo.Soul2Cost;
			soulix = currentInfo.Soul2Type - 1;
			m_sprIcon.spriteName = string.Format("item_soul{0:00}_{1}", soulix, strBright);
		} else {
			m_maxcount = currentInfo.Soul3Cost;
			soulix = currentInfo.Soul3Type - 1;
			m_sprIcon.spriteName = string.Format("item_soul{0:00}_{1}", soulix, strBright);
		}
		m_sprIcon.MakePixelPerfect();

		Color destColor = Color.white;
		// Each soul index gets a bar tint and a particle colour. Any other index keeps the
		// previous tint and gives white particles.
		switch(soulix) {
		case 0: 
			m_foreground.color = new Color(205f/255f, 36f/255f, 36f/255f);
			destColor = new Color(210f/255f, 82f/255f, 82f/255f);
			break;
		case 1: 
			m_foreground.color = new Color(142f/255f, 205f/255f, 36f/255f);
			destColor = new Color(23f/255f, 255f/255f, 0f/255f);
			break;
		case 2: 
			m_foreground.color = new Color(36f/255f, 173f/255f, 205f/255f);
			destColor = new Color(0f/255f, 71f/255f, 240f/255f);
			break;
		case 3: 
			m_foreground.color = new Color(205f/255f, 96f/255f, 36f/255f);
			destColor = new Color(205f/255f, 96f/255f, 36f/255f);
			break;
		case 4: 
			m_foreground.color = new Color(205f/255f, 36f/255f, 172f/255f);
			destColor = new Color(253f/255f, 15f/255f, 207f/255f);
			break;
		case 5: 
			m_foreground.color = new Color(205f/255f, 159f/255f, 36f/255f);
			destColor = new Color(184f/255f, 157f/255f, 86f/255f);
			break;
		case 6: 
			m_foreground.color = new Color(85f/255f, 36f/255f, 205f/255f);
			destColor = new Color(73f/255f, 10f/255f, 230f/255f);
			break;
		}
		if(m_sysParticle != null) m_sysParticle.startColor = destColor;
	}

	void Update () {
		if(m_maxcount == 0) return;

		m_timer += Time.deltaTime;
		if(m_timer > 0.05f) {
			m_timer = 0.0f;
			
			int lastCount = m_lastCount;
			if(m_lastCount != GameDefine.Define._seoulCount.At(m_slot)) {
				m_lastCount = GameDefine.Define._seoulCount.At(m_slot);
				// With 3 of 10 souls, the bar shows 0.3 and the label shows 3/10. Reaching the
				// cost clamps the bar to 1.0 and switches the icon to its full variant.
				m_progress.value = (float)m_lastCount/(float)m_maxcount;
				if(m_progress.value >= 1.0f) {
					m_progress.value = 1.0f;
					SetSoulIcon();
				}
				m_strCount.text = string.Format("{0}/{1}", GameDefine.Define._seoulCount.At(m_slot), m_maxcount);
				
				if(m_sysParticle != null && GameDefine.Define._enablequality) {
					if(lastCount > -1 || m_progress.value >= 1.0f) {
						m_sysParticle.Stop();
						m_sysParticle.Play();
					}
					// Once the gauge is full, the burst loops until initialize turns looping off.
					if(m_progress.value >= 1.0f) m_sysParticle.loop = true;
				}
			}
		}
	}
}
