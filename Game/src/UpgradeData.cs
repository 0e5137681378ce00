using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// What each item level costs to reach, indexed by level, read from the title data's JSON array.
/// </summary>
public class UpgradeData
{
    public List<UpgradeCost> Upgrades { get; private set; }

    public static UpgradeData CreateFromJson(string json)
    {
        return new UpgradeData()
        {
            Upgrades = JsonConvert.DeserializeObject<List<UpgradeCost>>(json)
        };
    }
}
