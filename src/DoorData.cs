namespace Being
{
    /// <summary>
    /// DoorData class.
    /// </summary>
    public class DoorData : ActorData
    {
        /// <summary>
        /// Name of the exit.
        /// </summary>
        public string ExitName;
    }
}
