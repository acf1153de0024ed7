// Stand-in for the A* Pathfinding Project: Pathfinding.Util.ListPool (reuses lists to spare allocations).
using System.Collections.Generic;

namespace Pathfinding.Util
{
	public static class ListPool<T>
	{
		private static readonly Stack<List<T>> s_Pool = new Stack<List<T>>();

		public static List<T> Claim()
		{
			return s_Pool.Count > 0 ? s_Pool.Pop() : new List<T>();
		}

		public static void Release(List<T> list)
		{
			list.Clear();
			s_Pool.Push(list);
		}
	}
}
