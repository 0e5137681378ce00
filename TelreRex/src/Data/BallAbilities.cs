namespace TelreRex.Data
{
    /// <summary>
    /// possible abilities for golf balls
    /// </summary>
    public enum BallAbilities
    {
        /// <summary>
        /// None is the default value for a newly created Ball.
        /// </summary>
        None, Explode, WindResist
    }
}
