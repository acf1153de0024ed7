// Stand-in for EZ GUI: the IUIObject interface of every control, and IUIListObject of the items a UIScrollList holds.
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }

	void AddInputDelegate(EZInputDelegate del);

	GameObject DropTarget { get; set; }
	bool DropHandled { get; set; }
	void DragUpdatePosition(POINTER_INFO ptr);
	void CancelDrag();
	void OnEZDragDrop_Internal(EZDragDropParams parms);
}

public interface IUIListObject
{
	GameObject gameObject { get; }
	Transform transform { get; }

	// Place in the list that holds the item, and that list (null when in none).
	int Index { get; set; }
	UIScrollList List { get; set; }
}
