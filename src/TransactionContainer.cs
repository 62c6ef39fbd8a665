/*
 * Wraps a queue of Transaction objects for JSON. DeserializeJson rebuilds the list element by
 * element and then calls OnDeserialized, SerializeJson writes the list back in the same order, and
 * GetUnreportedTransactionsCount reports its size.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;

    public class TransactionContainer :RequestDecoder<TransactionContainer>
    {	
        /// <summary>
        /// The queue starts empty, so a new container counts 0. A deserialized one with no
        /// "transactionQueue" array keeps this empty list rather than null.
        /// </summary>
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
            var transactionQueueJson = source.GetArray("transactionQueue"); //List of Transaction objects	
            if (transactionQueueJson != null)
            {
                instance.transactionQueue = new List<Transaction>();
                foreach (var value in transactionQueueJson)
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
                var transactionQueueJson = new JSONArray();
                foreach (var value in transactionQueue)
                {
                    // A null entry becomes JSON null instead of being skipped, so the array keeps
                    // the queue's length and positions.
                    if (value != null)
                        transactionQueueJson.Add(value.SerializeJson());
                    else
                        transactionQueueJson.Add(new JSONValue((JsonObject)null));
                }
                result.Add("transactionQueue", transactionQueueJson);		
            }
	        return result;
        } 
    
    	public int GetUnreportedTransactionsCount()
    	{
    		// Counts every entry, null ones included. For example, three transactions and one null
    		// give 4.
    		return transactionQueue.Count;
    	}
    }
