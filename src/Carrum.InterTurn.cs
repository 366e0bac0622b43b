/*
 * Runs the bookkeeping between one shot and the next. It first syncs state with networked peers.
 * It then judges the pocketed men against the shooter's colour, repays foul debts by returning men
 * to the board, and either keeps the turn with the shooter or passes it on. Next it strips extra
 * pieces from CarrumMen and counts the black and white men left. Unless an info window is open, it
 * then decides whether the frame or match is over: time-attack ends award gold, silver or bronze
 * records, while frame and points games update running scores, show message boxes, re-rack and
 * queue bonuses.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Carrum
{
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Works from the shared state the last shot left behind (PottedThisTurn, Pocketed,
        /// QueenPocketed) and ends by advancing CurrentGame.ShotNumber, so every shot should pass
        /// through here exactly once.
        /// </summary>
        protected void HandleInterTurnLogic()
        {
            GC.Collect();
            // NetGameStatus 0 skips syncing and 5 marks a remote shooter, whose state is pulled
            // instead of pushed; any other value makes this machine send its state.
            if (Players[CurrentPlayer].NetGameStatus != 0 && Players[CurrentPlayer].NetGameStatus != 5) SendGameState();
            if (Players[CurrentPlayer].NetGameStatus == 5) GetRemoteGameState();
            // TeamStatus is used as an index into Players, so the colour and foul checks below
            // read the entry at that index, which need not be the current player's own.
            var curTeam = Players[CurrentPlayer].TeamStatus;
            foreach (var colouredMan in PottedThisTurn)
            {
                // A potted man that is neither the team's colour nor type 0 (the piece
                // ReplaceMan(0) returns in the queen logic below) loses the turn: Pocketed is
                // cleared so control passes on, and the shooter is set Inactive.
                if (colouredMan != Players[curTeam].ManColour && colouredMan != 0)
                {
                    Pocketed = false;
                    Players[CurrentPlayer].PlayerStatus = Inactive;
                }
            }
            if (Players[curTeam].OwingFromFouls > 0 && Players[curTeam].Potted > 0)
            {
                // Both counters fall together, so if Potted starts at or above OwingFromFouls the
                // loop runs until the debt is zero, and otherwise it never runs. Example: Potted 3
                // and Owing 2 return two men and leave Potted 1; Potted 1 and Owing 2 return none.
                while (Players[curTeam].Potted >= Players[curTeam].OwingFromFouls && Players[curTeam].OwingFromFouls > 0)
                {
                    ReplaceMan(Players[curTeam].ManColour);
                    Players[curTeam].OwingFromFouls--;
                    Players[curTeam].Potted--;
                }
            }
            // Syncs a second time so peers also receive the men returned by foul repayment.
            if (Players[CurrentPlayer].NetGameStatus != 0 && Players[CurrentPlayer].NetGameStatus != 5) SendGameState();
            if (Players[CurrentPlayer].NetGameStatus == 5) GetRemoteGameState();
            if (Pocketed)
            {
                // Potting keeps the turn with the shooter; a remote shooter's status is not
                // changed here.
                if (Players[CurrentPlayer].NetGameStatus != 5) Players[CurrentPlayer].PlayerStatus = PositioningStriker;
				// The flag is set before the bonus is queued, so the double-pocket unlock happens
				// once; remote shooters cannot trigger it.
				if (PottedThisTurn.Count > 1 && !GameOptions.Pot2Men && Players[CurrentPlayer].NetGameStatus != 5)
				{
					GameOptions.Pot2Men = true;
                    BonusItem j = new BonusItem();
                    j.BonusMessage = "Double Pocket!  New striker unlocked!";
                    j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
					BonusList.Add(j);
				}
                // ShotNumber is bumped at the end of every call, so 0 means the first shot counted
                // since it was last zeroed. Unlike the double-pocket check, this one does not
                // exclude remote shooters.
                if (CurrentGame.ShotNumber == 0 && !GameOptions.PotFromBreak)
                {
                    GameOptions.PotFromBreak = true;
                    BonusItem j = new BonusItem();
                    j.BonusMessage = "ACE!  New striker unlocked!";
                    j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
					BonusList.Add(j);
                }
            }
            if (!Pocketed)
            {
                // A queen pocketed on a turn that ends without a further legal pocket goes back to
                // the board through ReplaceMan(0), and both queen flags are cleared.
                if (QueenPocketed == true) QueenMissed = true;
                if (QueenMissed == true)
                {
                    ReplaceMan(0);
                    QueenMissed = false;
                    QueenPocketed = false;
                }
                // Passes the turn round in order and wraps: with four players, CurrentPlayer 3
                // becomes 4, which equals Players.Count and resets to 0.
                CurrentPlayer++;
                CurrentGame.TurnNumber++;
                CurrentGame.PottedThisPlayer = 0;
                PowerMeter = 0f;
                if (CurrentPlayer == Players.Count) CurrentPlayer = 0;
                // ResetPlayer also runs at the end of the method, so on a passed turn the incoming
                // player is reset twice.
                ResetPlayer(CurrentPlayer);
                ActiveController = Players[CurrentPlayer].Controller;
                if (QueenPocketed == true)
                {
                    QueenMissed = true;
                    QueenPocketed = false;
                }
                ControllerVibrate(CurrentPlayer);
            }
            // Removes every man whose Type is above 2. Setting i to -1 restarts the scan at index
            // 0 after each removal, so an item shifted into the removed slot is not skipped.
            for (int i = 0; i < CarrumMen.Count; i++)
            {
                if (CarrumMen[i].Type > 2)
                {
                    CarrumMen.RemoveAt(i);
                    i = -1;
                }
            }
            int blacksLeft = 0;
            int whitesLeft = 0;
            for (int i = 0; i < CarrumMen.Count; i++)
            {
                if (CarrumMen[i].Type == 1) blacksLeft++;
                if (CarrumMen[i].Type == 2) whitesLeft++;
                // In game types 1 and 3 a type 0 man counts toward both colours, so neither colour
                // counts as cleared while it is still on the board.
                if (CurrentGame.Type == 1 || CurrentGame.Type == 3)
                {
                    if (CarrumMen[i].Type == 0)
                    {
                        blacksLeft++;
                        whitesLeft++;
                    }
                }
            }
            // While InfoWindow is set, no end-of-game check runs after this shot.
            if (!InfoWindow)
            {
                // teamOut is the ManColour that has no men left and is credited with the frame
                // below; teamIn is the other colour, and -1 means undecided.
                int teamOut = -1;
                int teamIn = -1;
                int teamOutIndex = -1;
                int teamInIndex = -1;
                bool gameOver = false;
				DateTime dtNow = default(DateTime);
                if (CurrentGame.Type == 3)
                {
                    // Type 3 is the single-player timed mode. It ends only when no blacks are
                    // left, and that is the only place dtNow is set. Clearing the whites (fouls
                    // here) does not end it, so every type 3 end has dtNow set.
                    if (blacksLeft == 0)
                    {
                        gameOver = true;
						dtNow = DateTime.Now;
                    }
                }
                // Whites cleared while blacks remain: colour 2 is out and takes the frame. Type 3
                // is excluded because it ends only on blacks.
                if (whitesLeft == 0 && blacksLeft != 0 && CurrentGame.Type != 3)
                {
                    teamOut = 2;
                    teamIn = 1;
                    gameOver = true;
                }
                // This also fires in type 3 once blacks are gone, but there gameOver is already
                // set and teamOut is never read.
                if (blacksLeft == 0 && whitesLeft != 0)
                {
                    teamOut = 1;
                    teamIn = 2;
                    gameOver = true;
                }
                // Both colours cleared in type 1: the side with more Potted wins, Players[0]
                // standing for colour 1 and Players[1] for colour 2. On a tie, gameOver stays
                // false and play carries on. In type 2, clearing both colours ends nothing here.
                if (blacksLeft == 0 && whitesLeft == 0 && CurrentGame.Type == 1)
                {
                    if (Players[0].Potted > Players[1].Potted)
                    {
                        teamOut = 1;
                        teamIn = 2;
                        gameOver = true;
                    }
                    if (Players[0].Potted < Players[1].Potted)
                    {
                        teamOut = 2;
                        teamIn = 1;
                        gameOver = true;
                    }
                }
                // Tiers are tried from gold down. Each needs the time to beat the stored record
                // PotAllTimer and its own cap (2:30, 3:20, 4:30); gameOver2 stops a lower tier
                // from also firing, and no match falls through to Finished. Example: 3:00 against
                // a record of 3:10 gives silver, while 3:00 against a record of 2:50 gives
                // Finished.
                if (gameOver == true && CurrentGame.Type == 3)
                {
                    bool gameOver2 = false;
                    if (dtNow - CurrentGame.PotAllStarted < GameOptions.PotAllTimer
                        && dtNow - CurrentGame.PotAllStarted < new TimeSpan(0, 2, 30))
                    {
                        // The name always comes from Players[0], replaced by its tag when signed
                        // in.
                        string playerName = "Player 1";
                        if (Players[0].SignInStatus == 1) playerName = Players[0].Tag;
                        MsgBox mb = DefaultMsgBox;
                        mb.ScreenPos = new Vector2(80f, 80f);
                        mb.Size = new Vector2(550f, 220f);
                        mb.Type = 1;
                        // Network games show message box type 3 instead of type 1.
                        if (CurrentGame.NetStatus != 0) mb.Type = 3;
                        mb.Title = "GOLD RECORD!";
                        TimeAttackActive = false;
                        TimeSpan timeSpan = dtNow - CurrentGame.PotAllStarted;
                        string elapsed = Convert.ToString(timeSpan);
                        // Trims TimeSpan text to minutes, seconds and hundredths: 00:02:15.1234567
                        // is cut to 00:02:15.12, then to 02:15.12. A whole-second span such as
                        // 00:02:15 is 8 characters long and stays as it is.
                        if (elapsed.Length > 11) elapsed = elapsed.Substring(0, 11);
                        if (elapsed.Length > 8) elapsed = elapsed.Substring(3, 8);
                        mb.Message = "Time attack completed in\n" + elapsed + "\n" + playerName + " Breaks the\nGold Record!";
                        mb.DisplayPhase = 1;
                        Messages.Add(mb);
                        // Saves the new record both as a TimeSpan and split into minutes, seconds
                        // and milliseconds; PotAllTime gets the untrimmed text here, whereas the
                        // Finished branch stores the trimmed one.
                        GameOptions.PotAllTimer = timeSpan;
                        GameOptions.PotAllMins = timeSpan.Minutes;
                        GameOptions.PotAllSecs = timeSpan.Seconds;
                        GameOptions.PotAllMillisecs = timeSpan.Milliseconds;
                        GameOptions.PotAllSetBy = playerName;
                        CurrentGame.PotAllTime = Convert.ToString(dtNow - CurrentGame.PotAllStarted);
						GameOptions.PotAllTimer = dtNow - CurrentGame.PotAllStarted;
                        gameOver2 = true;
                        GameOptions.TimeGold = true;
                    }
                    // Same as gold with a 3:20 cap. After gold fires, PotAllTimer already equals
                    // the elapsed time, so the less-than test fails too, and gameOver2 blocks it
                    // as well.
                    if (dtNow - CurrentGame.PotAllStarted < GameOptions.PotAllTimer
                        && dtNow - CurrentGame.PotAllStarted < new TimeSpan(0, 3, 20)
                        && gameOver2 == false)
                    {
                        string playerName = "Player 1";
                        if (Players[0].SignInStatus == 1) playerName = Players[0].Tag;
                        MsgBox mb = DefaultMsgBox;
                        mb.ScreenPos = new Vector2(80f, 80f);
                        mb.Size = new Vector2(550f, 220f);
                        mb.Type = 1;

                        if (CurrentGame.NetStatus != 0) mb.Type = 3;
                        mb.Title = "SILVER RECORD!";
                        TimeAttackActive = false;
                        TimeSpan timeSpan = dtNow - CurrentGame.PotAllStarted;
                        string elapsed = Convert.ToString(timeSpan);
                        if (elapsed.Length > 11) elapsed = elapsed.Substring(0, 11);
                        if (elapsed.Length > 8) elapsed = elapsed.Substring(3, 8);
                        mb.Message = "Time attack completed in\n" + elapsed + "\n" + playerName + " Breaks the\nSilver Record!";
                        mb.DisplayPhase = 1;
                        Messages.Add(mb);
                        GameOptions.PotAllTimer = timeSpan;
                        GameOptions.PotAllMins = timeSpan.Minutes;
                        GameOptions.PotAllSecs = timeSpan.Seconds;
                        GameOptions.PotAllMillisecs = timeSpan.Milliseconds;
                        GameOptions.PotAllSetBy = playerName;
                        CurrentGame.PotAllTime = Convert.ToString(dtNow - CurrentGame.PotAllStarted);
						GameOptions.PotAllTimer = dtNow - CurrentGame.PotAllStarted;
                        gameOver2 = true;
                        GameOptions.TimeSilver = true;
                    }
                    // Bronze uses the same steps with a 4:30 cap.
                    if (dtNow - CurrentGame.PotAllStarted < GameOptions.PotAllTimer
                        && dtNow - CurrentGame.PotAllStarted < new TimeSpan(0, 4, 30)
                        && gameOver2 == false)
                    {
                        string playerName = "Player 1";
                        if (Players[0].SignInStatus == 1) playerName = Players[0].Tag;
                        MsgBox mb = DefaultMsgBox;
                        mb.ScreenPos = new Vector2(80f, 80f);
                        mb.Size = new Vector2(550f, 220f);
                        mb.Type = 1;
                        if (CurrentGame.NetStatus != 0) mb.Type = 3;
                        mb.Title = "BRONZE RECORD!";
                        TimeAttackActive = false;
                        TimeSpan timeSpan = dtNow - CurrentGame.PotAllStarted;
                        string elapsed = Convert.ToString(timeSpan);
                        if (elapsed.Length > 11) elapsed = elapsed.Substring(0, 11);
                        if (elapsed.Length > 8) elapsed = elapsed.Substring(3, 8);
                        mb.Message = "Time attack completed in\n" + elapsed + "\n" + playerName + " Breaks the\nBronze Record!";
                        mb.DisplayPhase = 1;
                        Messages.Add(mb);
                        GameOptions.PotAllTimer = timeSpan;
                        GameOptions.PotAllMins = timeSpan.Minutes;
                        GameOptions.PotAllSecs = timeSpan.Seconds;
                        GameOptions.PotAllMillisecs = timeSpan.Milliseconds;
                        GameOptions.PotAllSetBy = playerName;
                        CurrentGame.PotAllTime = Convert.ToString(dtNow - CurrentGame.PotAllStarted);
						GameOptions.PotAllTimer = dtNow - CurrentGame.PotAllStarted;
                        gameOver2 = true;
                        GameOptions.TimeBronze = true;
                    }
                    // No tier reached: the record fields are left untouched, and only PotAllTime
                    // receives the trimmed elapsed text.
                    if (gameOver2 == false)
                    {
                        string playerName = "Player 1";
                        if (Players[0].SignInStatus == 1) playerName = Players[0].Tag;
                        MsgBox mb = DefaultMsgBox;
                        mb.ScreenPos = new Vector2(80f, 80f);
                        mb.Size = new Vector2(550f, 220f);
                        mb.Type = 1;
                        if (CurrentGame.NetStatus != 0) mb.Type = 3;
                        mb.Title = "Finished!";
                        TimeAttackActive = false;
                        TimeSpan timeSpan = dtNow - CurrentGame.PotAllStarted;
                        string elapsed = Convert.ToString(timeSpan);
                        if (elapsed.Length > 11) elapsed = elapsed.Substring(0, 11);
                        if (elapsed.Length > 8) elapsed = elapsed.Substring(3, 8);
                        CurrentGame.PotAllTime = elapsed;
                        mb.Message = "Time attack completed in\n" + elapsed + "\nTry again, " + playerName;
                        mb.DisplayPhase = 1;
                        Messages.Add(mb);
                        gameOver2 = true;
                    }
                }
	            // Frame or match end for the non-timed types; gameOver here always comes with
	            // teamOut and teamIn set by the checks above.
	            if (gameOver == true && CurrentGame.Type != 3)
				{
 
	                // Maps the winning and losing colours to player indices, scanning only
	                // Players[0] and Players[1].
	                for (int i = 0; i < 2; i++)
	                {
	                    if (Players[i].ManColour == teamOut) teamOutIndex = i;
	                    if (Players[i].ManColour == teamIn) teamInIndex = i;
	                }
	                // TallyScore takes the winner first and the loser second; its result is used
	                // only in type 2.
	                int matchScore = TallyScore(Players[teamOutIndex], Players[teamInIndex]);
	                if (CurrentGame.Type == 2)
	                {
						Players[teamOutIndex].RunningScore += matchScore;
	                    // Points match: a running score above 22 wins it, so 20 plus a 5-point
	                    // frame gives 25 and ends the match. Otherwise the frame is announced and
	                    // the board re-racked.
	                    if (Players[teamOutIndex].RunningScore > 22)
	                    {
	                        // Names fall back in order: Player N from the index, the gamer tag
	                        // when signed in, CPU for an AI, and with more than two players Team N
	                        // overrides all of them.
	                        string pointsAward1 = "Player " + Convert.ToString(teamOutIndex + 1);
	                        string pointsAward2 = "Player " + Convert.ToString(teamInIndex + 1);
	                        if (Players[teamOutIndex].SignInStatus == 1) pointsAward1 = Players[teamOutIndex].Tag;
	                        if (Players[teamInIndex].SignInStatus == 1) pointsAward2 = Players[teamInIndex].Tag;
	                        if (Players[teamOutIndex].IsAIPlayer == true) pointsAward1 = "CPU";
	                        if (Players[teamInIndex].IsAIPlayer == true) pointsAward2 = "CPU";
	                        if (Players.Count > 2)
	                        {
	                            pointsAward1 = "Team " + Convert.ToString(teamOutIndex + 1);
	                            pointsAward2 = "Team " + Convert.ToString(teamInIndex + 1);
	                        }
	                        MsgBox mb = DefaultMsgBox;
	                        mb.ScreenPos = new Vector2(80f, 80f);
	                        mb.Size = new Vector2(640f, 220f);
	                        mb.Type = 1;
	                        mb.Title = pointsAward1 + " Wins!";
	                        mb.Message = pointsAward1 + " scored " + Convert.ToString(Players[teamOutIndex].RunningScore) + " points\n"
	                            + pointsAward2 + " Scored " + Convert.ToString(Players[teamInIndex].RunningScore) + " points.";
	                        mb.DisplayPhase = 1;
	                        Messages.Add(mb);
	                        CurrentGame.WinningPlayer = teamOutIndex;
		                    // Whitewash needs a human winner, a loser still on 0 points and a
		                    // match of more than one frame; the flag keeps it to a single unlock.
		                    if (Players[teamOutIndex].IsAIPlayer == false && GameOptions.PointsWhiteWash == false &&
		                        Players[teamInIndex].RunningScore == 0 && CurrentGame.TotalFrames > 1)
		                    {
		                        GameOptions.PointsWhiteWash = true;
		                        BonusItem j = new BonusItem();
		                        j.BonusMessage = "Whitewash!  New striker unlocked!";
		                        j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
		                        BonusList.Add(j);
		                    }
		                    if (Players[teamOutIndex].IsAIPlayer == false) GameOptions.TotalWins += 1;
							GameOptions.TotalGamesPlayed++;
	                        // Clearing InProgress ends the match; no ReRack runs on this path.
	                        CurrentGame.InProgress = false;
	                    }
	                    else
	                    {
	                        string pointsAward1 = "Player " + Convert.ToString(teamOutIndex + 1);
	                        string pointsAward2 = "Player " + Convert.ToString(teamInIndex + 1);
	                        if (Players[teamOutIndex].SignInStatus == 1) pointsAward1 = Players[teamOutIndex].Tag;
	                        if (Players[teamInIndex].SignInStatus == 1) pointsAward2 = Players[teamInIndex].Tag;
	                        if (Players[teamOutIndex].IsAIPlayer == true) pointsAward1 = "CPU";
	                        if (Players[teamInIndex].IsAIPlayer == true) pointsAward2 = "CPU";
	                        if (Players.Count > 2)
	                        {
	                            pointsAward1 = "Team " + Convert.ToString(teamOutIndex + 1);
	                            pointsAward2 = "Team " + Convert.ToString(teamInIndex + 1);
	                        }
	                        MsgBox mb = DefaultMsgBox;
	                        mb.ScreenPos = new Vector2(80f, 80f);
	                        mb.Size = new Vector2(640f, 220f);
	                        mb.Type = 0;
	                        mb.Title = "Frame to " + pointsAward1 + "!";
	                        mb.Message = pointsAward1 + " has " + Convert.ToString(Players[teamOutIndex].RunningScore) + " points\n"
	                            + pointsAward2 + " has " + Convert.ToString(Players[teamInIndex].RunningScore) + " points.";
	                        mb.DisplayPhase = 1;
	                        Messages.Add(mb);
	                        // Perfect Frame means the loser potted nothing this frame. On this
	                        // type 2 path it is not limited to human or local winners.
	                        if (Players[teamInIndex].Potted == 0 && GameOptions.PerfectGame == false)
	                        {
	                            GameOptions.PerfectGame = true;
	                            BonusItem j = new BonusItem();
	                            j.BonusMessage = "Perfect Frame!  New table unlocked!";
	                            j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
	                            BonusList.Add(j);
	                        }
	                        // Starts the next frame after the frame message is queued.
	                        ReRack();
	                    }
	                }
	                if (CurrentGame.Type == 1)
	                {
	                    Players[teamOutIndex].RunningScore += 1;
	                    // Integer division sets a majority: 5 frames gives 2, so 3 wins; 4 frames
	                    // also needs 3; a single frame needs 1.
	                    if (Players[teamOutIndex].RunningScore > CurrentGame.TotalFrames / 2)
	                    {
	                        string pointsAward1 = "Player " + Convert.ToString(teamOutIndex + 1);
	                        string pointsAward2 = "Player " + Convert.ToString(teamInIndex + 1);
	                        if (Players[teamOutIndex].SignInStatus == 1) pointsAward1 = Players[teamOutIndex].Tag;
	                        if (Players[teamInIndex].SignInStatus == 1) pointsAward2 = Players[teamInIndex].Tag;
	                        if (Players[teamOutIndex].IsAIPlayer == true) pointsAward1 = "CPU";
	                        if (Players[teamInIndex].IsAIPlayer == true) pointsAward2 = "CPU";
	                        if (Players.Count > 2)
	                        {
	                            pointsAward1 = "Team " + Convert.ToString(teamOutIndex + 1);
	                            pointsAward2 = "Team " + Convert.ToString(teamInIndex + 1);
	                        }
	                        MsgBox mb = DefaultMsgBox;
	                        mb.ScreenPos = new Vector2(80f, 80f);
	                        mb.Size = new Vector2(640f, 220f);
	                        mb.Type = 1;
	                        if (CurrentGame.NetStatus != 0) mb.Type = 3;
	                        mb.Title = pointsAward1 + " Wins!";
	                        mb.Message = pointsAward1 + " won " + Convert.ToString(Players[teamOutIndex].RunningScore) + " frames\n"
	                            + pointsAward2 + " won " + Convert.ToString(Players[teamInIndex].RunningScore) + ".";
	                        mb.DisplayPhase = 1;
	                        // Online tally: Played rises once. Each player whose index is the
	                        // winner gets a win in PlayerWon, as does, with more than three
	                        // players, each player whose TeamStatus equals their own index.
	                        if (CurrentGame.NetStatus != 0 && GameSession != null)
	                        {
	                            NetScores.Played++;
	                            for (int j = 0; j < Players.Count; j++)
	                            {
	                                if (j == teamOutIndex || (Players[j].TeamStatus == j && Players.Count > 3))
	                                {
	                                    NetScores.PlayerWon[j]++;
	                                }
	                            }
	                            // The host ends the network session, while a client's message box
	                            // gets an 8x8 texture as its Button.
	                            if (GameSession.IsHost == false) mb.Button = new Texture2D(GraphicsDevice, 8, 8);
	                            if (GameSession.IsHost == true) GameSession.EndGame();
	                        }
	                        Messages.Add(mb);
	                        CurrentGame.WinningPlayer = teamOutIndex;
		                    if (Players[teamOutIndex].IsAIPlayer == false) GameOptions.TotalWins += 1;
							GameOptions.TotalGamesPlayed++;

		                    // Whitewash here also excludes a remote winner (NetGameStatus 5),
		                    // unlike the points version.
		                    if (Players[teamInIndex].RunningScore == 0 && Players[teamOutIndex].IsAIPlayer == false && Players[teamOutIndex].NetGameStatus != 5 && CurrentGame.TotalFrames > 1 && GameOptions.PointsWhiteWash == false)
		                    {
                                GameOptions.PointsWhiteWash = true;
			                    BonusItem j = new BonusItem();
			                    j.BonusMessage = "Whitewash!  New striker unlocked!";
			                    j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
			                    BonusList.Add(j);
		                    }
		                    if (Players[teamInIndex].Potted == 0 && GameOptions.PerfectGame == false && Players[teamOutIndex].IsAIPlayer == false && Players[teamOutIndex].NetGameStatus != 5)
		                    {
		                        GameOptions.PerfectGame = true;
		                        BonusItem j = new BonusItem();
		                        j.BonusMessage = "Perfect Frame!  New table unlocked!";
		                        j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
		                        BonusList.Add(j);
		                    }
		                    // NetGameStatus 2, 3 or 4 on the winner unlocks the online-win bonus;
		                    // 0 and 5 do not.
		                    if ((Players[teamOutIndex].NetGameStatus == 2 || Players[teamOutIndex].NetGameStatus == 3 || Players[teamOutIndex].NetGameStatus == 4) && GameOptions.OnlineWin == false)
		                    {
		                        GameOptions.OnlineWin = true;
		                        BonusItem j = new BonusItem();
		                        j.BonusMessage = "Online win!  New striker unlocked!";
		                        j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
		                        BonusList.Add(j);

		                    }
	                    }
	                    else
	                    {
	                        string pointsAward1 = "Player " + Convert.ToString(teamOutIndex + 1);
	                        string pointsAward2 = "Player " + Convert.ToString(teamInIndex + 1);
	                        if (Players[teamOutIndex].SignInStatus == 1) pointsAward1 = Players[teamOutIndex].Tag;
	                        if (Players[teamInIndex].SignInStatus == 1) pointsAward2 = Players[teamInIndex].Tag;
	                        if (Players[teamOutIndex].IsAIPlayer == true) pointsAward1 = "CPU";
	                        if (Players[teamInIndex].IsAIPlayer == true) pointsAward2 = "CPU";
	                        if (Players.Count > 2)
	                        {
	                            pointsAward1 = "Team " + Convert.ToString(teamOutIndex + 1);
	                            pointsAward2 = "Team " + Convert.ToString(teamInIndex + 1);
	                        }
	                        MsgBox mb = DefaultMsgBox;
	                        mb.ScreenPos = new Vector2(80f, 80f);
	                        mb.Size = new Vector2(640f, 220f);
	                        mb.Type = 0;
	                        if (CurrentGame.NetStatus != 0) mb.Type = 3;
	                        mb.Title = "Frame to " + pointsAward1 + "!";
	                        mb.Message = pointsAward1 + " has " + Convert.ToString(Players[teamOutIndex].RunningScore) + " frames\n"
	                            + pointsAward2 + " has " + Convert.ToString(Players[teamInIndex].RunningScore) + ".";
	                        mb.DisplayPhase = 1;
	                        Messages.Add(mb);
	                        ReRack();
		                    if (Players[teamInIndex].Potted == 0 && GameOptions.PerfectGame == false && Players[teamOutIndex].IsAIPlayer == false && Players[teamOutIndex].NetGameStatus != 5)
		                    {
		                        GameOptions.PerfectGame = true;
		                        BonusItem j = new BonusItem();
		                        j.BonusMessage = "Perfect Frame!  New table unlocked!";
		                        j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
		                        BonusList.Add(j);
		                    }
	                    }
	                }
	                // These fire only when a total is exactly 50 or 10. That works because each
	                // total rises by at most one per call.
	                if (GameOptions.TotalGamesPlayed == 50 && GameOptions.Play50Games == false)
	                {
	                    GameOptions.Play50Games = true;
                        BonusItem j = new BonusItem();
                        j.BonusMessage = "50 Games!  New striker unlocked!";
                        j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
	                    BonusList.Add(j);
	                }
	                if (GameOptions.TotalWins == 10 && GameOptions.Win10Games == false)
	                {
	                    GameOptions.Win10Games = true;
                        BonusItem j = new BonusItem();
                        j.BonusMessage = "10 Wins!  New table unlocked!";
                        j.DisplayStarted = new DateTime(2000, 1, 1, 12, 0, 0);
	                    BonusList.Add(j);
	                }
	                // The win cue plays on every frame or match end outside time attack, including
	                // frames that do not end the match.
	                SoundBank1.PlayCue("Win");
	            }
            }
            // Runs on every call, so a shooter who keeps the turn is also reset for the next shot.
            ResetPlayer(CurrentPlayer);
            // Counts the shot just handled, so the ACE check sees 0 only on the first shot.
            CurrentGame.ShotNumber++;
        }
    }
}
