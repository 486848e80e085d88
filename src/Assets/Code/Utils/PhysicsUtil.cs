/*
 * Returns the mouse's physics hit point and tests points against bounds.
 */
using UnityEngine;

namespace NorvaDex.Utils
{
	public sealed class PhysicsUtil
	{
		private PhysicsUtil() {}

		public static Vector3 GetPhyWorldPoint()
		{
			Vector3 point = Vector3.zero;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Casts from the main camera through the mouse up to 10000 units; a miss returns
			// Vector3.zero, which looks the same as a hit at the origin.
			if (Physics.Raycast(ray, out hit, 10000f))
				point = hit.point;
			return point;
		}

		/// <summary>
		/// Checks x and z inclusively and ignores y.
		/// </summary>
		public static bool IsPointInBounds(Bounds _bounds, Vector3 _point)
		{
			bool inside = false;
			Vector3 min = _bounds.min;
			Vector3 max = _bounds.max;
			if (_point.x >= min.x && _point.x <= max.x && _point.z >= min.z && _point.z <= max.z)
				inside = true;
			return inside;
		}
	}
}
