/*
 * Rebuilds the local Players list from the gamers in the network session, both when the host
 * changes before play and when an accepted invite joins a new session. Both handlers add the host
 * first and the other gamers after it, so the host's player sits at index 0. The numbers the other
 * players get come from Players.Count. Gamers on this machine take their status from
 * CurrentGame.NetStatus, while remote gamers get 5. The invite handler replaces GameSession,
 * subscribes the session events, including NetSession_HostChanged, and then switches the game into
 * lobby mode.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Carrum
{
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        private void NetSession_HostChanged(object sender, HostChangedEventArgs HostChanged)
        {
            // During play the handler does nothing, so a host change mid-game leaves Players
            // untouched.
            if (GameSession.SessionState != NetworkSessionState.Playing)
            {
                // host has changed, probably a dropout from the lobby.
                Players.Clear();
                // First pass adds only the host, so the second pass can number the other gamers
                // from Players.Count starting at 1.
                foreach (NetworkGamer Gamer in GameSession.AllGamers)
                {
                    if (Gamer.IsHost)
                    {
                        Player NewPlayer = new Player();
                        if (Gamer.IsLocal)
                        {
                            // A local host's status is moved down before it is used, 2 becoming 1
                            // and 4 becoming 3; other values pass through unchanged.
                            if (CurrentGame.NetStatus == 2)
                                CurrentGame.NetStatus = 1;
                            if (CurrentGame.NetStatus == 4)
                                CurrentGame.NetStatus = 3;

                            NewPlayer.Initialise(0, Strikers[3], Vector3.Zero, 0f, ActiveController,
                                1, GraphicsDevice.Viewport.TitleSafeArea, 0, CurrentGame.NetStatus, false);
                        }
                        else
                        {
                            NewPlayer.Initialise(0, Strikers[3], Vector3.Zero, 0f, ActiveController,
                                1, GraphicsDevice.Viewport.TitleSafeArea, 0, 5, false);
                        }
                        NewPlayer.Profile = Gamer.GetProfile();
                        NewPlayer.Tag = Gamer.Gamertag;
                        NewPlayer.SignInStatus = 1;
                        Players.Add(NewPlayer);
                    }
                }
                // Second pass adds every non-host gamer in the order AllGamers gives them.
                foreach (NetworkGamer Gamer in GameSession.AllGamers)
                {
                    if (!Gamer.IsHost)
                    {
                        Player NewPlayer = new Player();
                        // If CurrentGame.Players is neither 2 nor 4, Score, PlayerNumber and
                        // Status all stay 0, and the player gets Strikers[3] like the host.
                        int Score = 0;
                        int PlayerNumber = 0;
                        int Status = 0;
                        if (Gamer.IsLocal)
                        {
                            // In a two-player game Score is fixed at 2 and PlayerNumber is 1, so
                            // the one non-host gets Strikers[4].
                            if (CurrentGame.Players == 2)
                            {
                                Score = 2;
                                PlayerNumber = Players.Count;
                                Status = CurrentGame.NetStatus;
                            }
                            // In a four-player game the three non-hosts get Score and PlayerNumber
                            // 1, 2 and 3 in turn, and so Strikers[4], Strikers[5] and Strikers[6].
                            if (CurrentGame.Players == 4)
                            {
                                Score = Players.Count;
                                PlayerNumber = Players.Count;
                                Status = CurrentGame.NetStatus;
                            }
                        }
                        else
                        {
                            if (CurrentGame.Players == 2)
                            {
                                Score = 2;
                                PlayerNumber = Players.Count;
                                Status = 5;
                            }
                            if (CurrentGame.Players == 4)
                            {
                                Score = Players.Count;
                                PlayerNumber = Players.Count;
                                Status = 5;
                            }
                        }
                        // The fifth-from-last argument is 1 for the host and 2 for every other
                        // gamer.
                        NewPlayer.Initialise(Score, Strikers[PlayerNumber + 3], Vector3.Zero, 0f,
                            ActiveController, 2, GraphicsDevice.Viewport.TitleSafeArea, 0, Status, false);
                        NewPlayer.Profile = Gamer.GetProfile();
                        NewPlayer.Tag = Gamer.Gamertag;
                        NewPlayer.SignInStatus = 1;
                        Players.Add(NewPlayer);
                    }
                }
            }
        }

        private void NetworkSession_InviteAccepted(object sender, InviteAcceptedEventArgs e)
        {
            // Any earlier session is disposed and cleared before joining, so its event
            // subscriptions go with it.
            if (GameSession != null)
            {
                GameSession.Dispose();
                GameSession = null;
            }
            // Joins with every gamer signed in on this machine.
            GameSession = NetworkSession.JoinInvited(Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers);
            GameSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(NetSession_GamerJoined);
            GameSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(NetSession_GamerLeft);
            GameSession.GameStarted += new EventHandler<GameStartedEventArgs>(NetSession_GameStarted);
            GameSession.GameEnded += new EventHandler<GameEndedEventArgs>(NetSession_GameEnded);
            GameSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(NetSession_SessionEnded);
            GameSession.HostChanged += new EventHandler<HostChangedEventArgs>(NetSession_HostChanged);

            // The player count comes from the session's MaxGamers, so the 2 and 4 branches below
            // depend on how the invited session was created.
            CurrentGame.Players = GameSession.MaxGamers;
            // Set before the list is built, so local gamers below get status 4. Unlike the
            // host-change handler, a local host here is not moved down to 3.
            CurrentGame.NetStatus = 4;

            Players.Clear();
            foreach (NetworkGamer Gamer in GameSession.AllGamers)
            {
                if (Gamer.IsHost)
                {
                    Player NewPlayer = new Player();
                    if (Gamer.IsLocal)
                    {
                        // Every player in the invite path uses the Striker2 model rather than an
                        // entry from Strikers, and the content manager returns it from its cache
                        // after the first load.
                        NewPlayer.Initialise(0, Content.Load<Model>(@"Models\Striker2"), Vector3.Zero, 0f, ActiveController,
                            1, GraphicsDevice.Viewport.TitleSafeArea, 0, CurrentGame.NetStatus, false);
                    }
                    else
                    {
                        NewPlayer.Initialise(0, Content.Load<Model>(@"Models\Striker2"), Vector3.Zero, 0f, ActiveController,
                            1, GraphicsDevice.Viewport.TitleSafeArea, 0, 5, false);
                    }
                    NewPlayer.Profile = Gamer.GetProfile();
                    NewPlayer.Tag = Gamer.Gamertag;
                    NewPlayer.SignInStatus = 1;
                    Players.Add(NewPlayer);
                }
            }
            foreach (NetworkGamer Gamer in GameSession.AllGamers)
            {
                if (!Gamer.IsHost)
                {
                    Player NewPlayer = new Player();
                    int Score = 0;
                    int Status = 0;
                    // The two ifs split local from remote gamers exactly as an if/else would.
                    if (Gamer.IsLocal)
                    {
                        if (CurrentGame.Players == 2)
                        {
                            Score = 2;
                            Status = CurrentGame.NetStatus;
                        }
                        if (CurrentGame.Players == 4)
                        {
                            // Four-player numbering works as in the host-change handler:
                            // Players.Count is 1, 2 and 3 for successive non-hosts.
                            Score = Players.Count;
                            Status = CurrentGame.NetStatus;
                        }
                    }
                    if (!Gamer.IsLocal)
                    {
                        if (CurrentGame.Players == 2)
                        {
                            Score = 2;
                            Status = 5;
                        }
                        if (CurrentGame.Players == 4)
                        {
                            Score = Players.Count;
                            Status = 5;
                        }
                    }
                    NewPlayer.Initialise(Score, Content.Load<Model>(@"Models\Striker2"), Vector3.Zero, 0f,
                        ActiveController, 2, GraphicsDevice.Viewport.TitleSafeArea, 0, Status, false);

                    NewPlayer.Profile = Gamer.GetProfile();
                    NewPlayer.Tag = Gamer.Gamertag;
                    NewPlayer.SignInStatus = 1;
                    Players.Add(NewPlayer);
                }
            }
            // Lobby flags are set and the main menu and title screens are turned off before
            // HandleLobbyMode runs, so that it sees the game as not in progress.
            CurrentGame.NetStatus = 4;
            CurrentGame.InProgress = false;
            CurrentGame.LobbyMode = true;
            MainMenuMode = false;
            TitleMode = false;
            HandleLobbyMode();
        }
    }
}
