using System.Collections.Generic;
using Newtonsoft.Json;
using TelreRex.Data;

/// <summary>
/// The resorts and their holes, read from the title data's JSON array.
/// </summary>
public class ResortData
{
    public List<Resort> Resorts { get; private set; }

    public static ResortData CreateFromJson(string json)
    {
        return new ResortData()
        {
            Resorts = JsonConvert.DeserializeObject<List<Resort>>(json)
        };
    }
}
