namespace Being
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the game.
        /// </summary>
        static void Main(string[] args)
        {
            using (BeingGame game = new BeingGame())
            {
                game.Run();
            }
        }
    }
}
