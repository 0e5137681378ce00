using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Class used to represent data for a golf ball
    /// </summary>
    [Serializable]
    public class Ball : Item
    {
        /// <summary>
        /// Which ability this ball has; None means the power and range values have no ability to
        /// apply to.
        /// </summary>
        public BallAbilities BallAbility;
        public float AbilityPower;
        public float AbilityRange;

        public Ball() {}
        public Ball(BallAbilities ballAbility, float abilityPower, float abilityRange)
        {
            BallAbility = ballAbility;
            AbilityPower = abilityPower;
            AbilityRange = abilityRange;
        }
    }
}
