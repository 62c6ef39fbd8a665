/*
 * Holds a local and a remote save hash read from JSON and calls OnDeserialized after both are set.
 * It writes them back under a "_t" tag and leaves out any hash that is null.
 */
using System.Text;
using Boomlagoon.JSON;

    public class SaveProgressState :RequestDecoder<SaveProgressState>
    {	
    	public string localSaveHash;	
	public string remoteSaveHash;
        public SaveProgressState () { }

        public static SaveProgressState Deserialize(string s)
        {
            return DeserializeJson(JsonObject.Parse(s));
        }
        public static SaveProgressState DeserializeJson(JsonObject source)
        {
            if (source == null)
                return null;

	    var instance = new SaveProgressState ();
    	    instance.localSaveHash = source.GetString("localSaveHash");
	    instance.remoteSaveHash = source.GetString("remoteSaveHash");
	    instance.OnDeserialized();		
	    return instance;
        }

	public override string Serialize()
	{
	    return SerializeJson().ToString();
	}

        public JsonObject SerializeJson(){
    	var result = new JsonObject();
	result.Add("_t", "SaveProgressState");	
	if (localSaveHash != null)
	    result.Add("localSaveHash", localSaveHash);	
	if (remoteSaveHash != null)
	    result.Add("remoteSaveHash", remoteSaveHash);	
	return result;
        }
    
	public override string ToString()
	{
	    // string.Format prints a null hash as empty text. For example, a null local hash and a
	    // remote hash of abc give "LocalSaveHash: , RemoteSaveHash: abc".
	    return string.Format("LocalSaveHash: {0}, RemoteSaveHash: {1}", localSaveHash, remoteSaveHash);
	}
    }
