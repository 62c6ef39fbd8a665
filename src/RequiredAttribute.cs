/*
 * Attribute carrying an optional message, which is null when the argument is omitted.
 */
using System;

public class RequiredAttribute : Attribute
{
	public readonly string message;

	public RequiredAttribute(string message = null)
	{
		this.message = message;
	}
}
