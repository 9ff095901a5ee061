/*
 * Shows a grid of count cells, each a clone of the inactive template placed beside it under the
 * same parent. initialize removes cells past count, clones any that are missing, then fills each
 * one through getProfileImage and cellForRowAtIndexPath before raising onCompleteAsyncInitialize.
 * Cells stay in m_cells by index, where GetCell and RestoreItems reach them until RemoveAll
 * destroys them, which also happens on disable when isRemoveAllWhenDisable is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// List of cells cloned from m_template (an inactive child cell) beside it, named "Cell<index>", laid out in m_columns columns.
// Every cell is shown (created cells are reused); the delegates fill them.
public class UIScrollViewRecycle : MonoBehaviour
{
	public UIScrollViewRecycleCell m_template;
	public int m_columns = 5;
	public float m_cellWidth = 100.0f;
	public float m_cellHeight = 100.0f;

	public Func<UIScrollViewRecycle, int, string> getProfileImage;
	public Action<UIScrollViewRecycle, UIScrollViewRecycleContent, int> cellForRowAtIndexPath;
	public Action<UIScrollViewRecycle, int> removeCellContents;
	public Action<UIScrollViewRecycle> requestNextInformation;
	public Action<UIScrollViewRecycle> requestPrevInformation;
	public Action onDragFinished;
	public Action onCompleteAsyncInitialize;
	public bool isRemoveAllWhenDisable = true;

	List<UIScrollViewRecycleCell> m_cells = new List<UIScrollViewRecycleCell>();

	void Awake()
	{
		// Hides the template so that only its clones show; a clone of an inactive object starts
		// inactive, which is why initialize calls SetActive(true).
		m_template.gameObject.SetActive(false);
	}

	void OnDisable()
	{
		if (isRemoveAllWhenDisable) RemoveAll(0);
	}

	/// <summary> shows count cells from the first one (isResetPosition: every cell is laid out anyway) </summary>
	public void initialize(int count, bool isResetPosition)
	{
		// Drops the cells at index count and above; with count 0 it drops them all.
		RemoveAll(count);
		m_template.gameObject.SetActive(false);

		for (int i = 0; i < count; i++)
		{
			if (i >= m_cells.Count)
			{
				GameObject ob = Instantiate(m_template.gameObject);
				ob.name = "Cell" + i;
				ob.transform.parent = m_template.transform.parent;
				ob.transform.localScale = Vector3.one;
				// Places cells row by row from the template's spot: with 5 columns and 100-unit
				// cells, index 7 lands at column 2, row 1, an offset of (200, -100). m_columns
				// must be above zero, and a reused cell keeps its old place.
				ob.transform.localPosition = m_template.transform.localPosition
					+ new Vector3((i % m_columns) * m_cellWidth, -(i / m_columns) * m_cellHeight, 0.0f);
				m_cells.Add(ob.GetComponent<UIScrollViewRecycleCell>());
			}
			m_cells[i].gameObject.SetActive(true);
			ShowCell(i);
		}

		if (onCompleteAsyncInitialize != null) onCompleteAsyncInitialize();
	}

	void ShowCell(int indexPath)
	{
		UIScrollViewRecycleCell cell = m_cells[indexPath];
		if (getProfileImage != null && cell.m_profile != null)
		{
			string path = getProfileImage(this, indexPath);
			cell.m_profile.mainTexture = string.IsNullOrEmpty(path) ? null : Resources.Load(path) as Texture;
		}

		UIScrollViewRecycleContent content = new UIScrollViewRecycleContent();
		content.cell = cell;
		content.indexPath = indexPath;
		if (cellForRowAtIndexPath != null) cellForRowAtIndexPath(this, content, indexPath);
	}

	/// <summary> removes the cells from index from on </summary>
	void RemoveAll(int from)
	{
		for (int i = m_cells.Count - 1; i >= from; i--)
		{
			// Runs before the cell leaves m_cells, so the callback can still reach it through
			// GetCell(i); the null check skips cells already destroyed elsewhere.
			if (removeCellContents != null) removeCellContents(this, i);
			if (m_cells[i] != null)
			{
				// Destroy only takes effect at the end of the frame, so deactivating the cell
				// first hides it at once.
				m_cells[i].gameObject.SetActive(false);
				Destroy(m_cells[i].gameObject);
			}
			m_cells.RemoveAt(i);
		}
	}

	public void RestoreItems()
	{
		foreach (UIScrollViewRecycleCell cell in m_cells)
			cell.Restore();
	}

	public UIScrollViewRecycleCell GetCell(int indexPath)
	{
		if (indexPath < 0 || indexPath >= m_cells.Count) return null;
		return m_cells[indexPath];
	}
}
