// Stand-in for the A* Pathfinding Project: Pathfinding.GraphNode (a point of a navigation graph).
namespace Pathfinding
{
	public class GraphNode
	{
		public Int3 position;		// millimetres
		public bool Walkable = true;
		public uint Area = 0;
		public uint Tag = 0;

		public GraphNode(Int3 position)
		{
			this.position = position;
		}
	}
}
