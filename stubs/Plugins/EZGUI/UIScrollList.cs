// Stand-in for EZ GUI: UIScrollList, a list that keeps its items (UIListItemContainer or UIListItem) as its children, laid out top to bottom; its scroll position is kept, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	// Height each item takes, and the gap between items, in world units.
	public float itemHeight = 1f;
	public float itemSpacing;

	// How far the list is scrolled: 0 at the top of the list, 1 at the bottom.
	float m_ScrollPosition;

	readonly List<IUIListObject> m_Items = new List<IUIListObject>();

	// Adds an item at the end of the list: it becomes a child of the list.
	public void AddItem(IUIListObject item)
	{
		InsertItem(item, m_Items.Count);
	}

	public void InsertItem(IUIListObject item, int position)
	{
		if (item == null)
		{
			Debug.LogError("UIScrollList " + name + ": the item to add is not a list item.");
			return;
		}
		position = Mathf.Clamp(position, 0, m_Items.Count);
		item.transform.parent = transform;
		item.List = this;
		m_Items.Insert(position, item);
		PositionItems();
	}

	public void ClearList(bool destroy)
	{
		List<IUIListObject> items = new List<IUIListObject>(m_Items);
		m_Items.Clear();
		foreach (IUIListObject item in items)
		{
			Release(item, destroy);
		}
		m_ScrollPosition = 0f;
	}

	// Scrolls so that the item is in view (at once; nothing is drawn, so the time is not waited for).
	public void ScrollToItem(IUIListObject item, float scrollTime)
	{
		ScrollToItem(m_Items.IndexOf(item), scrollTime);
	}

	public void ScrollToItem(int index, float scrollTime)
	{
		if (index < 0 || index >= m_Items.Count)
		{
			return;
		}
		m_ScrollPosition = m_Items.Count > 1 ? (float)index / (m_Items.Count - 1) : 0f;
	}

	void Release(IUIListObject item, bool destroy)
	{
		// The item may have been destroyed already.
		Object itemComponent = item as Object;
		if (itemComponent == null)
		{
			return;
		}
		item.List = null;
		item.Index = -1;
		if (destroy)
		{
			Object.Destroy(item.gameObject);
		}
		else
		{
			item.transform.parent = null;
			item.gameObject.SetActive(false);
		}
	}

	void PositionItems()
	{
		for (int i = 0; i < m_Items.Count; i++)
		{
			m_Items[i].Index = i;
			m_Items[i].transform.localPosition = new Vector3(0f, -i * (itemHeight + itemSpacing), 0f);
		}
	}
}
