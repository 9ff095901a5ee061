/*
 * Holds a coin amount from initialize; onEndAnimation plays a sound, adds the coins, flags a label
 * refresh and destroys the object.
 */
using UnityEngine;

public class ContentReturnCoin : MonoBehaviour {

	long m_coin;
	void OnEnable () {
	
	}
	
	public void initialize (long gold) {
		m_coin = gold;
	}

	void onEndAnimation() {
		GameRuns.Instance.play_wave("drop_coin");
		GameDefine.Define.Instance.AddCoin(m_coin);
		UIPanelMain._isNeedLabelUpdate = true;
		Destroy(gameObject);
	}
}
