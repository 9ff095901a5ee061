// Stands in for NGUI's UIScrollView and UIViewport: the references the game reads and sets.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar verticalScrollBar;
}

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
}
