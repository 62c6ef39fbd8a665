/*
 * Attribute carrying a free-text reason, readable through reflection from the reason field.
 */
using System;

public class OutdatedAttribute : Attribute
{
	public readonly string reason;

	public OutdatedAttribute(string reason)
	{
		this.reason = reason;
	}
}
