/*
 * Base for usable items; subclasses can override CanUse and Use.
 */
using UnityEngine;

public class C_UsableItem : MonoBehaviour {

    public bool TryToUse(Ray usePosition, GameObject user)
    {
        if (CanUse(usePosition))
        {
            return Use(usePosition, user);
        }

        // Returns true when CanUse fails, which TryUseItemByName treats as keeping the item.
        return true;
    }

    public virtual bool CanUse(Ray usePosition)
    {
        return true;
    }

    public virtual bool Use(Ray usePosition, GameObject user)
    {
        return true;
    }
}
