namespace Being
{
    /// <summary>
    /// One speaker's line of a conversation
    /// </summary>
    public class DialogueData
    {
        public string speaker;
        public string text;

        /// <summary>
        /// s is the speaker name and t is the line.
        /// </summary>
        public DialogueData(string s, string t)
        {
            speaker = s;
            text = t;
        }
    }
}
