using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(InventoryUiManager))]
public class C_InventoryControllerSupport : MonoBehaviour
{
	public GameObject _pointerPrefab;
    
	InventoryUiManager _inventoryUiManager;

	Transform _pointer;
	int _currentLeft;
	int _currentTop;
	InventoryPanelManager _currentPanel;

	List<UIButton> _equipSlotButtons;
	int _currentEquipSlotIndex;

	List<UIButton> _currentDropdownButtons;
	int _currentDropdownIndex;

	UIButton _buttonBeingDragged;
	InventoryPanelManager _panelForButtonBeingDragged;

	ControlState _currentState;

	float _nextMovementTime;

	public float MovementDelay = 0.2f;
	public float AxisDeadzone = 0.2f;

	void Awake()
	{
		_inventoryUiManager = GetComponent<InventoryUiManager>();

		// The pointer stays hidden until PositionPointer first runs. _pointerPrefab must be
		// assigned or Awake fails.
		GameObject pointerObj = Instantiate(_pointerPrefab) as GameObject;
		_pointer = pointerObj.transform;
		_pointer.parent = gameObject.transform;
		_pointer.gameObject.SetActive(false);

		// Equip slots are ordered top to bottom, so index 0 is the highest slot.
		_equipSlotButtons = _inventoryUiManager.m_pEquipSlots.GetComponentsInChildren<UIButton>().OrderByDescending(b => b.transform.position.y).ToList();
	}

	void OnEnable()
	{
		ResetInventoryControllerSupport();
	}

	void OnDisable()
	{
		_pointer.gameObject.SetActive(false);
	}

	void Update()
	{
		ProcessMovement();
		CheckForPress();
	}

	/// <summary>
	/// Resets the inventory controller support.
	/// </summary>
	public void ResetInventoryControllerSupport()
	{
		// A missing save manager is treated as controller enabled. Otherwise the component turns
		// itself off and stays off until re-enabled.
		if (C_SaveManager.m_Instance == null || C_SaveManager.m_Instance.m_ControlSettingsData.EnableController)
		{
			_currentLeft = 0;
			_currentTop = 0;
			// The external panel is the start panel only when it has an inventory and is not a
			// teleport eater.
			_currentPanel = _inventoryUiManager.ExternalInventoryPanel.HasInventory && !_inventoryUiManager.ExternalInventoryPanel.m_IsTeleportEater ? _inventoryUiManager.ExternalInventoryPanel : _inventoryUiManager.PlayerInventoryPanel;
			// _currentState defaults to Panel, and the setter acts only on change. On a first
			// reset this therefore neither shows nor moves the pointer.
			CurrentState = ControlState.Panel;

			Debug.Log("物品栏控制器支持重置.");
		}
		else
		{
			enabled = false;
		}
	}

