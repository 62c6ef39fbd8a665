/*
 * Carries a server error code and message as an exception, built from an ErrorRequest, from
 * explicit values or from JSON.
 */
using System;
using Boomlagoon.JSON;

public class ErrorException : Exception
{
	public int code;
	public string error;

	public ErrorException()
	{
	}

	/// <summary>
	/// Copies both fields, so errorObj must be non-null; the base Exception gets no message, so the
	/// details live in code and error, which ToString reports.
	/// </summary>
	public ErrorException(ErrorRequest errorObj)
	{
		code = errorObj.code;
		error = errorObj.error;
	}

	public ErrorException(int code, string error)
	{
		this.code = code;
		this.error = error;
	}

	#region Deserializers

	public static ErrorException Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}


	public static ErrorException DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		return new ErrorException()
		{
			code = (int)(source.GetLong("code")),
			error = source.GetString("error")
		};
	}

	#endregion

	public override string ToString()
	{
		return string.Format( @"Code: {0}, Error: {1}", code, error );
	}
}
