namespace Being
{
    /// <summary>
    /// KeyData class.
    /// </summary>
    public class KeyData : ActorData
    {
        /// <summary>
        /// Colour of the key.
        /// </summary>
        public int Color;
    }
}
