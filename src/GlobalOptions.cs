using System;

namespace Carrum
{
    /// <summary>
    /// When written to XML, every public field here is saved. The Serializable attribute itself has
    /// no effect on XmlSerializer.
    /// </summary>
    [Serializable]
    public class GlobalOptions
    {
        // Creates instance of GlobalSetting to be stored to XML file, any values that will be serialised and saved MUST have both "get" and "set" or will not work. Some values are 'volatile' i.e. don't need to be initialized before save. If no get/set then declared and initialized here
        // Preferences
        // Audio effects and music
        public float MusicVolume;                        // Music Volume (0-100%), default = 70%
        public float FXVolume;                          // Sound effects volume (0-100%), default = 70%
        // Game settings
        public float Friction;                          // Friction Effect, default = 100%
        public float LowestVelocity;                    // Velocity at which the balls come to a rest (0.0-1.0), default = 0.5
        public float RestrictCameraAngle;               // Whether or not to allow camera to rotate far into the distance or have constraints placed on it - preference
        public int MenSet;                              // Yellow red, white blue etc? But is just preference when starting a game
        // Network game settings
        public Boolean AllowNetSpectators;              // Whether spectators may join a network game
        public Boolean AllowNetSpectatorChat;           // Whether spectators may chat in a network game
        // Other                                        
        public Boolean DisplayFX;                       // Whether or not to draw the skybox
        public Boolean GamePadRumble;                   // Rumbly towers on and off

        // Awards - 1=Perfect Game, 2=Whitewash on points, 3=Online win, 4=Win team,5=Win perfect game, 6=Plays 50 games, 7=potted from break, 8=Won 50, 9=Potted 2 balls simultaneously
        public Boolean PerfectGame;             // personal best > ?,  0% contest on all games
        public Boolean PointsWhiteWash;         // Beat on all points
        public Boolean OnlineWin;               // win an online match
        public Boolean TeamWin;                 // Win team game
        public Boolean Win10Games;              // first 10 league
        public Boolean Play50Games;             // Played (userplayed+aiplayed’s) = 50
        public Boolean PotFromBreak;            // Pot 6 balls from the break (from scoreboard)
        public Boolean Win50Games;              // Won + Lost = 50
        public Boolean Pot2Men;                 // Potted two men
        public int TotalGamesPlayed;            // Used to count games played
        public int TotalWins;                   // "                    " won
        public int OnlineGames;
        public int OnlineWins;                  // Win online games
        // Specific data required for the pot all session only
        public TimeSpan PotAllTimer;            // Best time to pot all the balls
        public string PotAllSetBy;              // Tag of the player with the last finishing time   
        public int PotAllMins;                  // the timespan total in saveable format
        public int PotAllSecs;
        public int PotAllMillisecs;

        public int CurrentTimeAttackAwardLevel;
        public Boolean TimeGold;
        public Boolean TimeSilver;
        public Boolean TimeBronze;

        // Tutorial slides
        public Boolean ShowTutorials;
    }
}
