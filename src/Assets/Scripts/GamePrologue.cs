/*
 * Uses the same click-driven fade paging as the ending scene, but over five step objects, with its
 * music played through AudioManager. After the fifth page it loads GameRuns. Disabling the scene
 * writes the GamePrologue key that the logo scene checks.
 */
using UnityEngine;

public class GamePrologue : GameBasic
{
	[SerializeField] Camera[]		m_cameras;
	[SerializeField] GameObject[]	m_obStep;
	[SerializeField] GameObject		m_btnNext;
	[SerializeField] AudioClip		m_bgm;
	[SerializeField] UISprite 		m_fadeground;

	/// <summary>
	/// When this is false, finishing the prologue sets GPlayer._isPrologueNext. It is reset to
	/// false on finishing.
	/// </summary>
	public static bool _isRetryView = false;

	int m_step;
	int m_fadeType;

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	void Awake() {
		GameDefine.Define.Instance.AddClickEventListener(m_btnNext, onClickNext);
	}

	void Start () {
		GameDefine.Define.Instance.SubmitScreenRatio(m_cameras);
		AudioManager.Instance.PlayAudioClip(m_bgm, true, false, 0.6f, 0.0f);
	}

	void OnEnable() {
	}

	void OnDisable() {
		PlayerPrefs.SetInt("GamePrologue", 1);
	}

	void Update() {
		if(m_fadeground.gameObject.activeSelf) {
			if(m_fadeType == 0) {
				m_fadeground.alpha += Time.deltaTime*1.0f;
				if(m_fadeground.alpha >= 1.0f) {
					m_fadeground.alpha = 1.0f;
					m_fadeType = 1;
					CameraFadingCompleted(0);
				}
			} else {
				m_fadeground.alpha -= Time.deltaTime*1.0f;
				if(m_fadeground.alpha <= 0.0f) {
					m_fadeground.gameObject.SetActive(false);
					m_fadeground.alpha = 0.0f;
					m_fadeType = 0;
					// The end of the fade-out (type 1) triggers nothing; only full coverage
					// advances a page.
					CameraFadingCompleted(1);
				}
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	void CameraFadingCompleted(int endType) {
		if(endType == 0) {
			m_obStep[m_step].SetActive(false);
			m_step++;
			// m_obStep needs at least five entries, because indexes 0 to 4 are shown in turn.
			if(m_step > 4) {
				if(_isRetryView == false) {
					GPlayer._isPrologueNext = true;
				}
				_isRetryView = false;
				AutoFade.LoadLevel("GameRuns", 0.5f, 0.5f, Color.black);
			} else {
				m_obStep[m_step].SetActive(true);
			}
		} 
	}
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	void onClickNext(GameObject go) {
		m_fadeType = 0;
		m_fadeground.alpha = 0.0f;
		m_fadeground.gameObject.SetActive(true);
	}
}
