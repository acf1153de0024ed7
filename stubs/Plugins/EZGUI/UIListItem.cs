// Stand-in for EZ GUI: UIListItem, a button that is an item of a UIScrollList.
using UnityEngine;

public class UIListItem : UIButton, IUIListObject
{
	int m_Index;
	UIScrollList m_List;

	public int Index
	{
		get { return m_Index; }
		set { m_Index = value; }
	}

	public UIScrollList List
	{
		get { return m_List; }
		set { m_List = value; }
	}
}
