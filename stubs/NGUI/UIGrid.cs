// Stands in for NGUI's UIGrid: on repositionNow, lays the active children out in a column, in order of name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public bool repositionNow = false;
	public float cellHeight = 200f;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf)
				list.Add(t);
		}
		// Always sorted by name, unlike NGUI's configurable sorting.
		list.Sort(delegate (Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
		for (int i = 0; i < list.Count; i++)
		{
			list[i].localPosition = new Vector3(0f, -i * cellHeight, list[i].localPosition.z);
		}
	}
}
