// Stand-in for the cInput asset: named actions mapped to a primary and a secondary input, and axes made of two actions, read through UnityEngine.Input; keys are changed by scanning for the next one pressed; externalInputs and LoadExternal keep the bindings as text.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Input names are KeyCode names ("W", "LeftShift", "Mouse0", "Alpha1", "Joystick1Button8"), "None",
// joystick axis directions "Joy<j> Axis <a>+" / "Joy<j> Axis <a>-" (read from the Input axis "Joy<j> Axis <a>"),
// "Mouse Wheel Up" / "Mouse Wheel Down" (the Input axis "Mouse ScrollWheel") and
// "Mouse Left" / "Mouse Right" / "Mouse Up" / "Mouse Down" (the Input axes "Mouse X" and "Mouse Y").
public static class cInput
{
	const string NoInput = "None";
	// An axis direction counts as a pressed key beyond this.
	const float AxisPressThreshold = 0.5f;
	// Joysticks and axes looked at when scanning for an axis.
	const int ScanJoysticks = 4;
	const int ScanJoystickAxes = 10;

	class Action
	{
		public string name;
		// [1] primary, [2] secondary.
		public string[] inputs = new string[3];
	}

	class Axis
	{
		public string name;
		public string negative;
		public string positive;
	}

	class AnalogState
	{
		public int frame = -1;
		public bool down;
		public bool wasDown;
	}

	static readonly List<Action> s_Actions = new List<Action>();
	static readonly List<Axis> s_Axes = new List<Axis>();
	static readonly HashSet<string> s_Forbidden = new HashSet<string>();
	static readonly Dictionary<string, AnalogState> s_AnalogStates = new Dictionary<string, AnalogState>();
	static readonly HashSet<string> s_Reported = new HashSet<string>();

	// Whether one input may serve several actions; when not, a scanned key is taken away from any other action.
	public static bool allowDuplicates;
	// Whether the secondary inputs (the controller's) are read.
	public static bool enableSecondaryInputs = true;

	// Scan in progress (ChangeKey with an index).
	static bool s_Scanning;
	static int s_ScanIndex;
	static int s_ScanInput;
	static bool s_ScanMouseAxes, s_ScanMouseButtons, s_ScanJoystickAxes, s_ScanJoystickButtons, s_ScanKeyboard;
	static int s_ScanStartFrame;
	static int s_ScanCheckedFrame = -1;

	// Set-up ------------------------------------------------------------

	public static void Init()
	{
	}

	// Removes every action and axis (and ends a scan).
	public static void Clear()
	{
		s_Actions.Clear();
		s_Axes.Clear();
		s_AnalogStates.Clear();
		s_Reported.Clear();
		s_Scanning = false;
		s_ScanCheckedFrame = -1;
	}

	public static int length
	{
		get { return s_Actions.Count; }
	}

	// An input that scanning never takes (pressing it cancels the scan).
	public static void ForbidKey(string keyName)
	{
		s_Forbidden.Add(Normalise(keyName));
	}

	public static bool IsKeyDefined(string action)
	{
		return Find(action) != null;
	}

	public static bool IsAxisDefined(string axis)
	{
		return FindAxis(axis) != null;
	}

	public static void SetKey(string action, string primary, string secondary)
	{
		Action a = Find(action);
		if (a == null)
		{
			a = new Action { name = action };
			s_Actions.Add(a);
		}
		a.inputs[1] = Normalise(primary);
		a.inputs[2] = Normalise(secondary);
	}

	// Changes the inputs of a defined action.
	public static void ChangeKey(string action, string primary, string secondary)
	{
		Action a = Find(action);
		if (a == null)
		{
			ReportOnce(action, "cInput: couldn't find a key named " + action + " to change.");
			return;
		}
		a.inputs[1] = Normalise(primary);
		a.inputs[2] = Normalise(secondary);
	}

	// Starts scanning for a new input for the action (input 1 primary, 2 secondary): the next input pressed of the kinds allowed
	// (mouse axes, mouse buttons, joystick axes, joystick buttons, keyboard) becomes the action's; a forbidden one cancels the scan.
	public static void ChangeKey(int index, int input = 1, bool mouseAx = false, bool mouseBut = true, bool joyAx = true, bool joyBut = true, bool keyb = true)
	{
		if (index < 0 || index >= s_Actions.Count)
		{
			Debug.LogError("cInput: no key with index " + index + " to change.");
			return;
		}
		s_Scanning = true;
		s_ScanIndex = index;
		s_ScanInput = Mathf.Clamp(input, 1, 2);
		s_ScanMouseAxes = mouseAx;
		s_ScanMouseButtons = mouseBut;
		s_ScanJoystickAxes = joyAx;
		s_ScanJoystickButtons = joyBut;
		s_ScanKeyboard = keyb;
		s_ScanStartFrame = Time.frameCount;
	}

