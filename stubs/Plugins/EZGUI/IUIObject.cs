// Stand-in for EZ GUI: the IUIObject interface of every control, and IUIListObject of the items a UIScrollList holds.
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; set; }

	bool controlIsEnabled { get; set; }

	void OnInput(ref POINTER_INFO ptr);
	void OnInput(POINTER_INFO ptr);

	void AddInputDelegate(EZInputDelegate del);
	void RemoveInputDelegate(EZInputDelegate del);
	void SetInputDelegate(EZInputDelegate del);

	void AddValueChangedDelegate(EZValueChangedDelegate del);
	void RemoveValueChangedDelegate(EZValueChangedDelegate del);
	void SetValueChangedDelegate(EZValueChangedDelegate del);

	void AddDragDropDelegate(EZDragDropDelegate del);
	void RemoveDragDropDelegate(EZDragDropDelegate del);
	void SetDragDropDelegate(EZDragDropDelegate del);

	// Drag and drop.
	bool IsDraggable { get; set; }
	bool IsDragging { get; set; }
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
