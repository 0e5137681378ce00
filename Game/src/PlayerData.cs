/// <summary>
/// The local player's data: inventory, balances, the daily challenge and the chest progress.
/// </summary>
public class PlayerData
{
    public PlayerInventory Inventory { get; private set; } = new PlayerInventory();

    public int Gold { get; set; }
    public int Gems { get; set; }

    public TelreRex.DailyChallenge.DailyChallenge DailyChallenge { get; set; }
    public int DailyChallengeTicketCount { get; set; }

    public int CurrentEnemiesKilled { get; set; }
    public int CurrentStars { get; set; }

    /// <summary>
    /// Seconds until the chest timers run out; zero or less means ready.
    /// </summary>
    public long SecondsRemainingNinjasKilledChest { get; set; }
    public long SecondsRemainingStarChest { get; set; }
}