	// True while a scan waits for an input.
	public static bool scanning
	{
		get
		{
			UpdateScan();
			return s_Scanning;
		}
	}

	// Defines an axis: -1 when the negative action is held, +1 for the positive one.
	public static void SetAxis(string axis, string negativeAction, string positiveAction)
	{
		Axis a = FindAxis(axis);
		if (a == null)
		{
			a = new Axis { name = axis };
			s_Axes.Add(a);
		}
		a.negative = negativeAction;
		a.positive = positiveAction;
	}

	// Reading -------------------------------------------------------------

	public static bool GetKey(string action)
	{
		UpdateScan();
		Action a = FindOrReport(action);
		if (a == null)
		{
			return false;
		}
		return IsHeld(a.inputs[1]) || (enableSecondaryInputs && IsHeld(a.inputs[2]));
	}

	public static bool GetKeyDown(string action)
	{
		UpdateScan();
		Action a = FindOrReport(action);
		if (a == null)
		{
			return false;
		}
		return WentDown(a.inputs[1]) || (enableSecondaryInputs && WentDown(a.inputs[2]));
	}

	public static bool GetKeyUp(string action)
	{
		UpdateScan();
		Action a = FindOrReport(action);
		if (a == null)
		{
			return false;
		}
		return WentUp(a.inputs[1]) || (enableSecondaryInputs && WentUp(a.inputs[2]));
	}

	public static bool GetButton(string action)
	{
		return GetKey(action);
	}

	public static bool GetButtonDown(string action)
	{
		return GetKeyDown(action);
	}

	// The axis' value from -1 to 1 (not smoothed: the same as GetAxisRaw).
	public static float GetAxis(string axis)
	{
		// Unlike this stub, cInput itself smooths GetAxis by the axis' sensitivity and gravity,
		// and only GetAxisRaw returns the unsmoothed value.
		return GetAxisRaw(axis);
	}

	public static float GetAxisRaw(string axis)
	{
		UpdateScan();
		Axis a = FindAxis(axis);
		if (a == null)
		{
			ReportOnce(axis, "cInput: couldn't find an axis named " + axis + ".");
			return 0f;
		}
		return Mathf.Clamp(ActionValue(a.positive) - ActionValue(a.negative), -1f, 1f);
	}

	// Text ------------------------------------------------------------------

	// The action's name.
	public static string GetText(int index)
	{
		return GetText(index, 0);
	}

	// 0: the action's name, 1: its primary input, 2: its secondary input.
	public static string GetText(int index, int input)
	{
		if (index < 0 || index >= s_Actions.Count || input < 0 || input > 2)
		{
			return string.Empty;
		}
		Action a = s_Actions[index];
		return input == 0 ? a.name : a.inputs[input];
	}

	// The action's primary input.
	public static string GetText(string action)
	{
		return GetText(action, 1);
	}

	public static string GetText(string action, int input)
	{
		return GetText(IndexOf(action), input);
	}

	// Saving and loading ------------------------------------------------

	// All actions and axes as text, one a line: "key<TAB>name<TAB>primary<TAB>secondary" and "axis<TAB>name<TAB>negative<TAB>positive".
	public static string externalInputs
	{
		get
		{
			StringBuilder sb = new StringBuilder();
			foreach (Action a in s_Actions)
			{
				sb.Append("key\t").Append(a.name).Append('\t').Append(a.inputs[1]).Append('\t').Append(a.inputs[2]).Append('\n');
			}
			foreach (Axis a in s_Axes)
			{
				sb.Append("axis\t").Append(a.name).Append('\t').Append(a.negative).Append('\t').Append(a.positive).Append('\n');
			}
			return sb.ToString();
		}
	}

	// Replaces every action and axis by those in the text that externalInputs wrote.
	public static void LoadExternal(string externString)
	{
		Clear();
		if (string.IsNullOrEmpty(externString))
		{
			return;
		}
		foreach (string rawLine in externString.Split('\n'))
		{
			string[] parts = rawLine.TrimEnd('\r').Split('\t');
			if (parts.Length != 4 || parts[1].Length == 0)
			{
				continue;
			}
			if (parts[0] == "key")
			{
				SetKey(parts[1], parts[2], parts[3]);
			}
			else if (parts[0] == "axis")
			{
				SetAxis(parts[1], parts[2], parts[3]);
			}
		}
	}

