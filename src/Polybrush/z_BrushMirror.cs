/*
 * Bit flags for mirror axes, which combine: X|Z is 5.
 */
using System;

namespace Polybrush
{
// Masks for determining which axis/plane an object is mirrored on
	[Flags]
	public enum z_BrushMirror
	{
		None = 0,
		X 	 = 1 << 0,
		Y	 = 1 << 1,
		Z	 = 1 << 2
	}
}