	void CheckForPress()
	{
		// Make sure no mouse button is pressed in this moment to prevent strange behaviour.
		if (Input.GetMouseButton((int) POINTER_INFO.INPUT_BUTTON.LEFT) || Input.GetMouseButton((int) POINTER_INFO.INPUT_BUTTON.RIGHT) || Input.GetMouseButton((int) POINTER_INFO.INPUT_BUTTON.MIDDLE))
		{
			return;
		}

		if (cInput.GetKeyDown("Fire"))
		{
			// Item currently being dragged?
			if (_buttonBeingDragged != null)
			{
				// Yes, so we want to drop it.
				switch (CurrentState)
				{
					// Panel state: the first.
					case ControlState.Panel:
						// see DropTarget-Definition/Assignment for explanation why this is needed.
						_buttonBeingDragged.DropTarget = _currentPanel.BackgroundButton.gameObject;
						break;
					// Equip slot state.
					case ControlState.Slots:
						_buttonBeingDragged.DropTarget = _equipSlotButtons[_currentEquipSlotIndex].gameObject;
						break;
					// Unknown state: write a log message.
					default:
						Debug.LogError("下落时未预料到的控制状态.");
						break;
				}

				// Construct the drag object.
				Ray ray = new Ray(_buttonBeingDragged.transform.position, Vector3.forward);
				POINTER_INFO dragObj = new POINTER_INFO { targetObj = _buttonBeingDragged, ray = ray };
				EZDragDropParams eventParams = new EZDragDropParams(EZDragDropEvent.DROP, _buttonBeingDragged, dragObj);
				// The drop goes to the panel the drag started from, even if the pointer is now
				// over the other panel.
				_panelForButtonBeingDragged.OnInventoryItemDragDrop(eventParams);

				// Clear the state.
				_buttonBeingDragged = null;
				_panelForButtonBeingDragged = null;

				// Equip slot state? Go back to the panel state.
				if (CurrentState == ControlState.Slots)
				{
					CurrentState = ControlState.Panel;
				}
			}
			else
			{
				POINTER_INFO controlInput = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP };
				switch (CurrentState)
				{
					// Function-Button-State: Control OnInput-Method
					case ControlState.FunctionButton:
						_inventoryUiManager.ExternalInventoryPanel.PanelFunctionButton.OnInput(controlInput);
						break;
					case ControlState.DropDown:
						_currentDropdownButtons[_currentDropdownIndex].OnInput(controlInput);
						CurrentState = ControlState.Panel;
						PositionPointer();
						break;
						// Panel state: the first.
					case ControlState.Panel:
						// Empty grid cells give null, and then Fire does nothing.
						UIButton control = GetControlForCurrentPosition();
						if (control != null)
						{
							// Button pressed, so now we simulate the beginning of drag (TAKE-Action+...)
							_buttonBeingDragged = control;
							_panelForButtonBeingDragged = _currentPanel;

							// This creates the object to be moved in inventory around.
							// copied from OnInventoryItemDragDrop, see there for details.
							Ray ray = new Ray(_buttonBeingDragged.transform.position, Vector3.forward);
							POINTER_INFO dragObj = new POINTER_INFO { targetObj = _buttonBeingDragged, ray = ray, camera = _buttonBeingDragged.RenderCamera };
							// START creates the drag object. DragUpdatePosition then places it at
							// the button before any movement.
							dragObj.targetObj.OnEZDragDrop_Internal(new EZDragDropParams(EZDragDropEvent.START, dragObj.targetObj, dragObj));
							dragObj.targetObj.DragUpdatePosition(dragObj);
						}
						break;
					// Unknown state: write a log message.
					default:
						Debug.LogError("Unknown state in C_InventoryControllerSupport.CheckForPress.");
						break;
				}
			}
		}

