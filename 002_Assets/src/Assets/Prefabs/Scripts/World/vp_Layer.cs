using UnityEngine;

/// <summary>
/// in the Unity Editor, go: 'Edit > Project Settings > Tags and
/// Layers'. there, you will find entries under 'User Layers' and
/// 'Builtin Layers'. only the User Layers are fit for changes,
/// that's why only they can be found inside 'vp_Layer'. this singleton
/// contains the layers for your convenience, ordered by their 'Layer ID.'
/// NOTE: VISIBLE STRINGS IN INSPECTOR SHOW LAYER *NAMES*, WHILE VALUES
/// COME FROM LAYER *INDEXES*! those are different things, so PLEASE READ
/// THE FOLLOWING... UNITY LAYERS HAVE 3 PROPERTIES:
///
/// > NAME: the visible text in the Unity Editor. not relevant to a script!
/// > INDEX: the number that the script uses to refer to a layer. this is
/// the same as the Layer ID.
///  vp_Layer deals with these exclusively.
/// > VALUE: the binary equivalent to a given Layer ID. this is used by
/// many Unity methods (e.g. Physics.) alongside Layer IDs.
///  EXAMPLE:
/// Layer                              Layer ID       Value
/// -------------------------------------------------------
///     Ignore Raycast  ................. 2 ......... 4 (0100)
///     Reserved 1 (not shown in editor) 3 ......... 8 (1000)
///     User Layer 31 ................... 31 ....... 2147483648
/// -------------------------------------------------------
/// </summary>
public sealed class vp_Layer
{

	/// <summary>
	/// Possible Layer ID range: 0 - 31
	///
	/// Layer                              ID       Value
	/// -------------------------------------------------------
	///     Ignore Raycast  ................. 2 ......... 4 (0100)
	///     Reserved 1 (not shown in editor) 3 ......... 8 (1000)
	///     User Layer 31  .................. 31 ........ 2147483648
	/// -------------------------------------------------------
	/// </summary>
	public const int Weapon = 31;
	public const int Player = 30;
	public const int Debris = 29;
	public const int Props = 28;
	public const int None = 0;

	/// <summary>
	/// singleton instance
	/// </summary>
	public static readonly vp_Layer instance = new vp_Layer();


	/// <summary>
	/// The private constructor makes instance the only object. Reading instance or calling Set runs
	/// the static constructor that sets up collisions. Reading only the layer constants does not,
	/// since const values are compiled into the callers.
	/// </summary>
	private vp_Layer()
	{
	}


	/// <summary>
	/// sets up the physics
	/// </summary>
	static vp_Layer()
	{
		// set up the layer physics
		Physics.IgnoreLayerCollision(Player, Debris);
		Physics.IgnoreLayerCollision(Debris, Debris);
		Physics.IgnoreLayerCollision(Player, 17);
		Physics.IgnoreLayerCollision(Player, 18);
		Physics.IgnoreLayerCollision(Player, 19);
	}


	/// <summary>
	/// robust wrapper for Unity's gameObject.layer. sets the object's layer ID. includes
	/// parameter for recursive application in nested hierarchies. also includes a safety
	/// clamp for setting a layer ID beyond range 0 - 31
	///
	/// EXAMPLE:
	/// vp_Layer.Set(myChildOfMine.gameObject, vp_Layer.None, true);
	/// </summary>
	public static void Set(GameObject obj, int layer, bool recursive = false)
	{
		// Weapon is 31, the highest layer ID, so it doubles as the upper bound. Changing its value
		// changes the accepted range.
		if (layer < 0 || layer > Weapon)
		{
			Debug.LogError("vp_Layer: Attempted to set layer id out of range [0-31].");
			return;
		}
		obj.layer = layer;
		if (!recursive)
			return;
		// Applies to every descendant. An out-of-range layer returns before any object is changed.
		foreach (Transform t in obj.transform)
			vp_Layer.Set(t.gameObject, layer, true);
	}
}
