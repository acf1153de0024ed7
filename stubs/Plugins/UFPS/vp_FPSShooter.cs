// Stand-in for UFPS: vp_FPSShooter (the firing part of a weapon; its states are set and reset by name).
using UnityEngine;

public class vp_FPSShooter : vp_Component
{
	/// <summary>
	/// the time (Time.time) before which the weapon can't start a reload.
	/// </summary>
	public float NextAllowedReloadTime { get; set; }
}
