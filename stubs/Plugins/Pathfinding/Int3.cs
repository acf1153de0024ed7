// Stand-in for the A* Pathfinding Project: Pathfinding.Int3 (a position in whole millimetres).
using UnityEngine;

namespace Pathfinding
{
	public struct Int3
	{
		public const float FloatPrecision = 1000.0f;
		public const float PrecisionFactor = 0.001f;

		public int x;
		public int y;
		public int z;

		public Int3(Vector3 position)
		{
			x = (int)System.Math.Round(position.x * FloatPrecision);
			y = (int)System.Math.Round(position.y * FloatPrecision);
			z = (int)System.Math.Round(position.z * FloatPrecision);
		}

		public static explicit operator Int3(Vector3 position)
		{
			return new Int3(position);
		}

		public static explicit operator Vector3(Int3 position)
		{
			return new Vector3(position.x * PrecisionFactor, position.y * PrecisionFactor, position.z * PrecisionFactor);
		}

		public static bool operator ==(Int3 a, Int3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Int3 a, Int3 b) { return !(a == b); }

		public override bool Equals(object other)
		{
			return other is Int3 && (Int3)other == this;
		}

		public override int GetHashCode()
		{
			return x * 73856093 ^ y * 19349663 ^ z * 83492791;
		}

		public override string ToString()
		{
			return "( " + x + ", " + y + ", " + z + ")";
		}
	}
}
