// Stand-in for the PlayFab SDK's JSON object (PlayFab.Json.JsonObject), the type of a CloudScript result.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PlayFab.Json
{
    /// <summary>A JSON object as a dictionary; ToString gives its JSON text.</summary>
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
