using System;

namespace Carrum
{
    public class GameMode
    {
        // Game option settings, stored here to make all frame mode references more readable than using an array
        public Boolean LoadGameRequested;               // Load game
        public Boolean SaveGameRequested;               // Save game
        public Boolean SaveAndQuitRequested;            // Save and quit
        /// <summary>
        /// Only types 5 and 6 use the pot-all fields at the end of the class.
        /// </summary>
        public int Type;                                // 0=Endless,1=Best of,2=First to,3=Winning margin,4=First clears,5=Pot all,6=time attack
        public int TotalFrames;                         // Total number of frames in carrum game 
        public int PointsFinishLine;                    // How many points the winning frame has to have...
        public int ClearWinningMargin;                  // How many balls a player has to clear by in 3rd option
        public int CurrentFrameNumber;                  // Self Explanatory
        public int FirstBreak;                          // Which of the 4 players started first
        public int BestOfTotal;                         // e.g. Best of 31
        public int WinningPlayer;                       // Which player last won    
        public Boolean GameIsFinished;                  // Self-Explanatory
        /// <summary>
        /// 0 local, 1 hosting a system link game, 2 joining one, 3 hosting a LIVE game, 4 joining
        /// one. Player.NetGameStatus copies it for seats played here.
        /// </summary>
        public int NetStatus;                           // 0 = local, 1 = online, 3 = spectator
        public int Players;                             // Serves as singleplayer only, or session only
        public int Friends;                             // for a network/online game read the number of friends available
        public Boolean LobbyMode;                       // Join existing game
        public Boolean ChoosingGame;                    // Set on startup when all 3 (host, session and lobby) statuses are declined
        public Boolean InProgress;                      // Game in progress, required to display pause resume on escape
        public int CurrentTurnPlayerIndex;              // Index of the player next to take their go (actually taking their go if InProgress)
        /// <summary>
        /// Every strike raises ShotNumber, but TurnNumber changes only when play passes to another
        /// player. Two pots and then a miss by one player count as three shots in one turn.
        /// </summary>
        public int ShotNumber;                          // The total number of strikes this frame
        public int TurnNumber;                          // The total number of non consecutive turns this frame
        // Specific to 5 and 6
        public DateTime PotAllStarted;
        public string PotAllTime;
        public int PottedThisPlayer;
    }
}
