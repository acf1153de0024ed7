using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// general class to enable some controller support for the gui
/// </summary>
public class C_GuiControllerSupport : MonoBehaviour
{
	/// <summary>
	/// Awake overwrites this on every instance, so SuggestRebuild reaches only the most recently
	/// awakened one.
	/// </summary>
	private static C_GuiControllerSupport Instance = null;

	public float CurrentControlMarkerZOffset = 0.1f;

	public GameObject CurrentControlMarker = null;
	public float MovementDelay = 0.2f;
	public float AxisDeadzone = 0.2f;

	public float SliderMovementStep = 0.02f;

	float _nextMovementTime;
	
	AutoSpriteControlBase _currentControl;
	AutoSpriteControlBase[] _availableControlsForwards;
	AutoSpriteControlBase[] _availableControlsBackwards;
	UIScrollList[] _scrollLists;
	Dictionary<AutoSpriteControlBase, UIScrollList> _scrollListMappings;
	GameObject _controlMarker;

	// static interface
	public static void SuggestRebuild()
	{
		if (Instance != null)
		{
			Instance.BuildListOfAvailableControls();
		}
	}
	
	// MonoBehaviour-Methods
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		BuildListOfAvailableControls();
	}

	void Update()
	{
		CheckForMovement();
		CheckForPress();
		CheckForSliderChange();
	}

	void BuildListOfAvailableControls()
	{
		// Clearing first sends MOVE_OFF to the old control and hides the marker, so nothing stays
		// highlighted from the old list.
		SetCurrentControl(null);
		
		// Inactive children are included so controls that become visible later are already listed.
		// A ControllerTabIndex of -1 or below keeps a control out of navigation.
		var possibleControls = gameObject.GetComponentsInChildren<AutoSpriteControlBase>(true);
		var activeControls = possibleControls.Where(a => a.ControllerTabIndex > -1);

		_scrollLists = gameObject.GetComponentsInChildren<UIScrollList>(true);

		// Forward order is tab index, then left to right, then top to bottom (higher y first).
		_availableControlsForwards = activeControls
			.OrderBy(b => b.ControllerTabIndex)
			.ThenBy(b => b.transform.position.x)
			.ThenByDescending(b => b.transform.position.y).ToArray();

		// A Stack built from the array enumerates in reverse push order, so this is the forward
		// list reversed.
		Stack<AutoSpriteControlBase> _availableControlsStack = new Stack<AutoSpriteControlBase>(_availableControlsForwards);
		_availableControlsBackwards = _availableControlsStack.ToArray();
	}

	void CheckForMovement()
	{
		// Real time is used so menus can still be navigated while Time.timeScale is zero.
		if (Time.realtimeSinceStartup < _nextMovementTime)
		{
			return;
		}

		// Positive axis (up) steps backwards through the list, negative steps forwards.
		float axis = cInput.GetAxis("Walk") + cInput.GetAxis("Vertical Look");
		if (axis > AxisDeadzone)
		{
			MoveToPreviousControl();
		}
		else if (axis < -AxisDeadzone)
		{
			MoveToNextControl();
		}
	}

	void CheckForPress()
	{
		if (_currentControl != null)
		{
			if (cInput.GetKeyDown("Fire") || cInput.GetKeyDown("Aim / Menu") || 
			    Input.GetKeyDown("joystick button 0") || Input.GetKeyDown("joystick button 1"))
			{
				// Make sure no mouse button is pressed in this moment to prevent strange behaviour.
				if (!(Input.GetMouseButton((int) POINTER_INFO.INPUT_BUTTON.LEFT) ||
				      Input.GetMouseButton((int) POINTER_INFO.INPUT_BUTTON.RIGHT) ||
				      Input.GetMouseButton((int) POINTER_INFO.INPUT_BUTTON.MIDDLE)))
				{
					POINTER_INFO controlInput = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP };
					_currentControl.OnInput(controlInput);

					// The tap can hide the control. The check waits until the end of the frame so
					// that change has happened.
					StartCoroutine(CheckControlIsStillActive());
				}
			}
		}
	}

	IEnumerator<YieldInstruction> CheckControlIsStillActive()
	{
		yield return new WaitForEndOfFrame();
		// Check if control is now subactive (e.g. after OK-Button-Press of DeleteEquipmentWindow)
		if (_currentControl == null || _currentControl.gameObject == null || !_currentControl.gameObject.activeInHierarchy)
		{
			// If no control is current, this falls back to the first active entry of the backwards
			// list, which is the last one in forward order.
			MoveToPreviousControl();
		}
	}

	void CheckForSliderChange()
	{
		UISlider slider = _currentControl as UISlider;
		if (slider == null)
		{
			return;
		}

		// No movement delay applies here, so the slider changes by one step every frame while the
		// axis is held.
		float axis = cInput.GetAxis("Strafe") - cInput.GetAxis("Turn");
		if (axis > AxisDeadzone)
		{
			MoveSliderDown(slider);
		}
		else if (axis < -AxisDeadzone)
		{
			MoveSliderUp(slider);
		}
	}

	void MoveToPreviousControl()
	{
		SetNextControlInList(_availableControlsBackwards);
		// The delay starts even if no new control was found.
		_nextMovementTime = Time.realtimeSinceStartup + MovementDelay;
	}

	void MoveToNextControl()
	{
		SetNextControlInList(_availableControlsForwards);
		_nextMovementTime = Time.realtimeSinceStartup + MovementDelay;
	}

	void SetNextControlInList(AutoSpriteControlBase[] controlList)
	{
		AutoSpriteControlBase control = null;
		
		// In ScrollLists unimportant but active controls are also in place.
		// We ignore them in the following actions until a new control is reached.
		if (_currentControl != null)
		{
			// Controls inside active scroll lists count as reachable even while inactive, because
			// scrolling can reveal them.
			var activeScrollLists = _scrollLists .Where(sl => sl.gameObject.activeInHierarchy);
			var activeScrollListControls = activeScrollLists.SelectMany(sl => sl.GetComponentsInChildren<AutoSpriteControlBase>(true));
			var scrollListControls =
						activeScrollListControls.Where(c => c.ControllerTabIndex > -1);

			// Takes the first reachable entry after the current control. If the current control is
			// the last one or is not in the list, this yields null and the fallback below wraps to
			// the start.
			control = controlList .SkipWhile(b => b != _currentControl) .Skip(1) .FirstOrDefault(b => b.gameObject.activeInHierarchy || scrollListControls.Contains(b));
			if (control != null)
			{ 
				if (!control.gameObject.activeInHierarchy || scrollListControls.Contains(control))
				{
					// seems control is not visible right now; moving the scroll-list.
					
					// search upwards in hierarchy for the nearest parent, for which a UIListItemContainer is attached
					Transform parentTransform = control.transform;
					var listItemContainer = parentTransform.GetComponent<UIListItemContainer>();
					// Relies on every scroll-list control having a UIListItemContainer on itself
					// or on an ancestor.
					while(listItemContainer == null)
					{
						parentTransform = parentTransform.parent;
						listItemContainer = parentTransform.GetComponent<UIListItemContainer>();
					}

					// Single requires exactly one active scroll list to contain the control. Zero
					// or several throw.
					UIScrollList list = _scrollLists.Single(sl => sl.gameObject.activeInHierarchy && sl.GetComponentsInChildren<AutoSpriteControlBase>(true).Contains(control));
					list.ScrollToItem(listItemContainer, 0.2f);
				}
			}
		}

		if (control == null)
		{
			// solution: use first active one
			control = controlList.Where(b => b.gameObject.activeInHierarchy).FirstOrDefault();
		}
		
		SetCurrentControl(control);
	}

	/// <summary>
	/// MOVE and MOVE_OFF drive the hover highlight. Null is allowed and simply clears the
	/// selection.
	/// </summary>
	void SetCurrentControl(AutoSpriteControlBase button)
	{
		if (_currentControl != null)
		{
			POINTER_INFO info;

			info = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.MOVE_OFF };
			_currentControl.OnInput(info);

		}

		_currentControl = button;

		if (_currentControl != null)
		{
			POINTER_INFO info;

			info = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.MOVE };
			_currentControl.OnInput(info);

		}

		SetMarkerForCurrentControl();
	}

	void SetMarkerForCurrentControl()
	{
		if (_controlMarker == null && CurrentControlMarker == null)
		{
			return;
		}

		if (_controlMarker == null)
		{
			// The marker is created once from the prefab and reused. Without a prefab, no marker
			// is ever shown.
			_controlMarker = Instantiate(CurrentControlMarker) as GameObject;
		}

		if (_currentControl == null)
		{
			_controlMarker.SetActive(false);
		}

		else
		{
			// Regular case: set marker to control
			Vector3 offset = Vector3.zero;
			Transform parent = _currentControl.transform;

			// Another exception: we don't want to change positions of scroll bars...
			if (_currentControl is UISlider)
			{
				// ...but instead just put the marker above the scroll bar.
				UIScrollKnob sliderKnob = _currentControl.GetComponentInChildren<UIScrollKnob>();
				// For sliders the marker sits on the knob with zero offset, so it follows the
				// knob.
				parent = sliderKnob.transform;
			}
			// Yet another exception: For the ClickButtons, we'd rather like the icon to be shown below them, hence the negative z-Distance.
			else if (_currentControl is UIStateToggleBtn)
			{
				// With the default 0.1, toggle buttons get z = -0.1 and other controls z = +0.1 in
				// local space.
				offset.z -= CurrentControlMarkerZOffset;
			}
			else
			{
				offset.z += CurrentControlMarkerZOffset;
			}


			// Parenting first makes the local offset relative to the control, and the marker moves
			// with it while a list scrolls.
			_controlMarker.transform.parent = parent;
			_controlMarker.transform.localPosition = offset;
			_controlMarker.SetActive(true);
		}
	}

	void MoveSliderDown(UISlider target)
	{
		target.Value -= SliderMovementStep;
	}

	void MoveSliderUp(UISlider target)
	{
		target.Value += SliderMovementStep;
	}
}
