using System;
using UnityEngine;

namespace Polybrush
{
	///	<summary>
	///	Extension methods for z_BrushMirror.
	///	</summary>
	public static class z_BrushMirrorUtility
	{
		/**
		 *	\brief Convert z_BrushMirror flags to a scale vector, -1 on each mirrored axis.
		 */
		public static Vector3 ToVector3(this z_BrushMirror mirror)
		{
			uint flags = (uint)mirror;
			Vector3 scale = Vector3.one;

			if((flags & 1u) > 0u)
				scale.x = -1f;

			if((flags & 2u) > 0u)
				scale.y = -1f;

			if((flags & 4u) > 0u)
				scale.z = -1f;

			return scale;
		}
	}

	///	<summary>
	///	Extension methods for z_Direction, because I can't easily embed them in the enum.
	///	</summary>
	public static class z_DirectionUtil
	{
		/**
		 *	\brief Convert z_Direction to a Vector3.
		 */
		public static Vector3 ToVector3(this z_Direction dir)
		{
			switch(dir)
			{
				case z_Direction.Up:		return Vector3.up;
				case z_Direction.Right:		return Vector3.right;
				case z_Direction.Forward:	return Vector3.forward;
				default:					return Vector3.zero;
			}
		}
	}
}
