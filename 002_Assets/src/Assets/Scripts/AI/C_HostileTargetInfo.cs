/*
 * Per-hostile memory used by C_BotAggroList: when the target was first and last seen or heard,
 * where it was, how fast it moved, damage it dealt, and flags for death, aggro and this frame's
 * sight.
 */
using UnityEngine;

public class C_HostileTargetInfo
{
    public C_HostileTargetInfo(C_Character target)
    {
        Target = target;
        IsDead = false;
        FirstSeenTime = Time.time;
    }

    public float FirstSeenTime { get; private set; }
    public float LastSeenTime { get; set; }
    public Vector3 LastKnownPosition { get; set; }
    public Vector3 LastKnownDirection { get; set; } // In euler degrees
    /// <summary>
    /// A scalar speed in units per second, not a direction.
    /// </summary>
    public float LastKnownVelocity { get; set; }
    public float DamageSinceLastChecked { get; set; }
	public float LastHeardTime { get; set; }

    public C_Character Target { get; private set; }
    public bool IsDead { get; set; }
    public bool IsAggroed { get; set; }

    public bool IsVisibleThisFrame { get; set; }
    public bool HasLOSThisFrame { get; set; }
}
