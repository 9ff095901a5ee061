// Stands in for spine-unity's (pre-3.x, global namespace) SkeletonAnimation: Reset restarts its animation; no skeleton is drawn.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	float m_time;

	public void Reset()
	{
		m_time = 0f;
	}

	void Update()
	{
		m_time += Time.deltaTime;
	}
}
