using System;
using UnityEngine;

// Class holding all control menu settings as generic and saveable data
[Serializable]
public class C_ControlOptionsData
{	
	/// <summary>
	/// Unset bools start false; HoldToRun alone defaults to true.
	/// </summary>
	public bool InvertY;
	public bool MouseAcceleration;
	public bool HoldToCrouch;
	public bool HoldToRun = true;
	public bool EnableController;
	public bool EnableTrackIr;

	public float FOV = 60f;
	public float MouseSensitivityX = 5f;
	public float MouseSensitivityY = 5f;
	
	public float TrackIrSensitivity = 0.015f;
}