		if (cInput.GetKeyDown("Aim / Menu"))
		{
			// not because of example cases but to assure availability of this control...
			if (CurrentState == ControlState.Panel && _buttonBeingDragged == null)
			{			
				UIButton control = GetControlForCurrentPosition();
				if (control != null)
				{
					C_InventoryItemButton invButton = control.GetComponent<C_InventoryItemButton>();
					invButton.ShowDropDown();

					// Dropdown entries are the item's child buttons, excluding the item itself,
					// ordered top to bottom.
					_currentDropdownButtons = control.GetComponentsInChildren<UIButton>()
						.Where(b => b != control)
						.OrderByDescending(c => c.transform.position.y)
						.ToList();

					_currentDropdownIndex = 0;
					CurrentState = ControlState.DropDown;
				}
			}
			else if (CurrentState == ControlState.DropDown)
			{
				CurrentState = ControlState.Panel;
			}
		}
	}

	UIButton GetControlForCurrentPosition()
	{
		UIButton result = _currentPanel.GetControlAt(_currentLeft, _currentTop);

		return result;
	}

	void ProcessMovement()
	{
		if (Time.realtimeSinceStartup < _nextMovementTime)
		{
			return;
		}
		// The timer restarts even when no direction is held. Input is therefore sampled once per
		// MovementDelay: with 0.2, a fresh press can wait up to 0.2 s, and movement runs at most
		// five steps per second.
		_nextMovementTime = Time.realtimeSinceStartup + MovementDelay;

		Direction direction = GetInputDirection();
		ApplyMovementDirection(direction);
	}

	void ApplyMovementDirection(Direction d)
	{
		if (d == Direction.None)
		{
			return;
		}

		switch (CurrentState)
		{
			// FunctionButton-State: Most simple state -- just go back when requested.
			case ControlState.FunctionButton:
				if ((d & Direction.Up) > 0)
				{
					CurrentState = ControlState.Panel;
				}
				break;
			// Panel state: the first.
			case ControlState.Panel:
				// for calculations if and how to leave inventory area
				int maxWidthCoordinate = _buttonBeingDragged == null ? _currentPanel.InventoryWidth - 1 : _currentPanel.InventoryWidth - (int)_buttonBeingDragged.width;
				int maxHeightCoordinate = _buttonBeingDragged == null ? _currentPanel.InventoryHeight - 1 : _currentPanel.InventoryHeight - (int)_buttonBeingDragged.height;

				// Analog left line
				if ((d & Direction.Left) > 0)
				{
					_currentLeft--;
					// Leaving the player panel to the left enters the external panel at its right
					// edge, with the row clamped to the new height. Elsewhere the column stops at
					// 0.
					if (_currentLeft < 0)
					{
						// outside of player-inventory
						if (_currentPanel != _inventoryUiManager.ExternalInventoryPanel && _inventoryUiManager.ExternalInventoryPanel.HasInventory)
						{
							// switch to belongings and recalculate height
							_currentPanel = _inventoryUiManager.ExternalInventoryPanel;
							maxWidthCoordinate = _buttonBeingDragged == null ? _currentPanel.InventoryWidth - 1 : _currentPanel.InventoryWidth - (int)_buttonBeingDragged.width;
							maxHeightCoordinate = _buttonBeingDragged == null ? _currentPanel.InventoryHeight - 1 : _currentPanel.InventoryHeight - (int)_buttonBeingDragged.height;
							_currentLeft = maxWidthCoordinate;
							_currentTop = Math.Min(_currentTop, maxHeightCoordinate);

						}
						else {
							// Never go into the void.
							_currentLeft = 0;
						}
					}
				}		
					// Analog right line:
				else if ((d & Direction.Right) > 0)
				{
					_currentLeft++;
					// Past the player panel's right edge the column is clamped. Only a dragged
					// item moves on to the equip slots, starting at the top slot.
					if (_currentLeft > maxWidthCoordinate)
					{
						// left player-inventory when already in this inventory:
						if(_currentPanel == _inventoryUiManager.PlayerInventoryPanel)
						{
							// enter right area?
							_currentLeft = maxWidthCoordinate;
							if(_buttonBeingDragged != null)
							{
								_currentEquipSlotIndex = 0;
								CurrentState = ControlState.Slots;
							}
						}
						else
						{
							// switch to player inventory and recalculate height
							_currentPanel = _inventoryUiManager.PlayerInventoryPanel;
							maxWidthCoordinate = _buttonBeingDragged == null ? _currentPanel.InventoryWidth - 1 : _currentPanel.InventoryWidth - (int)_buttonBeingDragged.width;
							maxHeightCoordinate = _buttonBeingDragged == null ? _currentPanel.InventoryHeight - 1 : _currentPanel.InventoryHeight - (int)_buttonBeingDragged.height;
							_currentLeft = 0;
							_currentTop = Math.Min(_currentTop, maxHeightCoordinate);
						}
					}
				}

				// Analog up-line:
				if ((d & Direction.Up) > 0)
				{
					// Vertical movement is applied after horizontal, so a diagonal input changes
					// both in one step.
					_currentTop--;
					if (_currentTop < 0)
					{
						// never leave upper barrier 
						_currentTop = 0;
					}
				}
					// Analog down-Line:
				else if ((d & Direction.Down) > 0)
				{
					_currentTop++;
					if (_currentTop > maxHeightCoordinate)
					{
						// never leave lower barrier:
						_currentTop = maxHeightCoordinate;
						// Go to Function-Button for external inventories when there are still buttons displayed on them.
						// (How to detect? Empty inventories have no buttons, externals +playerinventory are panels from first comparison...)
						if (_buttonBeingDragged == null && _currentPanel == _inventoryUiManager.ExternalInventoryPanel )
						{
							CurrentState = ControlState.FunctionButton;
						}
					}
				}
				break;
			// DropDown state
			case ControlState.DropDown:
				// not that hard:
				if ((d & Direction.Up) > 0)
				{
					_currentDropdownIndex--;
					if (_currentDropdownIndex < 0)
					{
						// The dropdown index wraps at both ends.
						_currentDropdownIndex = _currentDropdownButtons.Count - 1;
					}
				}
				else if ((d & Direction.Down) > 0)
				{
					_currentDropdownIndex++;
					if (_currentDropdownIndex >= _currentDropdownButtons.Count)
					{
						_currentDropdownIndex = 0;
					}
				}
				break;
			// Equipment slot state:
			case ControlState.Slots:
				// not that hard (completely the same as upper case):
				if ((d & Direction.Up) > 0)
				{
					_currentEquipSlotIndex--;
					if (_currentEquipSlotIndex < 0)
					{
						_currentEquipSlotIndex = _equipSlotButtons.Count - 1;
					}
				}
				else if ((d & Direction.Down) > 0)
				{
					_currentEquipSlotIndex++;
					if (_currentEquipSlotIndex >= _equipSlotButtons.Count)
					{
						_currentEquipSlotIndex = 0;
					}
				}

				// But this one has a difference: Left leads back to the Panel state.
				if ((d & Direction.Left) > 0)
				{
					CurrentState = ControlState.Panel;
				}
				break;
			// Unknown state, hopefully never reached:
			default:
				Debug.LogError("Unknown state in C_InventoryControllerSupport.CheckForPress.");
				break;
		}
		PositionPointer();
	}

	void PositionPointer()
	{
		_pointer.gameObject.SetActive(true);

		Vector3 position;

		// Depending on the state, the pointer is positioned above other gameobjects.
		switch (CurrentState)
		{
			case ControlState.FunctionButton:
				position = _inventoryUiManager.ExternalInventoryPanel.PanelFunctionButton.transform.position;
				break;
			case ControlState.Panel:
				position = _currentPanel.GetWorldPositionForInventoryGrid(_currentLeft, _currentTop);
				break;
			case ControlState.DropDown:
				position = _currentDropdownButtons[_currentDropdownIndex].transform.position;
				break;
			case ControlState.Slots:
				position = _equipSlotButtons[_currentEquipSlotIndex].transform.position;
				break;
			default:
				Debug.LogError("Unknown state in C_InventoryControllerSupport.CheckForPress.");
				position = Vector3.zero;
				break;
		}

		// z is zeroed so the pointer lies in the UI plane whatever depth the target has.
		position.z = 0;
		_pointer.position = position;

		// Position the thing to be moved around: (Barely) copied form ItemIconDragTarget.
		if (_buttonBeingDragged != null)
		{
			// The offset moves from the pointer cell towards the item's centre. An item 2 wide and
			// 3 high gives (0.5, -1, 0).
			Vector3 mouseUpOffset = new Vector3(((float)_buttonBeingDragged.width - 1) / 2, ((float)_buttonBeingDragged.height - 1) / -2);
			Vector3 itemPos = _pointer.transform.position + mouseUpOffset;
			Ray ray = new Ray(itemPos, Vector3.forward);
			// The target is the current panel's background, so dragging over the other panel is
			// registered there.
			POINTER_INFO dragObj = new POINTER_INFO { targetObj = _currentPanel.BackgroundButton, ray = ray };
			EZDragDropParams eventParams = new EZDragDropParams(EZDragDropEvent.DRAG, _buttonBeingDragged, dragObj);
			_currentPanel.OnInventoryItemDragDrop(eventParams);
		}
	}

	Direction GetInputDirection()
	{
		Direction result = Direction.None;

		// Horizontal is read before vertical. Positive Strafe-minus-Turn means left.
		float axis = cInput.GetAxis("Strafe") - cInput.GetAxis("Turn");
		if (axis > AxisDeadzone)
		{
			result |= Direction.Left;
		}
		else if (axis < -AxisDeadzone)
		{
			result |= Direction.Right;
		}

		axis = cInput.GetAxis("Walk") + cInput.GetAxis("Vertical Look");
		if (axis > AxisDeadzone)
		{
			result |= Direction.Up;
		}
		else if (axis < -AxisDeadzone)
		{
			result |= Direction.Down;
		}

		return result;
	}

	ControlState CurrentState
	{
		get
		{
			return _currentState;
		}
		set
		{
			// The function button gets MOVE_OFF when left and MOVE when entered. The pointer is
			// moved only when the state actually changes.
			if (_currentState != value)
			{
				// Go back from FunctionButton-State
				if (_currentState == ControlState.FunctionButton)
				{
					POINTER_INFO controlInput = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.MOVE_OFF };
					var control = _inventoryUiManager.ExternalInventoryPanel.PanelFunctionButton;
					if (control != null)
					{
						control.OnInput(controlInput);
					}
				}
				
				_currentState = value;

				PositionPointer();

				// Enter FunctionButton-State
				if (_currentState == ControlState.FunctionButton)
				{
					POINTER_INFO controlInput = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.MOVE };
					var control = _inventoryUiManager.ExternalInventoryPanel.PanelFunctionButton;
					if (control != null)
					{
						control.OnInput(controlInput);
					}
				}
			}
		}
	}

	enum ControlState
	{
		Panel,
		FunctionButton,
		DropDown,
		Slots
	}

	/// <summary>
	/// Flags lets one horizontal and one vertical direction combine for diagonal input.
	/// </summary>
	[Flags]
	enum Direction
	{
		None = 0,
		Left = 1 << 0,
		Right = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3
	}
}
