// Stand-in for the Unity engine: UnityEngine.CollisionFlags (which sides of a CharacterController touched something during Move).
namespace UnityEngine
{
    /// <summary>
    /// This stub lacks Unity's CollidedSides, CollidedAbove and CollidedBelow aliases.
    /// </summary>
    [System.Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
    }
}
