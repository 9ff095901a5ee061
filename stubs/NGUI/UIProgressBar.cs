// Stands in for NGUI's UIProgressBar, UISlider and UIScrollBar: a value kept between 0 and 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float m_value = 1f;

	public float value
	{
		get { return m_value; }
		// No onChange or redraw, unlike NGUI.
		set { m_value = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
