using UnityEngine;

// Base of a UIScrollViewRecycle cell; Restore() refreshes it through RestoreUpdate().
public class UIScrollViewRecycleCell : MonoBehaviour
{
	public UITexture m_profile;

	public virtual void RestoreUpdate()
	{
	}

	public void Restore()
	{
		RestoreUpdate();
	}
}
