/*
 * Holds a Unity WWW; yielding WaitForResponse waits for it, then stores its error in exception.
 */
using System.Collections;
using UnityEngine;

public class WWWRequest
{
	public WWW www;
	public string exception;

	public WWWRequest(WWW www)
	{
		this.www = www;
	}

	public IEnumerator WaitForResponse()
	{
		yield return www;
		exception = www.error;
	}

	public string ResponseText()
	{
		return www.ResponseText();
	}
}
