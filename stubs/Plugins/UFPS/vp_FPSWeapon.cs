// Stand-in for UFPS: vp_FPSWeapon (a weapon held by the vp_FPSCamera; its states are set and reset by name).
using UnityEngine;

public class vp_FPSWeapon : vp_Component
{
}
