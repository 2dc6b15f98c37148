/*
 * Entry point that creates the SP_Game, runs it, then disposes it on exit.
 */
namespace IxnoVik
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (SP_Game game = new SP_Game())
            {
                game.Run();
            }
        }
    }
}
