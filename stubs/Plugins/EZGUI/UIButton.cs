// Stand-in for EZ GUI: UIButton, a button that calls back its wired method when tapped (its state, 0 normal, 1 over, 2 active, 3 disabled, is what the game sets; nothing is drawn).
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
}
