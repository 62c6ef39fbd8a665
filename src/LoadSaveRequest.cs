/*
 * Request with an empty JSON body for the "save/load" endpoint. The factory returns null when
 * nobody is authorized; otherwise it returns whatever Server.WrapRequest gives.
 */
using UnityEngine;

public class LoadSaveRequest : AbstractRequest
{
    public LoadSaveRequest() {
	}

	public override string url {
		get {
			return "save/load";
		}
	}

    public override string Serialize()
    {
        return "{}";
    }

    public static AbstractRequest CreateLoadSaveRequest()
    {
        if (Auth.currentAuth == null) {
            return null;
        }

        LoadSaveRequest request = new LoadSaveRequest();
        return Server.WrapRequest(request);
    }
}
