using System;
using Microsoft.Xna.Framework;

namespace Carrum
{
    public class StoredGameSettings
    {
        // Remember game settings from main menu selection in this object
        public Boolean Active;      // Record exists or not
        public int Table;           // Table Setting
        public int GameMode;        // Game Option
        public int MenuMode;        // 0= Local, 1= Online
        public int Frames;          // Total frames to play...
        public int Players;
        /// <summary>
        /// Striker, Controller and IsAIPlayer are indexed by seat 0-3, four entries each, matching
        /// the four-player limit.
        /// </summary>
        public int[] Striker = new int[4];           // Ref to stored settings
        public PlayerIndex[] Controller = new PlayerIndex[4];    // 0 = keyboard, 1,2,3 = gamepad number index, on change the respective gamepad and keyboard index will be negated and the 5 followed by index for nearest gamepad index, then on new game changed to an actual named gamepad index of the 5 followed by index. ugh!
        public Boolean[] IsAIPlayer = new Boolean[4];   // Store as last from previous session
    }
}
