// Stands in for NGUI's UIEventListener (with the game's click lock _OnClickEnabledTime): OnClick reaches onClick.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public static float _OnClickEnabledTime = 0f;

	/// <summary>
	/// NGUI also forwards press, hover and drag.
	/// </summary>
	public VoidDelegate onClick;

	void OnClick()
	{
		if (_OnClickEnabledTime > 0f)
			return;
		if (onClick != null)
			onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
