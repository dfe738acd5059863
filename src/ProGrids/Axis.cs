/*
 * Bit flags for snap axes: NegY is 22 and NegZ is 50, so they share bits with Y and Z.
 */
using System;

namespace ProGrids
{
	[Flags]
	public enum Axis
	{
		None	= 0,
		X 		= 1 << 0,
		Y 		= 1 << 1,
		Z 		= 1 << 2,
		NegX 	= 1 << 3,
		NegY	= 1 << 4 | 1 << 2 | 1 << 1,
		NegZ	= 1 << 5 | 1 << 4 | 1 << 1
	}
}
