using System;

/// <summary>
/// The gold and shards one level of an item costs.
/// </summary>
[Serializable]
public class UpgradeCost
{
    public int Gold;
    public int Shards;
}
