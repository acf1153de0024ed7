using UnityEngine;

/// <summary>
/// One volume slider of the game options: it shows and sets the volume of a group of audio layers.
/// The UISlider is below it in the slider prefab; moving it sets every layer of the group.
/// </summary>
public class C_VolumeLayerSlider : MonoBehaviour
{
	public string m_GroupName = string.Empty;
	public string[] m_Layers = new string[0];
	public UISlider m_pSlider;
	public SpriteText m_pLabel;

	private float m_LastValue = -1.0f;

	public void SetTargetLayers(string groupName, string[] layers)
	{
		m_GroupName = groupName;
		m_Layers = layers ?? new string[0];
		FindComponents();

		if (m_pLabel != null)
		{
			m_pLabel.Text = groupName;
		}

		// the group shows the volume of its first layer
		float volume = C_AudioLayerManager.DEFAULT_VOLUME;
		if (m_Layers.Length > 0)
		{
			volume = C_AudioLayerManager.GetLayerVolume(m_Layers[0]);
		}
		if (m_pSlider != null)
		{
			m_pSlider.Value = volume;
		}
		m_LastValue = volume;
	}

	void FindComponents()
	{
		if (m_pSlider == null)
		{
			m_pSlider = GetComponentInChildren<UISlider>();
		}
		if (m_pLabel == null)
		{
			m_pLabel = GetComponentInChildren<SpriteText>();
		}
	}

	void Update()
	{
		if (m_pSlider == null)
		{
			return;
		}
		if (m_pSlider.Value != m_LastValue)
		{
			ApplyVolume(m_pSlider.Value);
		}
	}

	public void ApplyVolume(float volume)
	{
		m_LastValue = volume;
		foreach (string layer in m_Layers)
		{
			C_AudioLayerManager.SetLayerVolume(layer, volume);
		}
	}
}