	// Inner workings ----------------------------------------------------

	static Action Find(string action)
	{
		foreach (Action a in s_Actions)
		{
			if (a.name == action)
			{
				return a;
			}
		}
		return null;
	}

	static int IndexOf(string action)
	{
		for (int i = 0; i < s_Actions.Count; i++)
		{
			if (s_Actions[i].name == action)
			{
				return i;
			}
		}
		return -1;
	}

	static Axis FindAxis(string axis)
	{
		foreach (Axis a in s_Axes)
		{
			if (a.name == axis)
			{
				return a;
			}
		}
		return null;
	}

	static Action FindOrReport(string action)
	{
		Action a = Find(action);
		if (a == null)
		{
			ReportOnce(action, "cInput: couldn't find a key named " + action + ".");
		}
		return a;
	}

	static void ReportOnce(string what, string message)
	{
		if (s_Reported.Add(what ?? string.Empty))
		{
			Debug.LogError(message);
		}
	}

	static string Normalise(string input)
	{
		return string.IsNullOrEmpty(input) ? NoInput : input.Trim();
	}

	// The action's strongest input, from 0 to 1.
	static float ActionValue(string action)
	{
		Action a = Find(action);
		if (a == null)
		{
			return 0f;
		}
		float value = InputValue(a.inputs[1]);
		if (enableSecondaryInputs)
		{
			value = Mathf.Max(value, InputValue(a.inputs[2]));
		}
		return value;
	}

	// How far the input is pressed, from 0 to 1.
	static float InputValue(string input)
	{
		string axisName;
		float sign;
		if (IsAnalog(input, out axisName, out sign))
		{
			return Mathf.Clamp01(ReadAxis(axisName) * sign);
		}
		return IsKeyHeld(input) ? 1f : 0f;
	}

	static bool IsHeld(string input)
	{
		string axisName;
		float sign;
		if (IsAnalog(input, out axisName, out sign))
		{
			return SampleAnalog(input).down;
		}
		return IsKeyHeld(input);
	}

	static bool WentDown(string input)
	{
		string axisName;
		float sign;
		if (IsAnalog(input, out axisName, out sign))
		{
			AnalogState state = SampleAnalog(input);
			return state.down && !state.wasDown;
		}
		int mouseButton;
		if (IsMouseButton(input, out mouseButton))
		{
			return Input.GetMouseButtonDown(mouseButton);
		}
		KeyCode key;
		if (TryKeyCode(input, out key))
		{
			return Input.GetKeyDown(key);
		}
		return false;
	}

	static bool WentUp(string input)
	{
		string axisName;
		float sign;
		if (IsAnalog(input, out axisName, out sign))
		{
			AnalogState state = SampleAnalog(input);
			return !state.down && state.wasDown;
		}
		int mouseButton;
		if (IsMouseButton(input, out mouseButton))
		{
			return Input.GetMouseButtonUp(mouseButton);
		}
		KeyCode key;
		if (TryKeyCode(input, out key))
		{
			return Input.GetKeyUp(key);
		}
		return false;
	}

	static bool IsKeyHeld(string input)
	{
		int mouseButton;
		if (IsMouseButton(input, out mouseButton))
		{
			return Input.GetMouseButton(mouseButton);
		}
		KeyCode key;
		if (TryKeyCode(input, out key))
		{
			return Input.GetKey(key);
		}
		return false;
	}

	static bool TryKeyCode(string input, out KeyCode key)
	{
		key = KeyCode.None;
		if (string.IsNullOrEmpty(input) || input == NoInput)
		{
			return false;
		}
		return Enum.TryParse(input, false, out key) && key != KeyCode.None;
	}

	// "Mouse0" to "Mouse6".
	static bool IsMouseButton(string input, out int button)
	{
		button = -1;
		if (input == null || input.Length != 6 || !input.StartsWith("Mouse", StringComparison.Ordinal) || !char.IsDigit(input[5]))
		{
			return false;
		}
		button = input[5] - '0';
		return button <= 6;
	}

