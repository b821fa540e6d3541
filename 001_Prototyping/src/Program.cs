namespace Prototyping
{
#if WINDOWS || XBOX
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (SpaceIntruders game = new SpaceIntruders())
            {
                game.Run();
            }
        }
    }
#endif
}
