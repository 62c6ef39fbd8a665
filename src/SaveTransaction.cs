/*
 * Records save transactions and keeps them in Prefs until they are finished. SaveTransaction
 * describes one save by local hash, description, remote hash and date, and round-trips through
 * JSON. SaveTransactions numbers each started transaction from a counter, keeps them in a
 * dictionary keyed by that number, and writes the whole set back to Prefs after every start or
 * finish; Create rebuilds it from the same Prefs entry. HasHash lets callers ask whether a local
 * save hash belongs to an open transaction.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class SaveTransaction
{
    /// <summary>
    /// Set to the local time when the object is created; DeserializeJson keeps that value when the
    /// stored date is missing, empty or unreadable.
    /// </summary>
    public DateTime Date = DateTime.Now;
    /// <summary>
    /// Hash of the save created locally
    /// </summary>
    public string LocalSaveHash;
    /// <summary>
    /// More precise description of the save. 
    /// Ex: "Earned rubies", "Level up", important things to know about save transaction
    /// </summary>
    public string LocalDescription;
    /// <summary>
    /// Save hash from the save on the server with which the local save was merged.
    /// </summary>
    public string RemoteSaveHash;

    public SaveTransaction()
    {
    }

    #region Deserializers
    public static SaveTransaction Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }
    
    public static SaveTransaction DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        SaveTransaction result = new SaveTransaction();
        result.LocalSaveHash = (source.GetString("LocalSaveHash"));
        result.LocalDescription = (source.GetString("LocalDescription"));
        result.RemoteSaveHash = (source.GetString("RemoteSaveHash"));
        if(source.GetString("Date") != null && source.GetString("Date") != "")
        {
            try
            {
                // Parsed with the invariant culture to match the format SerializeJson writes, so
                // stored dates read the same under any device locale.
                result.Date = DateTime.Parse(source.GetString("Date"), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException) {
                // A bad date is logged and the record is still returned, with Date left at its
                // creation time.
                Debug.Log ("Wrong date format: " + source.GetString("Date"));
            }
        }
        return result;
    }
    #endregion

    #region Serializers
    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", "SaveTransaction");
        if (LocalSaveHash != null)
            jsonObject.Add("LocalSaveHash", LocalSaveHash);
        if (LocalDescription != null)
            jsonObject.Add("LocalDescription", LocalDescription);
        if (RemoteSaveHash != null)
            jsonObject.Add("RemoteSaveHash", RemoteSaveHash);
        // Date is skipped only when it equals default(DateTime); the field starts at DateTime.Now,
        // so in practice it is written. The invariant general format has no fractions of a second,
        // so those are lost on a round trip.
        if (Date != new System.DateTime())
            jsonObject.Add("Date", Date.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return jsonObject;
    }
    #endregion

    public override string ToString()
    {
        return string.Format("LocalSaveHash: {0}, LocalDescription: {1}, RemoteSaveHash: {2}, Date: {3}", LocalSaveHash, LocalDescription, RemoteSaveHash, Date);
    }
}

public class SaveTransactions : RequestDecoder<SaveTransactions>
{
    /// <summary>
    /// Last number handed out; StartTransaction only increments it, and it is persisted so
    /// numbering continues after a reload.
    /// </summary>
    public int lastTransactionNumber = 0;
    /// <summary>
    /// Open transactions keyed by their number; FinishTransaction removes them.
    /// </summary>
    public Dictionary<int, SaveTransaction> transactions = new Dictionary<int, SaveTransaction>();

    public SaveTransactions()
    {
    }

    #region Deserializers

    public static SaveTransactions Deserialize(string s)
    {
        return DeserializeJson( JsonObject.Parse( s ));
    }


    public static SaveTransactions DeserializeJson(JsonObject source)
    {
        if( source == null )
            return null;
        SaveTransactions result = new SaveTransactions();
        result.lastTransactionNumber = (int)( source.GetLong( "lastTransactionNumber" ));
        JsonObject jsonObject = source.GetObject("transactions");
        if (jsonObject != null)
        {
            result.transactions = new Dictionary<int, SaveTransaction>();
            foreach (var pair in jsonObject)
            {
                int key;
                // A leading '+' is stripped before parsing; a key that still fails to parse
                // becomes 0. Keys "+5" and "5" both map to 5, and two unparsable keys both map to
                // 0, so Add throws on the second one, which Create catches.
                int.TryParse(pair.Key.TrimStart('+'), out key);
                SaveTransaction value = SaveTransaction.DeserializeJson(pair.Value.Obj);
                result.transactions.Add(key, value);
            }
        }
        result.OnDeserialized();
        return result;
    }

    #endregion

    #region Serializers

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add( "_t", "SaveTransactions" );
        if( lastTransactionNumber != 0 )
            jsonObject.Add( "lastTransactionNumber", (long)( lastTransactionNumber ));
        if (transactions != null)
        {
            JsonObject transactionsObject = new JsonObject();
            foreach (KeyValuePair<int, SaveTransaction> data in transactions)
            {
                // Null entries are dropped from the output, so they do not survive a save and
                // reload.
                if (data.Value == null)
                    continue;
                
                // Keys are written with int.ToString, so key 7 becomes "7", which DeserializeJson
                // parses back to 7.
                transactionsObject.Add( data.Key.ToString(), data.Value.SerializeJson());
            }
            jsonObject.Add( "transactions", transactionsObject );
        }
        return jsonObject;
    }

    #endregion

    /// <summary>
    /// Takes the next number and persists at once. With lastTransactionNumber 3 the transaction is
    /// stored under 4 and 4 is returned; after FinishTransaction(4) the counter stays 4, so the
    /// next start uses 5 and numbers are not reused. If the new number is already a key, Add throws
    /// after the counter has moved and Save does not run.
    /// </summary>
    public int StartTransaction(SaveTransaction transaction)
    {
        lastTransactionNumber ++;
        transactions.Add(lastTransactionNumber, transaction);
        Save();
        return lastTransactionNumber;
    }

    public void FinishTransaction(int transaction)
    {
        // Removing an unknown number changes nothing, but the set is still saved.
        transactions.Remove(transaction);
        Save();
    }

    /// <summary>
    /// Rebuilds the set from Prefs; no stored text, or any exception while reading or parsing,
    /// yields a fresh empty set with the counter at 0, and the exception is logged.
    /// </summary>
    public static SaveTransactions Create()
    {
        try
        {
            string serializedTransactions = Prefs.GetString(PrefsKind.SaveTransactions, string.Empty);
            if (!string.IsNullOrEmpty(serializedTransactions))
                return SaveTransactions.Deserialize(serializedTransactions);
        
            return new SaveTransactions();   
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return new SaveTransactions();
        }
    }

    public void Save()
    {
        try
        {
            // Serialize runs before the Prefs write, so a failure while serializing leaves the
            // stored entry untouched; any failure here is logged and not rethrown.
            string serializedTransactions = Serialize();
            Prefs.SetString(PrefsKind.SaveTransactions, serializedTransactions);
            Prefs.Save();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public bool HasHash(string saveHash)
    {
        // Linear scan over all open transactions comparing hashes by string equality; each stored
        // value must be non-null for this to run.
        foreach(KeyValuePair<int, SaveTransaction> transaction in transactions)
        {
            if(transaction.Value.LocalSaveHash == saveHash)
                return true;
        }
        return false;
    }

    public void LogTransactions()
    {
        foreach (KeyValuePair<int, SaveTransaction> transaction in transactions)
        {
            // Logs each open transaction with its number, then the counter.
            Debug.Log("SAVE: transaction " + transaction.Key + ": " + transaction.Value);
        }
        Debug.Log("SAVE: transaction list done. Current index = " + lastTransactionNumber);
    }
}
