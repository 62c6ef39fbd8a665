/*
 * Stores a float's bits XORed with a mask from PintHelper.masks, plus a check value of
 * data*31+mask. Reading recomputes the check and calls PintHelper.Tampered on a mismatch before
 * returning the unmasked value.
 */
using System;

public struct pfloat
{
	private readonly int mask;
	private readonly int data;
	private readonly int check;

	public pfloat(float value)
	{
		mask = PintHelper.masks.Next();
		data = BitConverter.SingleToInt32Bits(value) ^ mask;
		check = data * 31 + mask;
	}

	public float GetValue()
	{
		if (check != data * 31 + mask)
		{
			PintHelper.Tampered();
		}
		return BitConverter.Int32BitsToSingle(data ^ mask);
	}

	public static implicit operator float(pfloat v)
	{
		return v.GetValue();
	}

	public static implicit operator pfloat(float v)
	{
		return new pfloat(v);
	}

	public override string ToString()
	{
		return GetValue().ToString();
	}
}
