/*
 * A float made from a qfloat by implicit conversion and read back as a plain float.
 */
namespace GameLogicBase
{
	public struct lfloat
	{
		private pfloat value;

		public static implicit operator lfloat(qfloat v)
		{
			return new lfloat { value = v.value };
		}

		public static implicit operator float(lfloat v)
		{
			return v.value;
		}
	}
}
