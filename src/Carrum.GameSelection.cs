/*
 * Runs the network game-selection screen and creates hosted sessions for the game class.
 * HandleGameSelection is polled while CurrentGame.ChoosingGame is set. It compares this frame's
 * gamepad state with the previous one so that buttons act once on release, and it scrolls a list
 * of found hosts. From there it can search again, return to the main menu, or join the highlighted
 * session and enter the lobby. HostGame creates a system-link or player-match session depending on
 * NetStatus, wires the session event handlers, and enters lobby mode the same way a successful
 * join does.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
namespace Carrum
{
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        protected void HandleGameSelection()
        {
            if (CurrentGame.ChoosingGame)
            {
                // The previous state must be saved before reading the new one, because every
                // button check below fires only when a button was pressed last frame and is
                // released now.
                lastGamePadState = currentGamePadState;
                currentGamePadState = GamePad.GetState(ActiveController);

                if (lastGamePadState != currentGamePadState)
                {
                    // Any change in pad state counts as input and stamps both timestamps with the
                    // current time.
                    LastControlInput = DateTime.Now;
                    LastTrueControlInput = LastControlInput;
                }
                // Remembers the highlighted row so a change of selection can be detected after
                // movement and wrapping.
                int p = NetHosts.CurrentRow;

                // MoveRow is a fractional position that the stick adds to each call, and pushing
                // up gives positive Y, which moves toward lower rows; for example a full push (Y =
                // 1.0) subtracts 0.2 per call, so five calls move one row.
                NetHosts.MoveRow += -(float)(currentGamePadState.ThumbSticks.Left.Y / 5.0f);
                if (currentGamePadState.DPad.Up == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    if (lastGamePadState.DPad.Up == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                    {
                        NetHosts.MoveRow--;

                    }
                }
                if (currentGamePadState.DPad.Down == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    if (lastGamePadState.DPad.Down == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                    {
                        NetHosts.MoveRow++;

                    }

                }
                // The cast truncates toward zero, so MoveRow 2.8 selects row 2, and a small
                // negative value such as -0.5 still gives row 0.
                NetHosts.CurrentRow = (int)NetHosts.MoveRow;
                
                // Moving past the last row wraps to the first and resets the fractional position.
                if (NetHosts.CurrentRow > NetHosts.Rows.Count - 1)
                {
                    NetHosts.CurrentRow = 0;
                    NetHosts.MoveRow = 0;
                }
                if (NetHosts.CurrentRow < 0)
                {
                    // Moving above the first row wraps to the last. MoveRow is set to the row plus
                    // 0.75, so with 4 rows it becomes 3.75, and a further 0.25 downward moves past
                    // the end and wraps back to row 0.
                    NetHosts.CurrentRow = NetHosts.Rows.Count - 1;
                    NetHosts.MoveRow = NetHosts.CurrentRow + 0.75f;
                }
                if (p != NetHosts.CurrentRow)
                {
                    // Plays a cue only when the highlighted row actually changed.
                    SoundBank1.PlayCue("ManHit");
                }
                if (currentGamePadState.Buttons.Y == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    if (lastGamePadState.Buttons.Y == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                    {
                        // Releasing Y searches for sessions again.
                        this.FindGame();
                    }
                }
                // cancel back to main menu
                if (currentGamePadState.Buttons.B == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    if (lastGamePadState.Buttons.B == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                    {
                        // Cancelling discards the current game mode, choices and player list
                        // before showing the main menu.
                        CurrentGame = new GameMode();
                        this.ClearChoices();
                        Players.Clear();
                        MainMenuMode = true;
                    }
                }
                // join the selected game
                if (currentGamePadState.Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    if (lastGamePadState.Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                    {
                        // A placeholder row with this title means the list holds no sessions, so A
                        // does nothing.
                        if ((NetHosts.Rows[0].RowTitle != "No games found!"))
                        {
                            try
                            {
                                // The gamer count is read before joining because the session
                                // collection is disposed straight after Join. The selected row
                                // index is used directly as the index into AvailableSessions.
                                int gamerCount = AvailableSessions[NetHosts.CurrentRow].CurrentGamerCount;
                                GameSession = NetworkSession.Join(AvailableSessions[NetHosts.CurrentRow]);
                                // Both the success path and the catch path dispose the session
                                // collection, so it is released however the join ends.
                                AvailableSessions.Dispose();
                                // These subscriptions match those made in HostGame and add
                                // HostChanged.
                                GameSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(NetSession_GamerJoined);
                                GameSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(NetSession_GamerLeft);
                                GameSession.GameStarted += new EventHandler<GameStartedEventArgs>(NetSession_GameStarted);
                                GameSession.GameEnded += new EventHandler<GameEndedEventArgs>(NetSession_GameEnded);
                                GameSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(NetSession_SessionEnded);
                                GameSession.HostChanged += new EventHandler<HostChangedEventArgs>(NetSession_HostChanged);

                                // The local man's colour depends on how many gamers were already
                                // in the session: an odd count gives 1 and an even count gives 2,
                                // so 3 gamers gives colour 1. Counts outside 1 to 4 leave the
                                // colour unchanged.
                                if (gamerCount == 1 || gamerCount == 3)
                                {
                                    Players[0].ManColour = 1;
                                }
                                if (gamerCount == 2 || gamerCount == 4)
                                {
                                    Players[0].ManColour = 2;
                                }

                                this.HandleLobbyMode();

                                CurrentGame.LobbyMode = true;
                                CurrentGame.ChoosingGame = false;
                            }
                            catch
                            {
                                AvailableSessions.Dispose();
                                // Any exception while joining shows an error box built from the
                                // default box, then falls back to the main menu with the same
                                // reset as cancelling.
                                MsgBox msg = DefaultMsgBox;
                                msg.Icon = Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
                                msg.Title = "Can't find game";
                                msg.Type = 0;
                                msg.DisplayPhase = 1;
                                msg.Size = new Vector2(640, 256);
                                msg.Message = "The network session could not\nbe joined.  Please try\nagain.";
                                Messages.Add(msg);
                                CurrentGame = new GameMode();
                                this.ClearChoices();
                                Players.Clear();
                                MainMenuMode = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// NetStatus 1 creates a system-link session and 3 creates a player-match session, while
        /// any other value creates no session but still enters the lobby.
        /// </summary>
        protected void HostGame()
        {
            if (CurrentGame.NetStatus==1)
            {
                NetSessionProperties = new NetworkSessionProperties();

                // The player count is stored in property slot 0 so it travels with the session;
                // only the system-link path sets properties.
                NetSessionProperties[0] = CurrentGame.Players;

                // Any existing session is disposed before it is replaced.
                if (GameSession != null)
                    GameSession.Dispose();

                // One local gamer, CurrentGame.Players as the maximum number of gamers, and no
                // private slots.
                GameSession = NetworkSession.Create(NetworkSessionType.SystemLink,1,CurrentGame.Players,0,NetSessionProperties);

                // Host migration is enabled here but disabled for player-match sessions.
                GameSession.AllowHostMigration = true;
                GameSession.AllowJoinInProgress = true;
                

                GameSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(NetSession_GamerJoined);
                GameSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(NetSession_GamerLeft);
                GameSession.GameStarted += new EventHandler<GameStartedEventArgs>(NetSession_GameStarted);
                GameSession.GameEnded += new EventHandler<GameEndedEventArgs>(NetSession_GameEnded);
                GameSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(NetSession_SessionEnded);
            }
            if (CurrentGame.NetStatus == 3)
            {
                if (GameSession != null)
                    GameSession.Dispose();
                GameSession = NetworkSession.Create(NetworkSessionType.PlayerMatch, 1, CurrentGame.Players);
                GameSession.AllowHostMigration = false;
                GameSession.AllowJoinInProgress = true;
                GameSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(NetSession_GamerJoined);
                GameSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(NetSession_GamerLeft);
                GameSession.GameStarted += new EventHandler<GameStartedEventArgs>(NetSession_GameStarted);
                GameSession.GameEnded += new EventHandler<GameEndedEventArgs>(NetSession_GameEnded);
                GameSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(NetSession_SessionEnded);

            }
                // Reached for every NetStatus value, including when no session was created.
                this.HandleLobbyMode();

                CurrentGame.LobbyMode = true;
            
        }


        /// <summary>
        /// The impact point is not used; only the hit cue is played.
        /// </summary>
        public void DoCollisionFX(Vector3 ImpactPoint)
        {
            SoundBank1.PlayCue("ManHit");
        }
    }
}
