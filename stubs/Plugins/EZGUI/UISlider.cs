// Stand-in for EZ GUI: UISlider, a value from 0 to 1 set by its knob; setting it calls the value-changed delegates and the wired method.
using UnityEngine;

public class UISlider : AutoSpriteControlBase
{
	[SerializeField]
	protected float m_value;
	protected UIScrollKnob knob;

	protected virtual void Awake()
	{
		UIScrollKnob[] knobs = GetComponentsInChildren<UIScrollKnob>(true);
		knob = knobs.Length > 0 ? knobs[0] : null;
		if (knob == null)
		{
			// EZ GUI makes the knob itself as a child of the slider.
			GameObject knobObject = new GameObject(name + " - Knob");
			knobObject.transform.parent = transform;
			knobObject.transform.localPosition = Vector3.zero;
			knob = knobObject.AddComponent<UIScrollKnob>();
		}
		knob.slider = this;
		PlaceKnob();
	}

	public float Value
	{
		get { return m_value; }
		set
		{
			m_value = Mathf.Clamp01(value);
			PlaceKnob();
			RaiseValueChanged();
			InvokeWiredMethod();
		}
	}

	// The knob sits along the slider's width, at the left end for 0 and the right end for 1.
	void PlaceKnob()
	{
		if (knob == null)
		{
			return;
		}
		Vector3 position = knob.transform.localPosition;
		position.x = (m_value - 0.5f) * width;
		knob.transform.localPosition = position;
	}

	// The slider reacts to its value being set, not to taps.
	protected override void HandleInput(ref POINTER_INFO ptr)
	{
	}
}
