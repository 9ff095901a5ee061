// Touch or mouse input: a press that starts this frame, and where.
using UnityEngine;

public static class InputHelper
{
	public static bool IsPressed
	{
		get { return Input.GetMouseButtonDown(0); }
	}

	public static Vector3 TouchPos
	{
		get { return Input.mousePosition; }
	}
}
