/*
 * Deserializes a JSON string and looks for a "rooms" entry inside the object stored under "data",
 * which is itself nested under the top-level "data" key.
 */
using System.Collections.Generic;
using UnityEngine;

public class AcceptedRequest
{
    private const string FIELD_RESPONCE_DATA = "data";
    private const string FIELD_RESPONCE_DATA_SUBFIELD = "data";
    private const string FIELD_RESPONCE_DATA_SUBFIELD_ROOMS = "rooms";

    public AcceptedRequest(string jsonString)
    {
        Dictionary<string, object> container = JSONUtil.Deserialize(jsonString) as Dictionary<string, object>;
        if(container.ContainsKey(FIELD_RESPONCE_DATA))
        {
            var fullResponce = container[FIELD_RESPONCE_DATA] as Dictionary<string, object>;
            // The outer object must hold its own "data" key, or the indexer throws
            // KeyNotFoundException; a non-dictionary value there gives null and the rooms check is
            // skipped.
            var data = fullResponce[FIELD_RESPONCE_DATA_SUBFIELD] as Dictionary<string, object>;
            if(data != null && data.ContainsKey(FIELD_RESPONCE_DATA_SUBFIELD_ROOMS))
            {
            }
        }
    }
}
