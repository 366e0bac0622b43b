namespace Carrum
{
    /// <summary>
    /// PlayerWon and PlayerName share the seat index 0-3.
    /// </summary>
    public class NetGameScoreBoard
    {
        public int Played;                          // How many frames have been played so far
        public int Players;                         // How many players
        public int[] PlayerWon = new int[4];        // Array of wins for each player 
        public string[] PlayerName = new string[4]; // Name of each of the players
    }
}
