/*
 * Drives the chain of menu dialogs held in Choices, one input poll per call. It reads the dialog
 * at CurrentChoiceIndex, binds a gamepad to that dialog's player if none is known yet, moves the
 * highlighted item from the left stick and D-pad, and acts on releases of A or B. Confirming
 * lowers CurrentChoiceIndex by one and backing out raises it, so dialogs are worked from the
 * highest index toward zero. When the index reaches -1, the collected settings start an offline
 * game, a network search or a hosted lobby. The pad snapshots (C1-C4, L1-L4, currentGamePadState,
 * lastGamePadState), the MoveChoice cursor and the PreviousGameConfig record are class state, so
 * they carry over from one call to the next.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input.Touch;

namespace Carrum
{
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Edge checks compare the snapshot taken in this call with the one from the previous call,
        /// so a button is acted on only in the poll where its state changes. A, B and D-pad actions
        /// fire on release, not on press.
        /// </summary>
        protected void HandleChoices()
        {
            // -1 means no dialog is open, which is also the value the final confirmation leaves
            // behind.
            if (CurrentChoiceIndex > -1)
            {
                if (ChoiceCount > 0)
                {
                    // Each dialog names the seat it belongs to, so CurrentPlayer follows the
                    // dialog and every Players access below uses that seat.
                    OptionList CurrChoice = Choices[CurrentChoiceIndex];
                    CurrentPlayer = CurrChoice.ForPlayer;
                    // Set when detection below has already taken fresh snapshots in this call, so
                    // the single-pad poll after sign-in is skipped and the same input is not read
                    // twice.
                    bool ActiveDeviceFound = false;

                    // Until a pad claims this dialog, all four pads are polled. Each old snapshot
                    // moves into L1-L4 first, so each C/L pair spans exactly one call.
                    if (CurrChoice.ControllerKnown == false)
                    {
                        L1 = C1;
                        L2 = C2;
                        L3 = C3;
                        L4 = C4;
                        C1 = GamePad.GetState(PlayerIndex.One);
                        C2 = GamePad.GetState(PlayerIndex.Two);
                        C3 = GamePad.GetState(PlayerIndex.Three);
                        C4 = GamePad.GetState(PlayerIndex.Four);

                        // A pad claims the dialog on a fresh press of A or any D-pad direction, or
                        // on any left-stick offset at all, since Length() > 0 accepts even a tiny
                        // one. The four tests run in order and do not stop at the first match, so
                        // if two pads qualify in the same poll the higher-numbered one ends up
                        // bound.
                        if ((C1.Buttons.A == ButtonState.Pressed && L1.Buttons.A == ButtonState.Released)
                            || (C1.DPad.Left == ButtonState.Pressed && L1.DPad.Left == ButtonState.Released)
                            || (C1.DPad.Right == ButtonState.Pressed && L1.DPad.Right == ButtonState.Released)
                            || (C1.DPad.Up == ButtonState.Pressed && L1.DPad.Up == ButtonState.Released)
                            || (C1.DPad.Down == ButtonState.Pressed && L1.DPad.Down == ButtonState.Released)
                            || (C1.ThumbSticks.Left.Length() > 0.0f))
                        {
                            ActiveController = PlayerIndex.One;
                            // The binding is stored both on the player and in PreviousGameConfig,
                            // which is where the "Previous settings" choice reads it back.
                            Players[CurrentPlayer].Controller = ActiveController;
                            CurrChoice.ControllerKnown = true;
                            // The claiming pad's snapshots become the working pair, so the press
                            // that claimed the dialog is also seen by the movement and button
                            // checks further down in this same call.
                            currentGamePadState = C1;
                            lastGamePadState = L1;
                            ActiveDeviceFound = true;
                            PreviousGameConfig.Controller[CurrentPlayer] = ActiveController;

                            // Any change of pad state refreshes both input timestamps; an
                            // unchanged state leaves them as they were.
                            if (lastGamePadState != currentGamePadState)
                            {
                                LastControlInput = DateTime.Now;
                                LastTrueControlInput = LastControlInput;
                            }

                        }
                        // Same test for pad two; a match here overrides a match on pad one.
                        if ((C2.Buttons.A == ButtonState.Pressed && L2.Buttons.A == ButtonState.Released)
                            || (C2.DPad.Left == ButtonState.Pressed && L2.DPad.Left == ButtonState.Released)
                            || (C2.DPad.Right == ButtonState.Pressed && L2.DPad.Right == ButtonState.Released)
                            || (C2.DPad.Up == ButtonState.Pressed && L2.DPad.Up == ButtonState.Released)
                            || (C2.DPad.Down == ButtonState.Pressed && L2.DPad.Down == ButtonState.Released)
                            || (C2.ThumbSticks.Left.Length() > 0.0f))
                        {
                            ActiveController = PlayerIndex.Two;
                            Players[CurrentPlayer].Controller = ActiveController;
                            CurrChoice.ControllerKnown = true;
                            currentGamePadState = C2;
                            lastGamePadState = L2;
                            ActiveDeviceFound = true;
                            PreviousGameConfig.Controller[CurrentPlayer] = ActiveController;

                            if (lastGamePadState != currentGamePadState)
                            {
                                LastControlInput = DateTime.Now;
                                LastTrueControlInput = LastControlInput;
                            }

                        }
                        // Same test for pad three; a match overrides pads one and two.
                        if ((C3.Buttons.A == ButtonState.Pressed && L3.Buttons.A == ButtonState.Released)
                            || (C3.DPad.Left == ButtonState.Pressed && L3.DPad.Left == ButtonState.Released)
                            || (C3.DPad.Right == ButtonState.Pressed && L3.DPad.Right == ButtonState.Released)
                            || (C3.DPad.Up == ButtonState.Pressed && L3.DPad.Up == ButtonState.Released)
                            || (C3.DPad.Down == ButtonState.Pressed && L3.DPad.Down == ButtonState.Released)
                            || (C3.ThumbSticks.Left.Length() > 0.0f))
                        {
                            ActiveController = PlayerIndex.Three;
                            Players[CurrentPlayer].Controller = ActiveController;
                            CurrChoice.ControllerKnown = true;
                            currentGamePadState = C3;
                            lastGamePadState = L3;
                            ActiveDeviceFound = true;
                            PreviousGameConfig.Controller[CurrentPlayer] = ActiveController;

                            if (lastGamePadState != currentGamePadState)
                            {
                                LastControlInput = DateTime.Now;
                                LastTrueControlInput = LastControlInput;
                            }

                        }
                        // Same test for pad four; a match overrides all earlier ones.
                        if ((C4.Buttons.A == ButtonState.Pressed && L4.Buttons.A == ButtonState.Released)
                            || (C4.DPad.Left == ButtonState.Pressed && L4.DPad.Left == ButtonState.Released)
                            || (C4.DPad.Right == ButtonState.Pressed && L4.DPad.Right == ButtonState.Released)
                            || (C4.DPad.Up == ButtonState.Pressed && L4.DPad.Up == ButtonState.Released)
                            || (C4.DPad.Down == ButtonState.Pressed && L4.DPad.Down == ButtonState.Released)
                            || (C4.ThumbSticks.Left.Length() > 0.0f))
                        {
                            ActiveController = PlayerIndex.Four;
                            Players[CurrentPlayer].Controller = ActiveController;
                            CurrChoice.ControllerKnown = true;
                            currentGamePadState = C4;
                            lastGamePadState = L4;
                            ActiveDeviceFound = true;
                            PreviousGameConfig.Controller[CurrentPlayer] = ActiveController;

                            if (lastGamePadState != currentGamePadState)
                            {
                                LastControlInput = DateTime.Now;
                                LastTrueControlInput = LastControlInput;
                            }
                        }
                    }

                    bool GamerSignedIn = false;
                    if (CurrChoice.ControllerKnown)
                    {
                        // SignInStatus -1 means the lookup has not been done yet. Afterwards it is
                        // 1 when a signed-in gamer sits on ActiveController and 0 otherwise, so
                        // profile and tag are fetched once per player.
                        if (Players[CurrentPlayer].SignInStatus == -1)
                        {
                            foreach (SignedInGamer FoundGamer in Gamer.SignedInGamers)
                            {
                                if (FoundGamer.PlayerIndex == ActiveController)
                                {
                                    Players[CurrentPlayer].Profile = FoundGamer.GetProfile();
                                    Players[CurrentPlayer].Tag = FoundGamer.Gamertag;
                                    GamerSignedIn = true;
                                }
                            }
                            // A seat with no matching gamer gets status 0 and keeps whatever
                            // Profile and Tag it already had.
                            if (GamerSignedIn)
                            {
                                Players[CurrentPlayer].SignInStatus = 1;
                            }
                            else
                            {
                                Players[CurrentPlayer].SignInStatus = 0;
                            }

                        }

                        // Reloads the pad from the player, so later polls of this dialog read the
                        // seat's own pad even when ActiveController was last set for another seat.
                        ActiveController = Players[CurrentPlayer].Controller;

                        // With no detection in this call, only the bound pad is polled, and the
                        // old working snapshot shifts into lastGamePadState.
                        if (ActiveDeviceFound == false)
                        {
                            lastGamePadState = currentGamePadState;
                            currentGamePadState = GamePad.GetState(ActiveController);

                            if (lastGamePadState != currentGamePadState)
                            {
                                LastControlInput = DateTime.Now;
                                LastTrueControlInput = LastControlInput;
                            }
                        }

                        // Kept to tell whether the highlight moved, which decides the click sound
                        // below.
                        int tempindex = CurrChoice.CurrItem;
                        // MoveChoice is a float cursor; stick Y is positive when pushed up, so
                        // pushing up lowers it. Full tilt moves 0.2 per call, five calls per item:
                        // from 2.0 with Y = 1.0 it becomes 1.8, and the cast below shows item 1.
                        MoveChoice += -(currentGamePadState.ThumbSticks.Left.Y / 5);

                        // D-pad steps move a whole item each and act on release, so one press
                        // gives exactly one step.
                        if (currentGamePadState.DPad.Up == ButtonState.Released && lastGamePadState.DPad.Up == ButtonState.Pressed)
                            MoveChoice--;
                        if (currentGamePadState.DPad.Down == ButtonState.Released && lastGamePadState.DPad.Down == ButtonState.Pressed)
                            MoveChoice++;

                        // The cast truncates toward zero, so the cursor must reach -1.0 before it
                        // reads as -1; a value such as -0.6 still shows item 0.
                        CurrChoice.CurrItem = (int)MoveChoice;

                        // ListLength is used as the highest valid item index, not as a count: with
                        // ListLength 3 the items are 0 to 3, and reaching 4 wraps to 0.
                        if(CurrChoice.CurrItem > CurrChoice.ListLength)
                        {
                            CurrChoice.CurrItem = 0;
                            MoveChoice = 0.0f;
                        }
                        if (CurrChoice.CurrItem < 0)
                        {
                            // Wrapping upward lands on the last item with the cursor at ListLength
                            // + 0.75, near the top of that item. With ListLength 3 and full upward
                            // tilt, the next calls give 3.55, 3.35, 3.15 and 2.95, so item 2 shows
                            // on the fourth.
                            CurrChoice.CurrItem = CurrChoice.ListLength;
                            MoveChoice = CurrChoice.CurrItem + 0.75f;
                        }

                        // The cue plays once per change of highlighted item, whether the change
                        // comes from stick, D-pad or wrapping.
                        if(tempindex != CurrChoice.CurrItem) SoundBank1.PlayCue("ManHit");

                        // The edited dialog, with its new CurrItem and ControllerKnown, is put
                        // back into Choices before any action below can change CurrentChoiceIndex.
                        Choices[CurrentChoiceIndex] = CurrChoice;

                        // B goes back one dialog by raising the index. Returning here means an A
                        // release in the same poll is ignored.
                        if (currentGamePadState.Buttons.B == ButtonState.Released && lastGamePadState.Buttons.B == ButtonState.Pressed)
                        {
                            CurrentChoiceIndex++;

                            // Backing out past the last entry of the chain leaves the dialogs
                            // entirely.
                            if (CurrentChoiceIndex > ChoiceCount - 1)
                            {
                                // Class 2 Type 2 is the in-game menu, whose items below resume,
                                // reset, exit and save. Backing out of it only closes the menu and
                                // resumes music, so the game keeps running.
                                if (CurrChoice.Class == 2 && CurrChoice.Type == 2)
                                {
                                    //Prevent Back Function
                                    ClearChoices();
                                    if (MediaPlayer.State == MediaState.Paused)
                                        MediaPlayer.Resume();
                                    return;
                                }
                                else
                                {
                                    // Backing out of any other chain returns to the main menu and
                                    // drops all players, so the seats are rebuilt the next time.
                                    MainMenuMode = true;
                                    ClearChoices(); 
                                    Players.Clear();
                                }
                            }
                            // Music left paused is resumed on every B exit.
                            if (MediaPlayer.State == MediaState.Paused)
                                MediaPlayer.Resume();
                            return;
                        }

                        // Class 1 dialogs pick a striker (Type 0) or a table (Type 2).
                        // GettingChoice is cleared on every confirmed choice.
                        if (currentGamePadState.Buttons.A == ButtonState.Released && lastGamePadState.Buttons.A == ButtonState.Pressed
                            && CurrChoice.Class == 1)
                        {
                            //First Choice
                            SoundBank1.PlayCue("PocketMan");
                            GettingChoice = false;

                            if (CurrChoice.Type == 0)
                            {
                                // The striker index comes from looking up the highlighted icon in
                                // StrikerIcons, so the dialog's item order need not match
                                // Strikers. Index 11 is the entry that makes the seat
                                // computer-controlled.
                                int StrikerChoice = StrikerIcons.IndexOf(CurrChoice.ChoicesIcons[CurrChoice.CurrItem]);
                                PreviousGameConfig.Striker[CurrChoice.ForPlayer] = StrikerChoice;

                                if (StrikerChoice != 11)
                                {
                                    Players[CurrChoice.ForPlayer].Striker = Strikers[StrikerChoice];
                                }
                                if (StrikerChoice == 11)
                                {
                                    Players[CurrChoice.ForPlayer].IsAIPlayer = true;
                                    // A computer seat gets a random striker, since Next(0, 5)
                                    // returns 0 to 4; the saved record takes its own Next(0, 5)
                                    // value.
                                    Players[CurrChoice.ForPlayer].Striker = Strikers[Rnd1.Next(0, 5)];
                                    PreviousGameConfig.Striker[CurrChoice.ForPlayer] = Rnd1.Next(0, 5);
                                }

                                // The AI flag is saved on both paths, so "Previous settings" can
                                // restore human and computer seats alike.
                                PreviousGameConfig.IsAIPlayer[CurrChoice.ForPlayer] = Players[CurrChoice.ForPlayer].IsAIPlayer;
                            }

                            if (CurrChoice.Type == 2)
                            {
                                // Items 0-3 and 5 index Tables directly and are saved as chosen.
                                if (CurrChoice.CurrItem < 4 || CurrChoice.CurrItem == 5)
                                {
                                    GameTable.Board = Tables[CurrChoice.CurrItem];
                                    PreviousGameConfig.Table = CurrChoice.CurrItem;
                                }
                                // Item 4 resolves to Tables[4] or Tables[5] from the two
                                // GameOptions flags. When both flags are set, or both are clear,
                                // neither branch runs, and the board and saved table stay as they
                                // were.
                                if(CurrChoice.CurrItem == 4)
                                {
                                    //Golden Challenge, Determine the Table to use //
                                    if (GameOptions.PerfectGame == true && GameOptions.Win10Games == false)
                                    {
                                        GameTable.Board = Tables[4];
                                        PreviousGameConfig.Table = 4;
                                    }
                                    if (GameOptions.PerfectGame == false && GameOptions.Win10Games == true)
                                    {
                                        GameTable.Board = Tables[5];
                                        PreviousGameConfig.Table = 5;
                                    }
                                }
                            }
                            // The cursor restarts at the top and the index moves to the next
                            // dialog. If that makes it -1, the start block at the end of this
                            // method runs in the same call.
                            MoveChoice = 0f;
                            CurrentChoiceIndex--;
                        }


                        // Class 2 dialogs pick the mode, run the in-game menu or step through
                        // network setup. The Type blocks below are tested in turn against the same
                        // CurrChoice.
                        if (currentGamePadState.Buttons.A == ButtonState.Released && lastGamePadState.Buttons.A == ButtonState.Pressed
                            && CurrChoice.Class == 2)
                        {
                            #region Class 2 Actions
                            //Second Choice
                            SoundBank1.PlayCue("PocketMan");
                            GettingChoice = false;

                            // Items 0 to 2 each build a fresh GameMode and record saved mode codes
                            // 1 to 3. Item 0 is one frame of Type 1 and also rewinds the tutorial
                            // slides, item 1 is best of five of Type 1, and item 2 is Type 2
                            // without setting TotalFrames.
                            if (CurrChoice.Type == 1)
                            {
                                if (CurrChoice.CurrItem == 0)
                                {
                                    CurrentGame = new GameMode();
                                    CurrentGame.Type = 1;
                                    CurrentGame.BestOfTotal = 1;
                                    CurrentGame.TotalFrames = 1;
                                    CurrentGame.CurrentFrameNumber = 0;
                                    CurrentGame.FirstBreak = 0;
                                    CurrentPlayer = 0;
                                    Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                                    Pocketed = false;
                                    PreviousGameConfig.GameMode = 1;
                                    TutorialSlides.CurrentSlide = 0;
                                    TutorialSlides.TransitionMode = 1;
                                }
                                if (CurrChoice.CurrItem == 1)
                                {
                                    CurrentGame = new GameMode();
                                    CurrentGame.Type = 1;
                                    CurrentGame.BestOfTotal = 5;
                                    CurrentGame.TotalFrames = 5;
                                    CurrentGame.CurrentFrameNumber = 0;
                                    CurrentGame.FirstBreak = 0;
                                    CurrentPlayer = 0;
                                    Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                                    Pocketed = false;
                                    PreviousGameConfig.GameMode = 2;
                                }
                                if (CurrChoice.CurrItem == 2)
                                {
                                    CurrentGame = new GameMode();
                                    CurrentGame.Type = 2;
                                    CurrentGame.BestOfTotal = 1;
                                    CurrentGame.CurrentFrameNumber = 0;
                                    CurrentGame.FirstBreak = 0;
                                    CurrentPlayer = 0;
                                    Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                                    Pocketed = false;
                                    PreviousGameConfig.GameMode = 3;
                                }
                                // Time Attack is matched by its text rather than its position in
                                // the list.
                                if (CurrChoice.Choices[CurrChoice.CurrItem] == "Time Attack")
                                {
                                    //Time Attack, single player
                                    CurrentGame = new GameMode();
                                    CurrentGame.Type = 3;
                                    CurrentGame.BestOfTotal = 1;
                                    CurrentGame.CurrentFrameNumber = 0;
                                    CurrentGame.FirstBreak = 0;
                                    CurrentPlayer = 0;
                                    Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                                    Pocketed = false;
                                    PreviousGameConfig.GameMode = 4;
                                    // Time Attack is single player, so the second player is
                                    // removed. Entries 2 to 4 of Choices each move down one slot,
                                    // overwriting entry 1, and ChoiceCount shrinks by one. This
                                    // needs at least five entries in Choices, and slot 4 keeps its
                                    // old value past the new count. The extra decrement here plus
                                    // the one at the end of this block lower the index by two.
                                    Players.RemoveAt(1);
                                    Choices[1] = Choices[2];
                                    Choices[2] = Choices[3];
                                    Choices[3] = Choices[4];
                                    ChoiceCount--;
                                    CurrentChoiceIndex--;
                                    TimeAttackActive = true;

                                }
                                // Restores strikers, AI flags, the table and the pads the seat
                                // dialogs recorded (seats 2-4 outside 1 Player) from the saved setup.
                                // Setting CurrentChoiceIndex to 0 lets the decrement below reach
                                // -1, which starts the game at once. Saved mode 4 (Time Attack) is
                                // not rebuilt here, so CurrentGame stays as it was.
                                if (CurrChoice.Choices[CurrChoice.CurrItem] == "Previous settings")
                                {
                                    //Continue Past Game
                                    for (int pn = 0; pn < PreviousGameConfig.Players; pn++)
                                    {
                                        Players[pn].Striker = Strikers[PreviousGameConfig.Striker[pn]];
                                        Players[pn].IsAIPlayer = PreviousGameConfig.IsAIPlayer[pn];
                                        if (pn > 0 && MainMenuIndex > 0)
                                        {
                                            Players[pn].Controller = PreviousGameConfig.Controller[pn];
                                        }
                                    }

                                    // PreviousGameConfig.Table holds 0 to 5 as written by the
                                    // table dialog, matching Tables indices.
                                    GameTable.Board = Tables[PreviousGameConfig.Table];

                                    if (PreviousGameConfig.GameMode == 1)
                                    {
                                        CurrentGame = new GameMode();
                                        CurrentGame.Type = 1;
                                        CurrentGame.BestOfTotal = 1;
                                        CurrentGame.TotalFrames = 1;
                                        CurrentGame.CurrentFrameNumber = 0;
                                        CurrentGame.FirstBreak = 0;
                                        CurrentPlayer = 0;
                                        Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                                        Pocketed = false;
                                        PreviousGameConfig.GameMode = 1;
                                        CurrentChoiceIndex = 0;
                                    }
                                    if (PreviousGameConfig.GameMode == 2)
                                    {
                                        CurrentGame = new GameMode();
                                        CurrentGame.Type = 1;
                                        CurrentGame.BestOfTotal = 5;
                                        CurrentGame.TotalFrames = 5;
                                        CurrentGame.CurrentFrameNumber = 0;
                                        CurrentGame.FirstBreak = 0;
                                        CurrentPlayer = 0;
                                        Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                                        Pocketed = false;
                                        PreviousGameConfig.GameMode = 2;
                                        CurrentChoiceIndex = 0;
                                    }
                                    if (PreviousGameConfig.GameMode == 3)
                                    {
                                        CurrentGame = new GameMode();
                                        CurrentGame.Type = 2;
                                        CurrentGame.BestOfTotal = 1;
                                        CurrentGame.CurrentFrameNumber = 0;
                                        CurrentGame.FirstBreak = 0;
                                        CurrentPlayer = 0;
                                        Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                                        Pocketed = false;
                                        PreviousGameConfig.GameMode = 3;
                                        CurrentChoiceIndex = 0;
                                    }
                                }
                            }

                            // Type 2 is the in-game menu: item 0 resumes, item 1 restarts an
                            // offline game, item 2 exits to the main menu and item 3 starts a save
                            // and quit.
                            if (CurrChoice.Type == 2)
                            {
                                if (CurrChoice.CurrItem == 0)
                                {
                                    //Exit menu, back to Game
                                    MoveChoice = 0f;
                                    // Branches that return must lower the index themselves.
                                    // Returning also skips the start block at the end of the
                                    // method even when the index reaches -1, so the running game
                                    // is left as it is.
                                    CurrentChoiceIndex--;
                                    MediaPlayer.Resume();
                                    return;
                                }
                                // Reset runs only with no network session. Inside a session, item
                                // 1 matches no branch here and reaches the shared decrement at the
                                // end of this block.
                                if (CurrChoice.CurrItem == 1 && GameSession == null)
                                {
                                    //Exit menu, Reset Game
                                    ResetPlayer(CurrentPlayer);
                                    // The board is re-racked, and the frame count, first break and
                                    // every player's score and potted count are zeroed. Mode,
                                    // table and strikers are left untouched.
                                    ReRack();
                                    CurrentGame.CurrentFrameNumber = 0;
                                    CurrentGame.FirstBreak = 0;
                                    foreach (Player player in Players)
                                    {
                                        player.RunningScore = 0;
                                        player.Potted = 0;
                                    }

                                    // For Time Attack the start time is taken again, so the timed
                                    // run begins anew.
                                    if (CurrentGame.Type == 3)
                                    {
                                        CurrentGame.PotAllStarted = DateTime.Now;
                                    }

                                    // The turn goes back to seat 0, which is reset and set to
                                    // position its striker.
                                    CurrentPlayer = 0;
                                    ResetPlayer(CurrentPlayer);
                                    Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                                    Pocketed = false;
                                    MainMenuMode = false;
                                    MoveChoice = 0f;
                                    CurrentChoiceIndex--;
                                    MediaPlayer.Resume();
                                    return;
                                }
                                if (CurrChoice.CurrItem == 2)
                                {
                                    //Exit menu, Exit to Menu
                                    CurrentGame.GameIsFinished = true;
                                    Players.Clear();
                                    ClearChoices();
                                    MainMenuMode = true;
                                    CurrentGame = new GameMode();
                                    MediaPlayer.Resume();

                                    // When a network session exists, it is also disposed and
                                    // nulled, the net flags are cleared and the host list is
                                    // replaced with an empty OptionScreen.
                                    if (GameSession != null)
                                    {
                                        CurrentGame.LobbyMode = false;
                                        CurrentGame.ChoosingGame = false;
                                        CurrentGame.NetStatus = 0;
                                        ClearChoices();
                                        Players.Clear();
                                        MainMenuMode = true;
                                        GameSession.Dispose();
                                        GameSession = null;
                                        NetHosts = new OptionScreen();
                                    }
                                    return;
                                }
                                if(CurrChoice.CurrItem == 3)
                                {
                                    // The storage selector opens asynchronously, and its
                                    // IAsyncResult is kept in result. SaveAndQuitRequested marks
                                    // the pending save. There is no return, so the shared
                                    // decrement at the end of this block still runs.
                                    result = Guide.BeginShowStorageDeviceSelector(ActiveController, null, null);
                                    CurrentGame.SaveAndQuitRequested = true;
                                }

                            }

                            // NetStatus decides what the start block at the end launches. Item 0
                            // sets 1 and item 1 sets 3, both of which lead to HostGame unless the
                            // Type 6 dialog raises them to 2 or 4, which lead to FindGame instead.
                            // NetGameStatus is set to -1 here and given its final code in the Type
                            // 6 dialog.
                            if (CurrChoice.Type == 3)
                            {
                                //Host or find
                                if (CurrChoice.CurrItem == 0)
                                {
                                    Players[CurrentPlayer].NetGameStatus = -1;
                                    CurrentGame.NetStatus = 1;
                                }
                                if (CurrChoice.CurrItem == 1)
                                {
                                    Players[CurrentPlayer].NetGameStatus = -1;
                                    CurrentGame.NetStatus = 3;
                                }
                                if (CurrChoice.CurrItem == 2)
                                {
                                    // Back leaves network setup: the game is marked finished,
                                    // NetStatus returns to 0 and the main menu opens.
                                    CurrentGame.GameIsFinished = true;
                                    CurrentGame.NetStatus = 0;
                                    Players.Clear();
                                    ClearChoices();
                                    MainMenuMode = true;
                                    CurrChoice.CurrItem = 0;
                                    return;
                                }

                            }

                            // Type 4 sets how many players the network game is for: 2 for item 0
                            // and 4 for item 1. Item 2 backs out to the main menu.
                            if (CurrChoice.Type == 4)
                            {
                                //Find 2 vs 4 player games or back
                                if (CurrChoice.CurrItem == 0)
                                {
                                    CurrentGame.Players = 2;
                                }
                                if (CurrChoice.CurrItem == 1)
                                {
                                    CurrentGame.Players = 4;
                                }
                                if (CurrChoice.CurrItem == 2)
                                {
                                    //Back
                                    CurrentGame.GameIsFinished = true;
                                    CurrentGame.NetStatus = 0;
                                    Players.Clear();
                                    ClearChoices();
                                    MainMenuMode = true;
                                    return;
                                }
                            }

                            // Type 5 stores items 0 to 3 directly in CurrentGame.Friends; item 4
                            // backs out to the main menu.
                            if (CurrChoice.Type == 5)
                            {
                                if (CurrChoice.CurrItem < 4)
                                {
                                    CurrentGame.Friends = CurrChoice.CurrItem;
                                }
                                if (CurrChoice.CurrItem == 4)
                                {
                                    //Back
                                    CurrentGame.GameIsFinished = true;
                                    CurrentGame.NetStatus = 0;
                                    Players.Clear();
                                    ClearChoices();
                                    MainMenuMode = true;
                                    return;
                                }

                            }

                            if (CurrChoice.Type == 6)
                            {
                                //Proceed with options selected
                                //0 Lobby, 1 Friends, 2 Back
                                if (CurrChoice.CurrItem == 0)
                                {
                                    // Item 0 keeps NetStatus 1 or 3 as it is and copies it into
                                    // the player's NetGameStatus.
                                    if (CurrentGame.NetStatus == 1)
                                    {
                                        CurrentGame.NetStatus = 1;
                                        Players[CurrentPlayer].NetGameStatus = 1;
                                    }
                                    if (CurrentGame.NetStatus == 3)
                                    {
                                        CurrentGame.NetStatus = 3;
                                        Players[CurrentPlayer].NetGameStatus = 3;
                                    }

                                }
                                // Item 1 raises 1 to 2 and 3 to 4. The second test cannot fire
                                // after the first, because 2 is not 3, so each code moves up by
                                // exactly one step.
                                if (CurrChoice.CurrItem == 1)
                                {
                                    if (CurrentGame.NetStatus == 1)
                                    {
                                        CurrentGame.NetStatus = 2;
                                        Players[CurrentPlayer].NetGameStatus = 2;
                                    }
                                    if (CurrentGame.NetStatus == 3)
                                    {
                                        CurrentGame.NetStatus = 4;
                                        Players[CurrentPlayer].NetGameStatus = 4;
                                    }
                                }
                                if (CurrChoice.CurrItem == 2)
                                {
                                    //Back
                                    CurrentGame.GameIsFinished = true;
                                    CurrentGame.NetStatus = 0;
                                    Players.Clear();
                                    ClearChoices();
                                    MainMenuMode = true;
                                    return;
                                }

                            }

                            // Every Class 2 choice that does not return resets the cursor and
                            // moves to the next dialog.
                            MoveChoice = 0f;
                            CurrentChoiceIndex--;
                            #endregion
                        }

                    }

                    // Reaching -1 means every dialog in the chain has been confirmed. NetStatus
                    // then selects an offline start, a search or a lobby.
                    if (CurrentChoiceIndex == -1)
                    {
                        if (CurrentGame.NetStatus == 0)
                        {
                            // Counts computer-controlled seats, which need no signed-in gamer.
                            int AIVerify = 0;
                            foreach (Player player in Players)
                            {
                                if (player.IsAIPlayer == true)
                                    AIVerify++;
                            }

                            // The sign-in prompt appears only when no seat is computer-controlled
                            // and fewer gamers are signed in than there are players. It is also
                            // held back while the Guide is open or a save and quit is pending.
                            // With AIVerify 0, the pane count equals Players.Count.
                            if (Gamer.SignedInGamers.Count < Players.Count - AIVerify && AIVerify == 0)
                            {
                                //If we don't have enough signed in gamers, request them
                                if (!Guide.IsVisible && !CurrentGame.SaveAndQuitRequested)
                                {
                                    Guide.ShowSignIn(Players.Count - AIVerify, false);
                                }
                            }

                            // Seat 0 takes the first shot and the menu is left.
                            CurrentPlayer = 0;
                            Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                            Pocketed = false;
                            MainMenuMode = false;
                            // The setup is recorded for "Previous settings": MenuMode takes
                            // MainMenuIndex, and Players sets how many seats the restore loop
                            // walks.
                            PreviousGameConfig.MenuMode = MainMenuIndex;
                            PreviousGameConfig.Players = Players.Count;
                            PreviousGameConfig.Active = true;
                            // The board is racked only on this offline path; the network paths
                            // below leave racking to the session code they call.
                            ReRack();

                            // For Time Attack the clock starts now and the flag is set again.
                            if (CurrentGame.Type == 3)
                            {
                                CurrentGame.PotAllStarted = DateTime.Now;
                                TimeAttackActive = true;
                            }
                        }
                        // Codes 2 and 4 set ChoosingGame, leave the menu and call FindGame.
                        if (CurrentGame.NetStatus == 2
                            || CurrentGame.NetStatus == 4)
                        {
                            CurrentGame.ChoosingGame = true;
                            MainMenuMode = false;
                            FindGame();
                        }

                        // Codes 1 and 3 set LobbyMode, leave the menu and call HostGame.
                        if (CurrentGame.NetStatus == 1
                            || CurrentGame.NetStatus == 3)
                        {
                            CurrentGame.LobbyMode = true;
                            MainMenuMode = false;
                            HostGame();
                        }

                    }
                }
            }
        }
    }
}