	// Axis directions: the Input axis read and the direction that counts.
	static bool IsAnalog(string input, out string axisName, out float sign)
	{
		axisName = null;
		sign = 0f;
		if (string.IsNullOrEmpty(input))
		{
			return false;
		}
		switch (input)
		{
			case "Mouse Wheel Up": axisName = "Mouse ScrollWheel"; sign = 1f; return true;
			case "Mouse Wheel Down": axisName = "Mouse ScrollWheel"; sign = -1f; return true;
			case "Mouse Right": axisName = "Mouse X"; sign = 1f; return true;
			case "Mouse Left": axisName = "Mouse X"; sign = -1f; return true;
			case "Mouse Up": axisName = "Mouse Y"; sign = 1f; return true;
			case "Mouse Down": axisName = "Mouse Y"; sign = -1f; return true;
		}
		if (input.StartsWith("Joy", StringComparison.Ordinal) && input.Contains(" Axis ") && (input.EndsWith("+", StringComparison.Ordinal) || input.EndsWith("-", StringComparison.Ordinal)))
		{
			axisName = input.Substring(0, input.Length - 1);
			sign = input.EndsWith("+", StringComparison.Ordinal) ? 1f : -1f;
			return true;
		}
		return false;
	}

	// The mouse wheel moves in small steps: any turn counts.
	static float PressThreshold(string input)
	{
		return input.StartsWith("Mouse Wheel", StringComparison.Ordinal) ? 0f : AxisPressThreshold;
	}

	static float ReadAxis(string axisName)
	{
		try
		{
			return Input.GetAxisRaw(axisName);
		}
		catch (ArgumentException)
		{
			// No such axis set up.
			return 0f;
		}
	}

	// Pressed state of an axis direction this frame and the frame before (an axis has no key-down of its own).
	static AnalogState SampleAnalog(string input)
	{
		AnalogState state;
		if (!s_AnalogStates.TryGetValue(input, out state))
		{
			state = new AnalogState();
			s_AnalogStates[input] = state;
		}
		int frame = Time.frameCount;
		if (state.frame != frame)
		{
			// Not read last frame: taken as not pressed then.
			state.wasDown = state.frame == frame - 1 && state.down;
			state.down = InputValue(input) > PressThreshold(input);
			state.frame = frame;
		}
		return state;
	}

	// Scanning --------------------------------------------------------------

	// Looks once a frame, from the frame after the scan began, for the input pressed.
	static void UpdateScan()
	{
		if (!s_Scanning)
		{
			return;
		}
		int frame = Time.frameCount;
		if (frame == s_ScanStartFrame || frame == s_ScanCheckedFrame)
		{
			return;
		}
		s_ScanCheckedFrame = frame;

		string pressed = FindPressedInput();
		if (pressed == null)
		{
			return;
		}
		s_Scanning = false;
		if (s_Forbidden.Contains(pressed) || s_ScanIndex >= s_Actions.Count)
		{
			return;
		}
		if (!allowDuplicates)
		{
			foreach (Action other in s_Actions)
			{
				for (int i = 1; i <= 2; i++)
				{
					if (other.inputs[i] == pressed)
					{
						other.inputs[i] = NoInput;
					}
				}
			}
		}
		s_Actions[s_ScanIndex].inputs[s_ScanInput] = pressed;
	}

	static string FindPressedInput()
	{
		foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
		{
			if (key == KeyCode.None)
			{
				continue;
			}
			string keyName = key.ToString();
			int mouseButton;
			bool isMouse = IsMouseButton(keyName, out mouseButton);
			bool isJoystick = keyName.StartsWith("Joystick", StringComparison.Ordinal);
			bool allowed = isMouse ? s_ScanMouseButtons : (isJoystick ? s_ScanJoystickButtons : s_ScanKeyboard);
			// Forbidden keys are always looked at: they cancel the scan.
			if (!allowed && !s_Forbidden.Contains(keyName))
			{
				continue;
			}
			if (isMouse ? Input.GetMouseButtonDown(mouseButton) : Input.GetKeyDown(key))
			{
				return keyName;
			}
		}
		if (s_ScanJoystickAxes)
		{
			for (int j = 1; j <= ScanJoysticks; j++)
			{
				for (int axis = 1; axis <= ScanJoystickAxes; axis++)
				{
					string name = "Joy" + j + " Axis " + axis;
					float value = ReadAxis(name);
					if (Mathf.Abs(value) > AxisPressThreshold)
					{
						return name + (value > 0f ? "+" : "-");
					}
				}
			}
		}
		if (s_ScanMouseAxes)
		{
			string[] mouseAxes = { "Mouse Wheel Up", "Mouse Wheel Down", "Mouse Right", "Mouse Left", "Mouse Up", "Mouse Down" };
			foreach (string input in mouseAxes)
			{
				if (InputValue(input) > PressThreshold(input))
				{
					return input;
				}
			}
		}
		return null;
	}
}
