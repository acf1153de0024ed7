// Stand-in for UFPS: vp_Component (base of the UFPS components: states set, enabled, allowed and reset by name).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps a list of named states. The "Default" state holds the component's tweakable
/// values (its public fields of value type whose names don't start with "m_"), taken at
/// Start or by RefreshDefaultState. Whenever a state is set, the component returns to its
/// default values, then every enabled state applies its preset, in list order.
/// </summary>
public class vp_Component : MonoBehaviour
{
	public List<vp_State> States = new List<vp_State>();

	protected vp_State m_DefaultState;

	protected virtual void Start()
	{
		if (m_DefaultState == null)
			RefreshDefaultState();
	}

	/// <summary>
	/// takes the component's current tweakable values as its default state.
	/// </summary>
	public void RefreshDefaultState()
	{
		vp_State state = new vp_State("Default");
		state.Enabled = true;
		foreach (FieldInfo field in PresetFields())
			state.Preset[field.Name] = field.GetValue(this);
		m_DefaultState = state;
	}

	public vp_State GetState(string state)
	{
		return States.Find(s => s.Name == state);
	}

	/// <summary>
	/// enables or disables a state by name (a state not in the list yet is added, with an
	/// empty preset), then applies the default values and every enabled state's preset.
	/// </summary>
	public virtual void SetState(string state, bool enabled = true)
	{
		if (m_DefaultState == null)
			RefreshDefaultState();
		vp_State found = GetState(state);
		if (found == null)
		{
			found = new vp_State(state);
			States.Add(found);
		}
		if (enabled && !found.Allowed)
			return;
		found.Enabled = enabled;
		ApplyStates();
	}

	public bool StateEnabled(string state)
	{
		vp_State found = GetState(state);
		return found != null && found.Enabled;
	}

	/// <summary>
	/// disables every state and returns the component to its default values.
	/// </summary>
	public virtual void ResetState()
	{
		if (m_DefaultState == null)
			RefreshDefaultState();
		foreach (vp_State state in States)
			state.Enabled = false;
		ApplyStates();
	}

	/// <summary>
	/// allows or disallows a state on this component and the vp_Components below it;
	/// a disallowed state is switched off and can't be enabled.
	/// </summary>
	public void AllowStateRecursively(string state, bool isAllowed)
	{
		foreach (vp_Component component in GetComponentsInChildren<vp_Component>())
			component.AllowState(state, isAllowed);
	}

	public void AllowState(string state, bool isAllowed)
	{
		vp_State found = GetState(state);
		if (found == null)
		{
			found = new vp_State(state);
			States.Add(found);
		}
		found.Allowed = isAllowed;
		if (!isAllowed && found.Enabled)
			SetState(state, false);
	}

	protected void ApplyStates()
	{
		ApplyPreset(m_DefaultState);
		foreach (vp_State state in States)
			if (state.Enabled)
				ApplyPreset(state);
		Refresh();
	}

	private void ApplyPreset(vp_State state)
	{
		if (state == null)
			return;
		Type type = GetType();
		foreach (KeyValuePair<string, object> value in state.Preset)
		{
			FieldInfo field = type.GetField(value.Key, BindingFlags.Public | BindingFlags.Instance);
			if (field != null)
				field.SetValue(this, value.Value);
		}
	}

	/// <summary>
	/// called after the states have changed the component's values.
	/// </summary>
	protected virtual void Refresh()
	{
	}

	private IEnumerable<FieldInfo> PresetFields()
	{
		foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.Name.StartsWith("m_") || field.IsInitOnly || !field.FieldType.IsValueType)
				continue;
			yield return field;
		}
	}
}
