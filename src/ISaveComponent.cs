/*
 * Declares an internal save contract: export key/object pairs and reload state from a JsonParser.
 */
using System.Collections.Generic;

internal interface ISaveComponent {
    IEnumerable<KeyValuePair<string, object>> GetSaveData();
    void LoadSaveData( JsonParser jp );
}
