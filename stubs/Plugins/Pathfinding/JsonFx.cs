// Stand-in for the A* Pathfinding Project: the namespace Pathfinding.Serialization.JsonFx (the JSON attributes its graphs are saved with).
using System;

namespace Pathfinding.Serialization.JsonFx
{
	/// <summary>
	/// marks a field or property to be written to JSON.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonMemberAttribute : Attribute
	{
	}
}
