/*
 * PlayObjectShake picks the cameras and a shake type. Then updae_timer, called each frame, counts
 * the type's time down and moves both cameras by the same sine/cosine wobble around the static
 * origins. When the time runs out it returns them to those origins. A new shake first restores the
 * cameras of an unfinished one.
 */
using UnityEngine;

// Shakes the two battle cameras around their origins (set by GPlayer); ticked by GameRuns.Update.
public class CameraShake
{
	public static Vector3 _OriginCameraLayer00;
	public static Vector3 _OriginCameraLayer01;

	// per type 0..2: time (s), strength
	static readonly float[] _shakeTime = new float[] { 0.4f, 0.2f, 0.3f };
	static readonly float[] _shakePower = new float[] { 12.0f, 5.0f, 8.0f };

	Camera m_main;
	Camera m_layer0;
	float m_timer;
	float m_power;

	public void PlayObjectShake(Camera main, Camera layer0, int type)
	{
		if (m_timer > 0.0f) Restore();
		// Out-of-range types are clamped, e.g. -1 plays type 0 and 5 plays type 2.
		type = Mathf.Clamp(type, 0, 2);
		m_main = main;
		m_layer0 = layer0;
		m_timer = _shakeTime[type];
		m_power = _shakePower[type];
	}

	public void updae_timer()
	{
		if (m_timer <= 0.0f) return;

		m_timer -= Time.deltaTime;
		if (m_timer <= 0.0f)
		{
			m_timer = 0.0f;
			Restore();
			return;
		}

		// Each axis stays within plus or minus m_power; e.g. type 0 at m_timer 0.1 gives x =
		// sin(9)·12 ≈ 4.9.
		float x = (float)System.Math.Sin(m_timer * 90.0f) * m_power;
		float y = (float)System.Math.Cos(m_timer * 70.0f) * m_power;
		if (m_main != null) m_main.transform.localPosition = _OriginCameraLayer01 + new Vector3(x, y, 0.0f);
		if (m_layer0 != null) m_layer0.transform.localPosition = _OriginCameraLayer00 + new Vector3(x, y, 0.0f);
	}

	void Restore()
	{
		if (m_main != null) m_main.transform.localPosition = _OriginCameraLayer01;
		if (m_layer0 != null) m_layer0.transform.localPosition = _OriginCameraLayer00;
	}
}
