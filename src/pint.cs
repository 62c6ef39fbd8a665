/*
 * Holds an int masked and checked the same way as pfloat, and adds a save format. EncryptForSave
 * puts value^SaveKey in the high 32 bits and value*SaveKey in the low 32 bits, then Base64-encodes
 * the 8 bytes. Parse accepts the string only when the two halves agree.
 */
using System;
using Boomlagoon.JSON;

public struct pint
{
	private const int SaveKey = 0x5A3C96E1;

	private readonly int mask;
	private readonly int data;
	private readonly int check;

	public pint(int value)
	{
		mask = PintHelper.masks.Next();
		data = value ^ mask;
		check = data * 31 + mask;
	}

	public int GetValue()
	{
		if (check != data * 31 + mask)
		{
			PintHelper.Tampered();
		}
		return data ^ mask;
	}

	public string EncryptForSave()
	{
		int value = GetValue();
		// The uint cast stops a negative low half from sign-extending over the high 32 bits in the
		// OR.
		return Convert.ToBase64String(BitConverter.GetBytes(((long)(value ^ SaveKey) << 32) | (uint)(value * SaveKey)));
	}

	public static pint Parse(JSONValue json)
	{
		// A null or empty JSON string gives 0 without a tamper report.
		if (json == null || string.IsNullOrEmpty(json.Str))
		{
			return 0;
		}
		try
		{
			long raw = BitConverter.ToInt64(Convert.FromBase64String(json.Str), 0);
			int value = (int)(raw >> 32) ^ SaveKey;
			if ((int)raw == value * SaveKey)
			{
				return value;
			}
		}
		catch (Exception)
		{
		}
		// Bad Base64, too few bytes or halves that disagree all end here: tampering is reported
		// and 0 is returned.
		PintHelper.Tampered();
		return 0;
	}

	public static implicit operator int(pint v)
	{
		return v.GetValue();
	}

	public static implicit operator pint(int v)
	{
		return new pint(v);
	}

	/// <summary>
	/// Returns a new pint built from value+1, so it gets a new mask.
	/// </summary>
	public static pint operator ++(pint v)
	{
		return v.GetValue() + 1;
	}

	public override string ToString()
	{
		return GetValue().ToString();
	}
}
