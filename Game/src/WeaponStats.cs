/// <summary>
/// A melee weapon's stats at a level, as LevelInfo computes them.
/// </summary>
public struct WeaponStats
{
    public float damage;
    public float health;
    public float speed;
    public int specialProperty;
    public float spValue;

    public WeaponStats(float damage, float health, float speed, int specialProperty, float spValue)
    {
        this.damage = damage;
        this.health = health;
        this.speed = speed;
        this.specialProperty = specialProperty;
        this.spValue = spValue;
    }
}
