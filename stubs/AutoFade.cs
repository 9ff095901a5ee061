// Stands in for the Unify wiki AutoFade script: LoadLevel waits out the fade-out, loads the scene, waits out the fade-in (nothing is drawn).
using System.Collections;
using UnityEngine;

public class AutoFade : MonoBehaviour
{
	static AutoFade m_Instance;
	string m_LevelName;

	static bool Fading
	{
		get { return m_Instance; }
	}

	public static void LoadLevel(string aLevelName, float aFadeOutTime, float aFadeInTime, Color aColor)
	{
		if (Fading)
			return;
		GameObject go = new GameObject("AutoFade");
		DontDestroyOnLoad(go);
		m_Instance = go.AddComponent<AutoFade>();
		m_Instance.m_LevelName = aLevelName;
		m_Instance.StartCoroutine(m_Instance.Fade(aFadeOutTime, aFadeInTime));
	}

	IEnumerator Fade(float aFadeOutTime, float aFadeInTime)
	{
		yield return new WaitForSeconds(aFadeOutTime);
		Application.LoadLevel(m_LevelName);
		yield return new WaitForSeconds(aFadeInTime);
		m_Instance = null;
		Destroy(gameObject);
	}
}
