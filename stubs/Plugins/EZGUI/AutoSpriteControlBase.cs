// Stand-in for EZ GUI: AutoSpriteControlBase, the base of the controls (text, enabled flag, input, value-changed and drag-drop delegates, the method wired to the control, drag and drop; nothing is drawn).
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	// The method called when the control is used: methodToInvoke on scriptWithMethodToInvoke, after delay seconds.
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;

	// Project addition: order of the control when moved through with a controller; -1 leaves it out.
	public int ControllerTabIndex = -1;

	[SerializeField]
	protected string text = string.Empty;
	[SerializeField]
	protected bool m_controlIsEnabled = true;
	[SerializeField]
	protected bool isDraggable;

	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;
	protected EZDragDropDelegate dragDropDelegate;

	bool m_IsDragging;
	// A drag began and has been neither handled nor cancelled yet.
	bool m_DragActive;
	GameObject m_DropTarget;
	bool m_DropHandled;
	Vector3 m_DragStartPosition;
	bool m_UseDefaultCancelDragAnim = true;

	// The control's text; a SpriteText on the control or its children shows it.
	public virtual string Text
	{
		get { return text; }
		set
		{
			text = value;
			SpriteText label = GetComponentInChildren<SpriteText>();
			if (label != null)
			{
				label.Text = value;
			}
		}
	}

	// Input --------------------------------------------------------------

	// Handles what a pointer did: the input delegates run first, then the control reacts (HandleInput).
	// A disabled or hidden control ignores input.
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled || IsHidden())
		{
			return;
		}
		if (ptr.targetObj == null)
		{
			ptr.targetObj = this;
		}
		if (inputDelegate != null)
		{
			inputDelegate(ref ptr);
		}
		HandleInput(ref ptr);
	}

	public void OnInput(POINTER_INFO ptr)
	{
		OnInput(ref ptr);
	}

	// Presses the control as a tap of the pointer on it.
	public void Press()
	{
		POINTER_INFO ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = this };
		OnInput(ref ptr);
	}

	// What the control does with the input; by default it invokes its method at whenToInvoke.
	protected virtual void HandleInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == whenToInvoke)
		{
			RaiseValueChanged();
			InvokeWiredMethod();
		}
	}

	protected void RaiseValueChanged()
	{
		if (changeDelegate != null)
		{
			changeDelegate(this);
		}
	}

	// Calls methodToInvoke on scriptWithMethodToInvoke: now when there's no delay, else through MonoBehaviour.Invoke.
	protected void InvokeWiredMethod()
	{
		if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
		{
			return;
		}
		if (delay > 0f)
		{
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
			return;
		}
		MethodInfo method = FindMethod(scriptWithMethodToInvoke.GetType(), methodToInvoke);
		if (method == null)
		{
			Debug.LogError("Trying to Invoke method: " + scriptWithMethodToInvoke.GetType().Name + "." + methodToInvoke + " couldn't be called.");
			return;
		}
		try
		{
			method.Invoke(scriptWithMethodToInvoke, null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == name && m.GetParameters().Length == 0)
				{
					return m;
				}
			}
		}
		return null;
	}

	// Delegates ----------------------------------------------------------

	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }

	public void SetDragDropDelegate(EZDragDropDelegate del) { dragDropDelegate = del; }

	// Drag and drop ------------------------------------------------------

	public bool IsDraggable
	{
		get { return isDraggable; }
		set { isDraggable = value; }
	}

	public bool IsDragging
	{
		get { return m_IsDragging; }
		set { m_IsDragging = value; }
	}

	// The object the dragged control is over, where it is dropped.
	public GameObject DropTarget
	{
		get { return m_DropTarget; }
		set { m_DropTarget = value; }
	}

	// Set by whoever took the drop; a handled drop ends the drag, a drop nobody handles is cancelled.
	public bool DropHandled
	{
		get { return m_DropHandled; }
		set
		{
			m_DropHandled = value;
			if (value)
			{
				m_IsDragging = false;
				m_DragActive = false;
			}
		}
	}

	// Whether a cancelled drag would fly back with EZ GUI's animation; nothing is drawn, so the control is put back at once either way.
	public bool UseDefaultCancelDragAnim
	{
		get { return m_UseDefaultCancelDragAnim; }
		set { m_UseDefaultCancelDragAnim = value; }
	}

	// Runs a drag-drop event on this control: keeps the drag state, then calls the drag-drop delegates.
	public virtual void OnEZDragDrop_Internal(EZDragDropParams parms)
	{
		switch (parms.evt)
		{
			case EZDragDropEvent.Begin:
				m_IsDragging = true;
				m_DragActive = true;
				m_DropHandled = false;
				m_DropTarget = null;
				m_DragStartPosition = transform.localPosition;
				break;
			case EZDragDropEvent.Dropped:
				m_IsDragging = false;
				break;
		}
		if (dragDropDelegate != null)
		{
			dragDropDelegate(parms);
		}
		if (parms.evt == EZDragDropEvent.Dropped && m_DragActive && !m_DropHandled)
		{
			CancelDrag();
		}
	}

	// Moves the dragged control under the pointer (the ray's origin, keeping its depth) and tells the delegates.
	public virtual void DragUpdatePosition(POINTER_INFO ptr)
	{
		Vector3 position = transform.position;
		position.x = ptr.ray.origin.x;
		position.y = ptr.ray.origin.y;
		transform.position = position;
		if (dragDropDelegate != null)
		{
			dragDropDelegate(new EZDragDropParams(EZDragDropEvent.Update, this, ptr));
		}
	}

	// Cancels the drag: the control goes back where the drag began.
	public virtual void CancelDrag()
	{
		if (!m_DragActive)
		{
			return;
		}
		m_IsDragging = false;
		m_DropTarget = null;
		if (dragDropDelegate != null)
		{
			dragDropDelegate(new EZDragDropParams(EZDragDropEvent.Cancelled, this, new POINTER_INFO { targetObj = this }));
		}
		CancelFinished();
	}

	// Ends a cancelled drag: the control is back where the drag began and no longer dragged.
	public virtual void CancelFinished()
	{
		if (!m_DragActive)
		{
			return;
		}
		m_DragActive = false;
		m_IsDragging = false;
		transform.localPosition = m_DragStartPosition;
		if (dragDropDelegate != null)
		{
			dragDropDelegate(new EZDragDropParams(EZDragDropEvent.CancelDone, this, new POINTER_INFO { targetObj = this }));
		}
	}
}
