/*
 * Builds a masked float as sign*mantissa*10^exponent, so (1, 25, -1) gives about 2.5.
 */
using System;

namespace GameLogicBase
{
	public struct qfloat
	{
		internal readonly pfloat value;

		public qfloat(int sign, int mantissa, int exponent)
		{
			value = sign * mantissa * (float)Math.Pow(10, exponent);
		}
	}
}
