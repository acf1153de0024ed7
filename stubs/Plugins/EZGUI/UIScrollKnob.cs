// Stand-in for EZ GUI: UIScrollKnob, the knob of a UISlider (the slider places it by its value).
using UnityEngine;

public class UIScrollKnob : UIButton
{
	// The slider this knob belongs to.
	public UISlider slider;

	protected override void HandleInput(ref POINTER_INFO ptr)
	{
	}
}
