/*
 * Request body that reports a scheduled task's outcome to the server's "task/updateStatus"
 * endpoint. It is built by CreateRequest and serialized to JSON with a "_t" type tag.
 */
using Boomlagoon.JSON;

public class ScheduledTaskStatusRequest : AbstractRequest
{
    public long taskId;
    public string data;

    private ScheduledTaskStatusRequest(long taskId, string data)
    {
        this.taskId = taskId;
        this.data = data;
    }

    /// <summary>
    /// This parameterless constructor lets DeserializeJson fill the fields with an object
    /// initializer.
    /// </summary>
    public ScheduledTaskStatusRequest()
    {
    }

    public override string url
    {
        get { return "task/updateStatus"; }
    }

    public static AbstractRequest CreateRequest(long taskId, string data)
    {
        // Returns null when Auth.currentAuth is null, so the caller gets no request to send.
        if (Auth.currentAuth == null)
        {
            return null;
        }
        return Server.WrapRequest(new ScheduledTaskStatusRequest(taskId, data));
    }

    public static ScheduledTaskStatusRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static ScheduledTaskStatusRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        return new ScheduledTaskStatusRequest
        {
            taskId = source.GetLong("taskId"),
            data = source.GetString("data")
        };
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        var target = new JsonObject();
        target.Add("_t", new JSONValue("ScheduledTaskStatusRequest"));

        // A zero taskId and null data are left out of the JSON.
        if (taskId != 0)
        {
            target.Add("taskId", new JSONValue(taskId));
        }

        if (data != null)
        {
            target.Add("data", new JSONValue(data));
        }
        return target;
    }
}
