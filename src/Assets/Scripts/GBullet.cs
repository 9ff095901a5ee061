/*
 * Each unpaused frame moves the shot right by MOVE_SPEED·deltaTime. Once its new x reaches or
 * passes the enemy's x, it deals m_attPoint once, shows the damage number and destroys itself. A
 * missing or dead enemy destroys it with no damage.
 */
using UnityEngine;

// Colleague shot (Prefabs/ArmyNNef): flies along x to the current enemy, hits it for attPoint, then removes itself.
public class GBullet : MonoBehaviour
{
	const float MOVE_SPEED = 1500.0f;

	long m_attPoint;
	bool m_isFire;

	public void initialize(int idnr, long attPoint)
	{
		m_attPoint = attPoint;
		m_isFire = true;
	}

	void Update()
	{
		if (!m_isFire || GameDefine.Define._isPause) return;

		GEnemy enemy = GEnemy.Instance;
		if (enemy == null || enemy.healthPoint <= 0)
		{
			m_isFire = false;
			Destroy(gameObject);
			return;
		}

		Vector3 p = transform.localPosition;
		float targetX = enemy.transform.localPosition.x;
		p.x += MOVE_SPEED * Time.deltaTime;
		if (p.x < targetX)
		{
			transform.localPosition = p;
			return;
		}

		m_isFire = false;
		enemy.SetDamage(m_attPoint, true);
		if (UIPanelEffect.Instance != null) UIPanelEffect.Instance.CreateDamageFont00(m_attPoint);
		Destroy(gameObject);
	}
}
