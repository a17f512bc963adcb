namespace Being
{
    /// <summary>
    /// HelpData class.
    /// </summary>
    public class HelpData : ActorData
    {
        /// <summary>
        /// Help text this actor shows.
        /// </summary>
        public string Text;
    }
}
