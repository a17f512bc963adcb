using System;

namespace Being
{
    /// <summary>
    /// PowerupData class.
    /// </summary>
    public class PowerupData : ActorData
    {
        /// <summary>
        /// Type of powerup.
        /// </summary>
        public int Type;
    }
}
