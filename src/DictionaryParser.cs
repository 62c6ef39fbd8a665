/*
 * Turns newline-separated "key,value" lines into a dictionary with trimmed keys and values. Any
 * line without exactly one comma is logged and skipped, and a repeated key keeps its last value.
 * Null input returns null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple dictionary parser, could be moved to do asynchronous way.
/// </summary>
public class DictionaryParser : MonoBehaviour {

    public static Dictionary<string, string> Parse(string text) {
        if (text == null) {
            Debug.Log("Text is null");
            return null;
        }

        string[] lines = text.Split('\n');

        if (lines.Length == 0)
            return null;

        Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (string line in lines) {
            // A trailing newline yields an empty last line, which is logged as bad, and a value
            // containing a comma is rejected.
            string[] values = line.Split(',');

            if (values.Length == 2)
                dict[values[0].Trim()] = values[1].Trim();
            else
                Debug.LogError("Bad line:" + line);
        }
        Debug.Log("Parsed dictionary: " + dict.Count);

        return dict;
    }
}
