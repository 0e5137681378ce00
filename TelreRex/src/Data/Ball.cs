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
        /// <summary>
        /// The abilityValue argument is stored as AbilityPower.
        /// </summary>
        public Ball(BallAbilities ballAbility, float abilityValue, float abilityRange)
        {
            BallAbility = ballAbility;
            AbilityPower = abilityValue;
            AbilityRange = abilityRange;
        }
    }
}
