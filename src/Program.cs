namespace Carrum
{
#if WINDOWS || XBOX
    static class Program
    {
        static void Main(string[] args)
        {
            using (Carrum game = new Carrum())
            {
                game.Run();
            }
        }
    }
#endif
}
