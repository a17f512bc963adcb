namespace Being
{
    /// <summary>
    /// One speaker's line of a conversation
    /// </summary>
    public class DialogueData
    {
        public string speaker;
        public string text;

        public DialogueData(string speaker, string text)
        {
            this.speaker = speaker;
            this.text = text;
        }
    }
}
