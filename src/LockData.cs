namespace Being
{
    /// <summary>
    /// LockData class.
    /// </summary>
    public class LockData : ActorData
    {
        /// <summary>
        /// Colour of the lock.
        /// </summary>
        public int Color;
    }
}
