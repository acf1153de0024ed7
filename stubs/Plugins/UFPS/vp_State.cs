// Stand-in for UFPS: vp_State (a named state of a component, with the preset of values it sets while enabled).
using System.Collections.Generic;

[System.Serializable]
public class vp_State
{
	public string Name;
	public bool Enabled;
	public bool Allowed = true;

	/// <summary>
	/// the values (public field name -> value) that this state puts on its component while enabled.
	/// </summary>
	public Dictionary<string, object> Preset = new Dictionary<string, object>();

	public vp_State()
	{
	}

	public vp_State(string name)
	{
		Name = name;
	}
}
