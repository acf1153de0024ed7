// Stand-in for EZ GUI (Above and Beyond Software): POINTER_INFO, the input and drag-drop delegates, EZDragDropEvent and EZDragDropParams (with this project's additions MOVE_OVER, INPUT_BUTTON, START/DRAG/DROP).
using UnityEngine;

// What a pointer (mouse, touch or the game's controller support) did to a control.
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF,
		RELEASE_OFF,
		DRAG,
		// Project addition: the pointer came over the control; the same event as MOVE.
		MOVE_OVER = MOVE
	}

	// Project addition: the mouse buttons by their Input.GetMouseButton number.
	public enum INPUT_BUTTON
	{
		LEFT = 0,
		RIGHT = 1,
		MIDDLE = 2
	}

	public INPUT_EVENT evt;
	public IUIObject targetObj;
	public Ray ray;
	public Camera camera;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZValueChangedDelegate(IUIObject obj);

public delegate void EZDragDropDelegate(EZDragDropParams parms);

public enum EZDragDropEvent
{
	Begin,
	Update,
	Dropped,
	Cancelled,
	CancelDone,
	// Project additions: other names for the same events.
	START = Begin,
	DRAG = Update,
	DROP = Dropped
}

// One drag-drop event: what happened, the object dragged and the pointer.
public struct EZDragDropParams
{
	public EZDragDropEvent evt;
	public IUIObject dragObj;
	public POINTER_INFO ptr;

	public EZDragDropParams(EZDragDropEvent e, IUIObject obj, POINTER_INFO p)
	{
		evt = e;
		dragObj = obj;
		ptr = p;
	}
}
