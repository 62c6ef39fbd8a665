/*
 * Holds a request's path, optional JSON body and headers. url returns the path unless a subclass
 * overrides it, and Serialize writes the body or, without one, an object holding only _t with the
 * runtime class name.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AbstractRequest
{
	public Dictionary<string, string> headers = new Dictionary<string, string>();
	private readonly string path;
	private readonly JsonObject body;

	public AbstractRequest()
	{
	}

	public AbstractRequest(string path, JsonObject body = null)
	{
		this.path = path;
		this.body = body;
	}

	public virtual string url
	{
		get
		{
			return path;
		}
	}

	public void AddHeader(string name, string value)
	{
		// A repeated header name replaces the earlier value.
		headers[name] = value;
	}

	public virtual string Serialize()
	{
		return (body ?? new JsonObject { { "_t", GetType().Name } }).ToString();
	}
}
