// Stand-in for EZ GUI: UIStateToggleBtn, a button with several states that steps to its next state when tapped, then calls back its wired method.
using UnityEngine;

public class UIStateToggleBtn : AutoSpriteControlBase
{
	// Number of states the button steps through (EZ GUI counts its state animations).
	public int stateCount = 2;

	// Steps to the next state, back to the first after the last.
	public int ToggleState()
	{
		int count = Mathf.Max(1, stateCount);
		SetState((m_StateNum + 1) % count);
		return m_StateNum;
	}

	protected override void HandleInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == whenToInvoke)
		{
			ToggleState();
		}
		base.HandleInput(ref ptr);
	}
}
