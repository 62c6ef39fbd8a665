using Boomlagoon.JSON;
using System.Collections.Generic;

    public class TransactionContainer :RequestDecoder<TransactionContainer>
    {	
        public List<Transaction> transactionQueue = new List<Transaction>();
        public TransactionContainer () { }

        public static TransactionContainer Deserialize(string s)
        {
            return DeserializeJson(JsonObject.Parse(s));
        }
        public static TransactionContainer DeserializeJson(JsonObject source)
        {
            if (source == null)
                return null;

            var instance = new TransactionContainer();
            var transactionQueueKey = source.GetArray("transactionQueue"); //List of Transaction objects	
            if (transactionQueueKey != null)
            {
                instance.transactionQueue = new List<Transaction>();
                foreach (var value in transactionQueueKey)
                {
                    instance.transactionQueue.Add(Transaction.DeserializeJson(value.Obj));
                }
            }
	        instance.OnDeserialized();		
	        return instance;
        }

	    public override string Serialize()
	    {
	        return SerializeJson().ToString();
	    }

        public JsonObject SerializeJson(){
    	    var result = new JsonObject();
	        result.Add("_t", "TransactionContainer");	
            if (transactionQueue != null) //List of Transaction objects	
            {
                var transactionQueueKey = new JSONArray();
                foreach (var value in transactionQueue)
                {
                    if (value != null)
                        transactionQueueKey.Add(value.SerializeJson());
                    else
                        transactionQueueKey.Add(new JSONValue((JsonObject)null));
                }
                result.Add("transactionQueue", transactionQueueKey);		
            }
	        return result;
        } 
    
    	public int GetUnreportedTransactionsCount()
    	{
    		return transactionQueue.Count;
    	}
    }
