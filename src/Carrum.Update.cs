/*
 * Advances the game by one frame. It updates audio, the camera, tutorial slides and zoom effects,
 * rotates the background music, finishes storage-device dialogs and fades bonus banners, then
 * routes input and physics to whichever mode the flags select: menus, a remote turn, a local turn,
 * a replay or the title screen. These branches read and write fields shared across the partial
 * Carrum class, chiefly CarrumMen, Players[CurrentPlayer], MenMoving and the two gamepad states,
 * so the order of the blocks matters. A shot ends when the summed speed of all men drops from
 * above zero to zero, which runs HandleInterTurnLogic once and then ResetPlayer.
 * GetRemoteGameState and SendGameState carry board and player state between peers, and they must
 * read and write their fields in the same order.
 */
using System;
using System.Collections.Generic;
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

namespace Carrum
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Runs once per frame. Several branches return early, after a game finishes or the main
        /// menu opens, and this skips GameSession.Update and base.Update for that frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            //Update Surround Audio Listener
            SurroundListener.Position = Vector3.Zero;
            // The listener sits at the origin facing up, so the 3D effect of each hit cue depends
            // only on where the emitter is placed at the collision point further down.
            SurroundListener.Up = Vector3.Up;
            SoundEngine.Update();


            TutorialSlides.Update(gameTime);
            FoulZoomer.Update(gameTime);
            PotZoomer.Update(gameTime);

            // NewSong stays true for ten seconds after a track starts. Once SongTimer passes, it
            // drops to false, which also reopens the trial prompt below, since that block needs
            // NewSong to be false.
            if (SongTimer < DateTime.Now)
            {
                NewSong = false;
            }

            //Update viewpoint
            Camera.Up = GameTable.Up;
            Camera.Update(gameTime);

            //Deal with Music Playback
            if (MediaPlayer.State != MediaState.Playing
                && MediaPlayer.State != MediaState.Paused
                && MediaPlayer.GameHasControl == true
                && GameOptions.MusicVolume > 0.0f
                && SongFlag == true
                && !CurrentGame.LoadGameRequested
                && !TitleMode)
            {
                // This block runs only when the player is stopped, the game has control of music
                // playback, the music volume is above zero, SongFlag shows a song has been seen
                // playing since the last start, and no load or title screen is active. SongFlag is
                // cleared before Play so the block cannot fire again on the following frames
                // before MediaPlayer reports Playing.
                SongFlag = false;
                MediaPlayer.Stop();
                NewSong = true;
                SongTimer = DateTime.Now + new TimeSpan(0, 0, 10);
                // Re-rolls until the pick differs from the last song, so the same track never
                // plays twice in a row. Random.Next(1, 13) picks 1 to 12, one for each song.
                while (NextSong == LastSong)
                {
                    NextSong = Rnd1.Next(1, 13);
                }
                // Each value from 1 to 12 selects one song asset from the content folder.
                if (NextSong == 1)
                {
                    ThisSong = Content.Load<Song>(@"Audio\RollingGreen");
                }
                if (NextSong == 2)
                {
                    ThisSong = Content.Load<Song>(@"Audio\Chalk Dust Short");
                }
                if (NextSong == 3)
                {
                    ThisSong = Content.Load<Song>(@"Audio\Theme One");
                }
                if (NextSong == 4)
                {
                    ThisSong = Content.Load<Song>(@"Audio\I Love Fishing");
                }
                if (NextSong == 5)
                {
                    ThisSong = Content.Load<Song>(@"Audio\Somewhere In Time");
                }
                if (NextSong == 6)
                {
                    ThisSong = Content.Load<Song>(@"Audio\Supa Sniper");
                }
                if (NextSong == 7)
                {
                    ThisSong = Content.Load<Song>(@"Audio\ThisIsTheOne");
                }
                if (NextSong == 8)
                {
                    ThisSong = Content.Load<Song>(@"Audio\Glide");
                }
                if (NextSong == 9)
                {
                    ThisSong = Content.Load<Song>(@"Audio\Flow");
                }
                if (NextSong == 10)
                {
                    ThisSong = Content.Load<Song>(@"Audio\The Cat");
                }
                if (NextSong == 11)
                {
                    ThisSong = Content.Load<Song>(@"Audio\Sand");
                }
                if (NextSong == 12)
                {
                    ThisSong = Content.Load<Song>(@"Audio\Isolar");
                }
                MediaPlayer.Play(ThisSong);
                // Storing the pick lets the re-roll loop above avoid it at the next change of
                // track.
                LastSong = NextSong;
            }
            if (MediaPlayer.State == MediaState.Playing)
            {
                // SongFlag is set only after playback is actually observed, so a track must be
                // seen playing before its ending can trigger the next one.
                SongFlag = true;
            }
            //*************************************************/

            //is this A TRIAL? YES?  DO YOUR TIMER STUFF!
            if (Guide.IsTrialMode && NewSong == false)
            {
                // In trial mode, when no song has just started, releasing Back during seconds 35
                // through 45 of each wall-clock minute opens the Marketplace for the active
                // controller. Because the check reads DateTime.Now.Second, the window repeats
                // every minute.
                if (System.DateTime.Now.Second > 34)
                {
                    //show for twelve seconds
                    if (System.DateTime.Now.Second < (34 + 12))
                    {
                        // A press counts only on the frame where the button reads Released now but
                        // read Pressed in the previous state, so holding Back does not reopen the
                        // Marketplace every frame.
                        if (currentGamePadState.Buttons.Back == ButtonState.Released)
                        {
                            if (lastGamePadState.Buttons.Back == ButtonState.Pressed)
                            {
                                // Any exception from ShowMarketplace is caught and ignored, so a
                                // failed prompt leaves the frame running.
                                try
                                {
                                    Guide.ShowMarketplace(ActiveController);
                                }
                                catch
                                {
                                }

                            }
                        }
                    }
                }
            }//*************? end check
            //**********************************

            //Deal with asynchronous device selection dialog on Load
            if (CurrentGame.LoadGameRequested && result.IsCompleted && !Guide.IsVisible)
            {
                // The load, save and save-and-quit branches all consume the single result handle.
                // Each runs only when its request flag is set, the selector has completed and the
                // Guide is closed. The load and save branches clear their own flag afterwards, so
                // EndShowStorageDeviceSelector is called once per request.
                StorageDevice selectedDevice = Guide.EndShowStorageDeviceSelector(result);
                // A null or disconnected device skips the load, but the request flag is still
                // cleared below, so the branch does not run again on the next frame.
                if (selectedDevice != null && selectedDevice.IsConnected)
                {
                    DoLoadGame(selectedDevice);
                    // After a successful load the music restarts on the same asset that song 3 of
                    // the rotation uses, with repeat off and SongFlag cleared. Automatic rotation
                    // resumes only after this track has been seen playing and then stops.
                    ThisSong = Content.Load<Song>(@"Audio\Theme One");
                    SongFlag = false;
                    MediaPlayer.Stop();
                    NewSong = true;
                    SongTimer = DateTime.Now + new TimeSpan(0, 0, 10);
                    MediaPlayer.IsRepeating = false;
                    MediaPlayer.Play(ThisSong);
                }
                CurrentGame.LoadGameRequested = false;
            }
            //********************************************************/

            //Deal with asynchronous device selection dialog on Save
            if (CurrentGame.SaveGameRequested && result.IsCompleted && !Guide.IsVisible)
            {
                device = Guide.EndShowStorageDeviceSelector(result);
                if (device != null && device.IsConnected)
                {
                    DoSaveGame(device);
                }
                CurrentGame.SaveGameRequested = false;
            }//***********************************************/

            //Deal with async device selection on save and quit
            if (CurrentGame.SaveAndQuitRequested && result.IsCompleted && !Guide.IsVisible)
            {
                // Save-and-quit writes to the device when one is available and connected, then
                // calls Exit whether or not a save happened.
                device = Guide.EndShowStorageDeviceSelector(result);
                if (device != null && device.IsConnected)
                {
                    DoSaveGame(device);
                }
                CurrentGame.SaveGameRequested = false;
                Exit();
            }//*********************************************/

            // Only the head of BonusList is shown. Each entry is removed seven seconds after its
            // display starts, so later bonuses wait their turn behind it.
            if (BonusList.Count > 0)
            {
                // The fixed DisplayStarted value compared here marks an entry that has not been
                // shown yet. The first frame it reaches the head of the list, it is stamped with
                // the current time.
                if (BonusList[0].DisplayStarted == new System.DateTime(2000, 1, 1, 12, 0, 0))
                {
                    BonusList[0].DisplayStarted = System.DateTime.Now;
                }
                if (BonusList[0].DisplayStarted < System.DateTime.Now - new System.TimeSpan(0, 0, 7))
                {
                    BonusList.RemoveAt(0);
                }
                else
                {
                    //Alpha change
                    System.TimeSpan test = System.DateTime.Now - BonusList[0].DisplayStarted;
                    // Alpha falls linearly with elapsed milliseconds over a 9.8-second scale, but
                    // the entry is removed at 7 seconds. For example, at 3.5 s colval is 1 −
                    // 3500/9800 ≈ 0.64, and at 7 s it is about 0.29, so the banner never reaches
                    // full transparency.
                    float colval = 1.0f - (test.Seconds * 1000 + test.Milliseconds) / 9800f;
                    BonusList[0].DisplayColour = new Color(1.00f, 1.00f, 1.00f, colval);
                }
            }    
            
            //Are We On The Start Screens?
            if (!TitleMode)
            {
                // The how-to-play, game selection and lobby checks are independent ifs, so more
                // than one handler can run in the same frame if several flags are set.
                if (HowToPlay)
                {
                    HandleHowToPlayScreens();
                }

                //Am I Choosing A Game
                if (CurrentGame.ChoosingGame)
                {
                    HandleGameSelection();
                }

                //Am I in Lobby Mode (whether local or Network)?
                if (CurrentGame.LobbyMode && GameSession.SessionState == NetworkSessionState.Lobby)
                {
                    HandleLobbyMode();
                }
                //***********************************

                //Reset The Logic Flags
                InfoWindow = false;
                // InfoWindow and GettingChoice are rebuilt every frame from the message queue and
                // CurrentChoiceIndex, and they only gate the main-menu and options calls further
                // down.
                GettingChoice = false;
                //******************************

                if (Messages.Count > 0)
                {
                    //Handle Messages
                    InfoWindow = true;
                    // While a message box is open the gamepad is sampled here, and any change of
                    // state counts as input for the idle-camera timer at the end of Update.
                    HandleSimpleMessageBoxes();
                    lastGamePadState = currentGamePadState;
                    currentGamePadState = GamePad.GetState(ActiveController);
                    if (lastGamePadState != currentGamePadState)
                    {
                        LastControlInput = DateTime.Now;
                        LastTrueControlInput = LastControlInput;
                    }
                    //*********
                }

                if (CurrentChoiceIndex > -1)
                {
                    //Handle Choices
                    GettingChoice = true;
                }
                if (GettingChoice)
                    HandleChoices();
                // GettingChoice is recomputed after HandleChoices, so when the index is back to -1
                // after the call the main menu can run in this same frame.
                if (CurrentChoiceIndex > -1)
                {
                    GettingChoice = true;
                }
                else
                {
                    GettingChoice = false;
                }
                //***************************

                if (MainMenuMode && !GettingChoice
                    && !OptsScreen
                    && !CurrentGame.LobbyMode
                    && !InfoWindow)
                {
                    //GO HANDLE THE MAIN MENU!
                    HandleMainMenu();
                }

                //Am I In OptsScreen
                if (OptsScreen)
                {
                    HandleOptionsScreen();
                }

                //Update our fireworks
                for (int i = 0; i < Fireworks.Count; i++)
                {
                    // A firework whose FromMan is not -1 follows that man's position every frame,
                    // using FromMan as a direct index into CarrumMen. A value of -1 leaves the
                    // firework where it was placed.
                    if (Fireworks[i].FromMan != -1)
                    {
                        Fireworks[i].WorldPosition = CarrumMen[Fireworks[i].FromMan].Position;
                    }
                    Fireworks[i].Update(gameTime);
                    // Fireworks and 2D fireworks are dropped once the length of CurrentColour
                    // falls below 0.025, meaning they have faded almost fully. Sparklers use a
                    // lower cutoff of 0.020.
                    if (Fireworks[i].CurrentColour.Length() < 0.025f)
                    {
                        Fireworks.RemoveAt(i);
                    }
                }
                //**************************

                //Update Our 2D Fireworks
                for (int i = 0; i < Fireworks2D.Count; i++)
                {
                    Fireworks2D[i].Update(gameTime);
                    if (Fireworks2D[i].CurrentColour.Length() < 0.025f)
                    {
                        Fireworks2D.RemoveAt(i);
                    }
                }
                //***********************

                //Update Our 3D sparklers
                for (int i = 0; i < Sparklers.Count; i++)
                {
                    Sparklers[i].Update(gameTime);
                    if (Sparklers[i].CurrentColour.Length() < 0.020f)
                    {
                        Sparklers.RemoveAt(i);
                    }
                }
                //***********************

                //Are We Not in HowToPlay Interface
                if (!HowToPlay)
                {
                    //Is it a remote game
                    if (!MainMenuMode && !TitleMode && !CurrentGame.LobbyMode
                        && !OptsScreen && Players[CurrentPlayer].NetGameStatus == 5 && GameSession != null)
                    {
                        //Handle network game and get the remote game state
                        GetRemoteGameState();
                        // In the NetGameStatus 5 branch the board is replaced from received
                        // packets, not simulated here. The striker index is then rescanned as the
                        // last man of Type 3, or -1 if none arrived.
                        PlayerStrikerIndex = -1;
                        for (int i = 0; i < CarrumMen.Count; i++)
                        {
                            if (CarrumMen[i].Type == 3)
                            {
                                PlayerStrikerIndex = i;
                            }
                        }

                        //Do Player Controls
                        PlayerControl(Players[CurrentPlayer]);
                        // Pockets and motion are checked only while PlayerStatus is below
                        // PositioningStriker, using the positions and velocities taken from the
                        // packets.
                        if (Players[CurrentPlayer].PlayerStatus < PositioningStriker)
                        {
                            HandlePockets();


                            // The speeds of all men are summed, so one moving man is enough to
                            // keep MenMoving true and force the status to WaitForMen.
                            bool OldMenMoving = MenMoving;
                            float SetVelocity = 0.000f;
                            foreach (CarrumMan TempMan in CarrumMen)
                            {
                                SetVelocity += TempMan.Velocity.Length();
                            }
                            if (SetVelocity == 0.000f)
                            {
                                MenMoving = false;
                            }
                            if (SetVelocity > 0.000f)
                            {
                                MenMoving = true;
                                Players[CurrentPlayer].PlayerStatus = WaitForMen;
                            }
                            //Apply Rules

                            if (!MenMoving)
                            {
                                // Only the first frame where motion stops after having moved
                                // applies the turn rules, so they run once per shot. If they end
                                // the game or reopen the main menu, Update returns at once.
                                if (OldMenMoving)
                                {
                                    HandleInterTurnLogic();
                                    if (MainMenuMode || CurrentGame.GameIsFinished)
                                    {
                                        return;
                                    }
                                    ResetPlayer(CurrentPlayer);
                                }
                            }//**********************************************/
                        }
                    }
                    //********************

                    //Are we in Main Menu/Title Screen/Lobby Or Options - if not - process normally
                    if (!MainMenuMode && !TitleMode && !CurrentGame.LobbyMode
                        && !OptsScreen && Players[CurrentPlayer].NetGameStatus != 5 && !InReplayMode)
                    {
                        #region Standard Game Mode

                        //if networked game - handle the data exchange
                        #region Network Game
                        //Handle Pause and Pause Dialogue
                        lastGamePadState = currentGamePadState;
                        // Sampling here and keeping the previous state gives the edge detection
                        // used for Start below, and any change counts as user input.
                        currentGamePadState = GamePad.GetState(ActiveController);
                        if (lastGamePadState != currentGamePadState)
                        {
                            LastControlInput = DateTime.Now;
                            LastTrueControlInput = LastControlInput;
                        }
                        if (currentGamePadState.Buttons.Start == ButtonState.Released)
                        {
                            if (lastGamePadState.Buttons.Start == ButtonState.Pressed)
                            {
                                // Releasing Start pauses the music before opening the pause
                                // dialog.
                                MediaPlayer.Pause();
                                InvokePauseDlg();
                            }
                        }

                        //initialise player game status after a foul
                        if (Players[CurrentPlayer].PlayerStatus == WaitForMen)
                        {
                            // While the men are rolling and Power is above zero, PowerMeter drops
                            // by 10 every frame.
                            if (Power > 0)
                            {
                                PowerMeter -= 10;
                            }
                        }
                        //*****************************

                        PlayerStrikerIndex = Players[CurrentPlayer].PlayerStrikerIndex;
                        // The striker index comes from the current player, and when it is -1 no
                        // control input is processed this frame.
                        if (PlayerStrikerIndex != -1)
                        {
                            PlayerControl(Players[CurrentPlayer]);
                        }//********************************/

                        // If MainMenuMode is set by this point, the rest of the frame is skipped,
                        // including physics, pocket checks and the network session update.
                        if (MainMenuMode)
                        {
                            return;
                        }

                        if (Players.Count > 0)
                        {

                            foreach (CarrumMan Man in CarrumMen)
                            {
                                // Each man advances by the frame's elapsed seconds and is given
                                // the count and the full list of men.
                                Man.Update((float)gameTime.ElapsedGameTime.TotalSeconds, CarrumMen.Count, CarrumMen);
                                if (Man.Collision == true)
                                {
                                    // The emitter is moved to the contact point before Apply3D, so
                                    // each hit sound is placed where that collision happened.
                                    SurroundEmitter.Position = Man.CollisionPosition;
                                    Cue SimpleBounceEffect = SoundBank1.GetCue("ManHit");
                                    SimpleBounceEffect.Apply3D(SurroundListener, SurroundEmitter);
                                    SimpleBounceEffect.Play();

                                    // At most 15 fireworks and 70 sparklers exist at once, so a
                                    // burst of collisions stops adding effects instead of growing
                                    // the lists without limit.
                                    if (Fireworks.Count < 15)
                                    {
                                        Firework Container = new Firework();
                                        Container.Initialise(ImpactStars,
                                            Man.CollisionPosition,
                                            -8.00f,
                                            0.00004f,
                                            0.00004f,
                                            Color.CadetBlue,
                                            Vector3.Zero,
                                            -1);
                                        Fireworks.Add(Container);
                                    }

                                    if (Sparklers.Count < 70)
                                    {
                                        RomanCandle spark = new RomanCandle();
                                        spark.Sprite = ImpactStars;
                                        spark.WorldPosition = Man.Position;
                                        spark.Acceleration = new Vector3(0.00f, 9.80f, 0.00f);
                                        spark.Velocity = new Vector3(0.00f, -2.00f, 0.00f);
                                        spark.RotationRate = 1.00f;
                                        spark.Zoom = 0.50f;
                                        spark.ZoomRate = 0.00f;
                                        spark.FadeRate = 0.00004f;
                                        spark.Colour = Color.CornflowerBlue;
                                        Sparklers.Add(spark);
                                    }

                                    // Clearing the flag and the position makes each contact play
                                    // its sound and spawn its effects only once.
                                    Man.Collision = false;
                                    Man.CollisionPosition = Vector3.Zero;
                                }
                            }

                            // HandlePockets runs after every man has moved, so pocketing is judged
                            // on this frame's final positions.
                            HandlePockets();
                        }//************************************/

                        
                        // temps keeps last frame's MenMoving, so the moving-then-stopped change
                        // can be detected below.
                        bool temps = MenMoving;
                        float sp = 0.000f;
                        foreach (CarrumMan Man in CarrumMen)
                        {
                            sp += Man.Velocity.Length();
                        }
                        if (sp == 0.000f)
                        {
                            MenMoving = false;
                        }
                        if (sp > 0.000f)
                        {
                            MenMoving = true;
                            Players[CurrentPlayer].PlayerStatus = WaitForMen;
                        }
                        //Apply Rules

                        
                        if (temps == true && MenMoving == false)
                        {
                            HandleInterTurnLogic();
                            if (MainMenuMode || CurrentGame.GameIsFinished)
                            {
                                // Unlike the remote branch, a finished game or a return to the
                                // menu also empties Players here before returning.
                                Players.Clear();
                                return;
                            }
                            ResetPlayer(CurrentPlayer);
                        }


                        // While the men roll on a networked turn played here (NetGameStatus
                        // neither 0 nor 5), the full board is sent every frame so the peer can
                        // mirror it.
                        if (Players[CurrentPlayer].PlayerStatus == WaitForMen
                            && Players[CurrentPlayer].NetGameStatus != 0
                            && Players[CurrentPlayer].NetGameStatus != 5)
                        {
                            SendGameState();
                        }

                        #endregion 

                        #endregion
                    }
                    //*********************************************************/

                    //Are we in Main Menu/Title Screen/Lobby Or Options - if not - process the replay
                    if (!MainMenuMode && !TitleMode && !CurrentGame.LobbyMode
                        && !OptsScreen && Players[CurrentPlayer].NetGameStatus != 5 && InReplayMode)
                    {
                        #region Standard Game Mode

                        #region Network Game

                        // Replay mode repeats the men update and the hit sounds with fireworks but
                        // spawns no sparklers. It uses HandleReplayPockets instead of
                        // HandlePockets and never calls the turn rules.
                        if (Players.Count > 0)
                        {

                            foreach (CarrumMan Man in CarrumMen)
                            {
                                Man.Update((float)gameTime.ElapsedGameTime.TotalSeconds, CarrumMen.Count, CarrumMen);
                                if (Man.Collision == true)
                                {
                                    SurroundEmitter.Position = Man.CollisionPosition;
                                    Cue SimpleBounceEffect = SoundBank1.GetCue("ManHit");
                                    SimpleBounceEffect.Apply3D(SurroundListener, SurroundEmitter);
                                    SimpleBounceEffect.Play();

                                    if (Fireworks.Count < 15)
                                    {
                                        Firework Container = new Firework();
                                        Container.Initialise(ImpactStars,
                                            Man.CollisionPosition,
                                            -8.00f,
                                            0.00004f,
                                            0.00004f,
                                            Color.CadetBlue,
                                            Vector3.Zero,
                                            -1);
                                        Fireworks.Add(Container);
                                    }

                                    Man.Collision = false;
                                    Man.CollisionPosition = Vector3.Zero;
                                }
                            }

                            HandleReplayPockets();
                        }//************************************/

                        lastGamePadState = currentGamePadState;
                        currentGamePadState = GamePad.GetState(ActiveController);
                        if (lastGamePadState != currentGamePadState)
                        {
                            LastControlInput = DateTime.Now;
                            LastTrueControlInput = LastControlInput;
                        }

                        float SetVelocity = 0.000f;
                        foreach (CarrumMan TempMan in CarrumMen)
                        {
                            SetVelocity += TempMan.Velocity.Length();
                        }
                        if (SetVelocity == 0.000f)
                        {
                            MenMoving = false;
                        }
                        if (SetVelocity > 0.000f)
                        {
                            MenMoving = true;
                        }

                        // Releasing Y forces MenMoving to false, which ends the replay at once in
                        // the check below.
                        if (currentGamePadState.Buttons.Y == ButtonState.Released)
                        {
                            if (lastGamePadState.Buttons.Y == ButtonState.Pressed)
                            {
                                MenMoving = false;

                            }
                        }

                        if (!MenMoving)
                        {
                            // Ending the replay discards the replayed men and rebuilds CarrumMen
                            // from ReplaceMen as new CarrumMan objects. Later play therefore
                            // changes those new objects, not the entries held in ReplaceMen.
                            InReplayMode = false;
                            CarrumMen.Clear();
                            foreach (CarrumMan htp in ReplaceMen)
                            {
                                CarrumMan man = new CarrumMan();
                                man.Friction = htp.Friction;
                                man.Mass = htp.Mass;
                                man.Model = htp.Model;
                                man.Position = htp.Position;
                                man.Radius = htp.Radius;
                                man.Rotation = htp.Rotation;
                                man.Type = htp.Type;
                                man.Velocity = htp.Velocity;
                                man.World = htp.World;

                                man.Direction = htp.Direction;
                                man.OldVelocity = htp.OldVelocity;
                                man.Right = htp.Right;
                                man.RotationRate = htp.RotationRate;
                                man.Up = htp.Up;
                                CarrumMen.Add(man);
                            }

                            ResetPlayer(CurrentPlayer);

                        }

                        #endregion

                        #endregion
                    }
                    //*********************************************************/
                }
            }

                //Am I in Title Mode
                if (TitleMode && !HowToPlay)
                {
                    // On the title screen the 2D men bounce off each other. Every pair is tested
                    // from both sides, a hit counts when the centres are closer than the first
                    // man's Radius, and each hit plays the cue without 3D placement.
                    HandleTitleMode();

                    foreach (Man2d Man in TitleAnimMen)
                    {
                        Man.Update(gameTime);
                        foreach (Man2d OtherMan in TitleAnimMen)
                        {
                            if (Man != OtherMan)
                            {
                                Vector2 dist = Man.Position - OtherMan.Position;
                                if (dist.Length() < Man.Radius)
                                {
                                    Man.ResolveCollision(OtherMan, gameTime);
                                    Cue SimpleBounceEffect = SoundBank1.GetCue("ManHit");
                                    SimpleBounceEffect.Play();
                                }
                            }
                        }
                    }
                }
            
            //again, check that it's still there - new on shutdown
            if (CurrentGame.NetStatus != NetworkStatus.NotInNetwork && GameSession != null && !GameSession.IsDisposed)
            {
                // The session is updated only while a network game is active and the session
                // exists and is not disposed, so it is not updated during shutdown.
                GameSession.Update();
            }


            if (Players.Count > 0 && Players.Count > CurrentPlayer && CurrentGame.NetStatus == NetworkStatus.NotInNetwork &&
                Players[CurrentPlayer].IsAIPlayer)
            {
                // During an AI player's turn in a local game the input timestamps are refreshed
                // every frame, so the idle-camera move below does not fire.
                LastControlInput = DateTime.Now;
                LastTrueControlInput = LastControlInput;
            }
            if (DateTime.Now - LastControlInput > new TimeSpan(0, 0, 15) && Players.Count < 1)
            {
                // After 15 seconds without input and with no players, the camera moves to a random
                // offset: X and Z each from -700 to 999, at height 250. Resetting LastControlInput
                // makes this repeat every 15 seconds.
                Camera.DesiredPositionOffset = new Vector3(Rnd1.Next(1700) - 700, 250, Rnd1.Next(1700) - 700);
                LastControlInput = DateTime.Now;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Drains every packet queued for the local gamers. When no game is in progress, packets
        /// are read and dropped so the queue does not build up. During a game, each packet from a
        /// remote sender replaces the board and the current player's shot state, reading fields in
        /// the order SendGameState writes them.
        /// </summary>
        public void GetRemoteGameState()
        {
            //when not in game - we need to accept data from current game state session
            //this guy or gal will be it!
            if (!CurrentGame.InProgress)
            {
                foreach (LocalNetworkGamer LocalGamer in GameSession.LocalGamers)
                {
                    while (LocalGamer.IsDataAvailable)
                    {
                        NetworkGamer sender;
                        LocalGamer.ReceiveData(NetPacketIN, out sender);
                    }
                }
            }
            //********************************************

            if (GameSession != null)
            {
                if (CurrentGame.InProgress && GameSession.SessionState != NetworkSessionState.Lobby)
                {
                    //include any remote data (sensitive code - that's why I always do it this way!)
                    foreach (LocalNetworkGamer LocalGamer in GameSession.LocalGamers)
                    {
                        while (LocalGamer.IsDataAvailable)
                        {
                            NetworkGamer sender;
                            // Packets whose sender is local are taken off the queue, but their
                            // contents are not read.
                            LocalGamer.ReceiveData(NetPacketIN, out sender);

                            //ignore code if this is synchronous data - not from remote locations
                            if (!sender.IsLocal)
                            {
                                //extract the remote data
                                int MenCount = NetPacketIN.ReadInt32();

                                // A count outside 1 to 20 leaves the method at once. Any further
                                // queued packets wait for a later frame, and the striker rescan at
                                // the end is skipped.
                                if (MenCount < 1 || MenCount > 20)
                                {
                                    return;
                                }

                                // TempStore keeps a copy of the board, which is put back below if
                                // the packet holds two or more men fewer.
                                List<CarrumMan> TempStore = new List<CarrumMan>(CarrumMen);
                                CarrumMan tempman = new CarrumMan();
                                CarrumMen.Clear();
                                for (int i = 0; i < MenCount; i++)
                                {
                                    tempman = new CarrumMan();
                                    tempman.Initialise();
                                    tempman.Position = NetPacketIN.ReadVector3();
                                    tempman.Velocity = NetPacketIN.ReadVector3();
                                    tempman.Direction = NetPacketIN.ReadVector3();
                                    tempman.Rotation = NetPacketIN.ReadSingle();
                                    tempman.Radius = NetPacketIN.ReadSingle();
                                    tempman.Type = NetPacketIN.ReadInt32();
                                    // The model is chosen by Type: 0, 1 and 2 load content models,
                                    // 3 uses the current player's striker model, and any other
                                    // type gets no model here.
                                    if (tempman.Type == 0)
                                    {
                                        tempman.Model = Content.Load<Model>(@"Models\Queen");
                                    }
                                    if (tempman.Type == 1)
                                    {
                                        tempman.Model = Content.Load<Model>(@"Models\White");
                                    }
                                    if (tempman.Type == 2)
                                    {
                                        tempman.Model = Content.Load<Model>(@"Models\Black");
                                    }
                                    if (tempman.Type == 3)
                                    {
                                        tempman.Model = Players[CurrentPlayer].Striker;
                                    }
                                    CarrumMen.Add(tempman);
                                }//**************************************
                                // Example: with 19 men on the board, a packet of 17 keeps the old
                                // list (19 > 18), while a packet of 18 is accepted (19 is not
                                // above 19). Packets with the same or a larger count are always
                                // accepted.
                                if (TempStore.Count != CarrumMen.Count)
                                {
                                    if (TempStore.Count > CarrumMen.Count + 1)
                                    {
                                        CarrumMen = TempStore;
                                    }
                                }

                                //Is not aimpoint aimpos - doesn't matter - Vector3 is Vector3?!?!
                                Players[CurrentPlayer].AimPoint = NetPacketIN.ReadVector3();
                                // The player fields are read even when the old board was restored,
                                // which keeps the read position in step with the packet layout.
                                Players[CurrentPlayer].PlayerStatus = NetPacketIN.ReadInt32();
                                Players[CurrentPlayer].InitDirection = NetPacketIN.ReadVector3();
                                Players[CurrentPlayer].InitVelocity = NetPacketIN.ReadVector3();
                                Players[CurrentPlayer].Potted = NetPacketIN.ReadInt32();
                                // Exactly ten pot entries are read, matching the ten that
                                // SendGameState writes, so Pots must hold at least ten elements.
                                for (int i = 0; i < 10; i++)
                                {
                                    Players[CurrentPlayer].Pots[i] = NetPacketIN.ReadInt32();
                                }
                                Pocketed = NetPacketIN.ReadBoolean();
                            }
                        }
                    }

                    //Need to find current player - after pot - may well change
                    foreach (CarrumMan man in CarrumMen)
                    {
                        // The last man of Type 3 in the list sets the index. If none exists,
                        // PlayerStrikerIndex keeps its earlier value.
                        if (man.Type == 3)
                        {
                            PlayerStrikerIndex = CarrumMen.IndexOf(man);
                        }
                    }
                }
            }
        }   

        /// <summary>
        /// Writes the board and the current player's shot state into NetPacketOUT and sends it from
        /// the first local gamer with ReliableInOrder, so peers receive every packet in the order
        /// it was sent. Nothing is sent outside a running, non-lobby game or when the board is
        /// empty, so the receiver's 1-to-20 count check never sees zero from this sender.
        /// </summary>
        protected void SendGameState()
        {
            if (GameSession != null)
            {
                if (CurrentGame.InProgress && GameSession.SessionState != NetworkSessionState.Lobby)
                {
                    if (CarrumMen.Count > 0)
                    {
                        LocalNetworkGamer localGamer = GameSession.LocalGamers[0];
                        // The layout is the men count, then six fields per man, then AimPoint,
                        // PlayerStatus, InitDirection, InitVelocity, Potted, ten Pots and
                        // Pocketed. GetRemoteGameState reads exactly this order, so any change
                        // must be made on both sides.
                        NetPacketOUT.Write(CarrumMen.Count);
                        foreach (CarrumMan Man in CarrumMen)
                        {
                            NetPacketOUT.Write(Man.Position);
                            NetPacketOUT.Write(Man.Velocity);
                            NetPacketOUT.Write(Man.Direction);
                            NetPacketOUT.Write(Man.Rotation);
                            NetPacketOUT.Write(Man.Radius);
                            NetPacketOUT.Write(Man.Type);
                        }
                        NetPacketOUT.Write(Players[CurrentPlayer].AimPoint);
                        NetPacketOUT.Write(Players[CurrentPlayer].PlayerStatus);
                        NetPacketOUT.Write(Players[CurrentPlayer].InitDirection);
                        NetPacketOUT.Write(Players[CurrentPlayer].InitVelocity);
                        NetPacketOUT.Write(Players[CurrentPlayer].Potted);
                        for (int i = 0; i < 10; i++)
                        {
                            NetPacketOUT.Write(Players[CurrentPlayer].Pots[i]);
                        }
                        NetPacketOUT.Write(Pocketed);
                        localGamer.SendData(NetPacketOUT, SendDataOptions.ReliableInOrder);
                    }
                }
            }
        }
    }
}
