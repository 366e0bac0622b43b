/*
 * Runs the pre-game network flow: it sets up selection dialogs, runs the lobby screen on each
 * call, and searches for sessions to join. FindGame fills NetHosts with one row per session found
 * on system link or LIVE. If none are found or the search throws, it adds a single placeholder row
 * instead. HandleLobbyMode acts only while CurrentGame.InProgress is false. Each call rebuilds
 * Lobby.Rows from Players and GameSession, samples the ActiveController gamepad, and applies host
 * or guest controls depending on CurrentGame.NetStatus. Button handling compares the new pad state
 * with the one kept from the previous call in lastGamePadState, so it relies on repeated calls.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

#endregion

namespace Carrum
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Invokes the screen selecting the amount of players.
        /// </summary>
        protected void InvokeJoinDlg()
        {
            // Sets up the player-count dialog for player 0 from the MasBox frame pieces. Corners
            // are filled top-left, top-right, bottom-left, bottom-right, and edges left, right,
            // top, bottom. It has three choice strings and is 640 by 256 pixels, placed 128 pixels
            // in from the top-left.
            OptionList pSelectPlayers = new OptionList();
            pSelectPlayers.Background = Content.Load<Texture2D>("Sprites\\MasBox\\Background");
            pSelectPlayers.Button = Content.Load<Texture2D>("Sprites\\MasBox\\Button");
            pSelectPlayers.Corners[0] = Content.Load<Texture2D>("Sprites\\MasBox\\TopLeftCorn");
            pSelectPlayers.Corners[1] = Content.Load<Texture2D>("Sprites\\MasBox\\TopRightCorn");
            pSelectPlayers.Corners[2] = Content.Load<Texture2D>("Sprites\\MasBox\\BottomLeftCorn");
            pSelectPlayers.Corners[3] = Content.Load<Texture2D>("Sprites\\MasBox\\BottomRightCorn");
            pSelectPlayers.Edges[0] = Content.Load<Texture2D>("Sprites\\MasBox\\VLEdge");
            pSelectPlayers.Edges[1] = Content.Load<Texture2D>("Sprites\\MasBox\\VREdge");
            pSelectPlayers.Edges[2] = Content.Load<Texture2D>("Sprites\\MasBox\\HTEdge");
            pSelectPlayers.Edges[3] = Content.Load<Texture2D>("Sprites\\MasBox\\HBEdge");
            pSelectPlayers.Choices[0] = "2 Players";
            pSelectPlayers.Choices[1] = "4 Players";
            pSelectPlayers.Choices[2] = "Exit to main menu";
            pSelectPlayers.ListLength = 2;
            pSelectPlayers.Title = "Select Players";
            pSelectPlayers.Message = "Choose how many players you\nwant in the game.";
            pSelectPlayers.Font = Content.Load<SpriteFont>("Fonts\\Text1");
            pSelectPlayers.ScreenPos = new Vector2(128, 128);
            pSelectPlayers.Size = new Vector2(640, 256);
            pSelectPlayers.ForPlayer = 0;
            pSelectPlayers.Type = (int)MenuType.detail;
            pSelectPlayers.Class = (int)MenuClass.dialog;
            pSelectPlayers.ControllerKnown = true;

            // The second dialog uses the same frame, font, position and size but offers
            // network-type choices. Its Type is one past MenuType.detail, which keeps its value
            // distinct from the player-count dialog's Type.
            OptionList pSelectGame = new OptionList();
            pSelectGame.Background = Content.Load<Texture2D>("Sprites\\MasBox\\Background");
            pSelectGame.Button = Content.Load<Texture2D>("Sprites\\MasBox\\Button");
            pSelectGame.Corners[0] = Content.Load<Texture2D>("Sprites\\MasBox\\TopLeftCorn");
            pSelectGame.Corners[1] = Content.Load<Texture2D>("Sprites\\MasBox\\TopRightCorn");
            pSelectGame.Corners[2] = Content.Load<Texture2D>("Sprites\\MasBox\\BottomLeftCorn");
            pSelectGame.Corners[3] = Content.Load<Texture2D>("Sprites\\MasBox\\BottomRightCorn");
            pSelectGame.Edges[0] = Content.Load<Texture2D>("Sprites\\MasBox\\VLEdge");
            pSelectGame.Edges[1] = Content.Load<Texture2D>("Sprites\\MasBox\\VREdge");
            pSelectGame.Edges[2] = Content.Load<Texture2D>("Sprites\\MasBox\\HTEdge");
            pSelectGame.Edges[3] = Content.Load<Texture2D>("Sprites\\MasBox\\HBEdge");
            pSelectGame.Choices[0] = "Local network game";
            pSelectGame.Choices[1] = "XBox LIVE game";
            pSelectGame.Choices[2] = "Exit to main menu";
            pSelectGame.ListLength = 2;
            pSelectGame.Title = "Select Game";
            pSelectGame.Message = "Choose what game you want to find.";
            pSelectGame.Font = Content.Load<SpriteFont>("Fonts\\Text1");
            pSelectGame.ScreenPos = new Vector2(128, 128);
            pSelectGame.Size = new Vector2(640, 256);
            pSelectGame.ForPlayer = 0;
            pSelectGame.Type = (int)MenuType.detail + 1;
            pSelectGame.Class = (int)MenuClass.dialog;
            pSelectGame.ControllerKnown = true;
        }
        /// <summary>
        /// Handles multiplayer lobby mode
        /// </summary>
        protected void HandleLobbyMode()
        {
            // Forces a full garbage collection on every call, before the InProgress check.
            GC.Collect();
            if (!CurrentGame.InProgress)
            {
                Lobby.Title = "Current Players";
                // The lobby panel fills the whole title-safe area of the current viewport.
                Lobby.Box = new Rectangle(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y, GraphicsDevice.Viewport.TitleSafeArea.Width, GraphicsDevice.Viewport.TitleSafeArea.Height);
                Lobby.Background = Content.Load<Texture2D>("Sprites\\OptionsBox2\\Background");
                Lobby.ButtonStrip = Content.Load<Texture2D>("Sprites\\OptionsBox2\\Button");
                Lobby.Corners[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopLeftCorn");
                Lobby.Corners[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopRightCorn");
                Lobby.Corners[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomLeftCorn");
                Lobby.Corners[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomRightCorn");
                Lobby.Edges[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VLEdge");
                Lobby.Edges[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VREdge");
                Lobby.Edges[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HTEdge");
                Lobby.Edges[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HBEdge");
                Lobby.RowBackdrop = Content.Load<Texture2D>("Sprites\\OptionsBox2\\ActiveRow");
                Lobby.DisplayType = (int)OptionDisplayType.network;
                // Lobby rows are 68 pixels apart, taller than the 48-pixel rows used in the
                // session lists built by FindGame.
                Lobby.RowSpacing = 68;
                // Rows are cleared and rebuilt from scratch on every call, so a gamer's status
                // change shows on the next call without other bookkeeping.
                Lobby.Rows.Clear();
                
                // A player with no matching gamer in the session gets an empty row, which is not
                // drawn, so Lobby.Rows always has one entry per Player.
                OptionRow NetGame = new OptionRow();

                foreach (Player pPlayer in Players)
                {
                    string listItem = "";
                    listItem += pPlayer.Tag;
                    int pGamerIndex = -1;
                    // Players are matched to session gamers by gamertag. If more than one gamer
                    // has the same tag, the last one in AllGamers wins because the loop keeps
                    // overwriting the index.
                    foreach (NetworkGamer g in GameSession.AllGamers)
                        if (g.Gamertag == pPlayer.Tag)
                            pGamerIndex = GameSession.AllGamers.IndexOf(g);

                    if (pGamerIndex > -1)
                    {
                        // The host always shows HOST whatever its ready state; every other matched
                        // gamer shows READY or WAITING, e.g. "Tag - WAITING" for a guest who has
                        // not pressed A.
                        if (!GameSession.AllGamers[pGamerIndex].IsHost)
                        {
                            if (GameSession.AllGamers[pGamerIndex].IsReady)
                                listItem += " - READY";
                            else
                                listItem += " - WAITING";
                        }
                        else
                            listItem += " - HOST"; 
                        NetGame = new OptionRow();
                        NetGame.RowOptions.Add(listItem);
                        NetGame.RowTitle = pPlayer.Tag;
                        NetGame.RowDescription = pPlayer.Tag + " : " + pPlayer.Profile.Motto + "  (" + pPlayer.Profile.GamerZone + ")";
                        NetGame.Icon = pPlayer.Profile.GamerPicture;
                    }
                    else NetGame = new OptionRow();
                    Lobby.Rows.Add(NetGame);
                }

                // Moving current into last before reading the pad gives a one-call history, which
                // every press and release test below uses.
                lastGamePadState = currentGamePadState;
                currentGamePadState = GamePad.GetState(ActiveController);
                // Any change in pad state, stick movement included, refreshes both input
                // timestamps.
                if (lastGamePadState != currentGamePadState)
                {
                    LastControlInput = DateTime.Now;
                    LastTrueControlInput = LastControlInput;
                }

                // Y acts on the press edge (down now, up last call); the other buttons below act
                // on the release edge. Lobby.CurrentRow still holds the previous call's value
                // here, since it is updated further down. It indexes Players because rows map one
                // to one with players.
                if (currentGamePadState.Buttons.Y == ButtonState.Pressed && lastGamePadState.Buttons.Y == ButtonState.Released)
                {
                    int PlayerIndex = -1;
                    foreach (NetworkGamer g in GameSession.AllGamers)
                        if (g.Gamertag == Players[Lobby.CurrentRow].Tag)
                            PlayerIndex = GameSession.AllGamers.IndexOf(g);

                    // The gamer card opens only if the selected player's tag matches a gamer in
                    // the session; otherwise the press does nothing.
                    if (PlayerIndex > -1)
                        Guide.ShowGamerCard(ActiveController, GameSession.AllGamers[PlayerIndex]);
                }

                // Releasing B tears down the lobby: it creates a fresh GameMode with NetStatus
                // None, clears choices and players, disposes and nulls the session, and resets the
                // host list. Execution continues afterwards. Because NetStatus is None, neither
                // the host nor the guest block below is entered, so the null session is not
                // touched.
                if (currentGamePadState.Buttons.B == ButtonState.Released && lastGamePadState.Buttons.B == ButtonState.Pressed)
                {
                    CurrentGame.LobbyMode = false;
                    CurrentGame = new GameMode();
                    CurrentGame.NetStatus = (int)Network.None;
                    ClearChoices();
                    Players.Clear();
                    MainMenuMode = true;
					GameSession.Dispose();
					GameSession = null;
					NetHosts = new OptionScreen();
                }

                int CurrentRow = OptionsScreen[0].CurrentRow;
                // MoveRow is a float cursor. Full stick tilt up (Y = 1) subtracts 0.2 per call, so
                // holding it moves one row every five calls, and pushing down adds the same. The
                // D-pad steps a whole row on release.
                Lobby.MoveRow += (-currentGamePadState.ThumbSticks.Left.Y / 5.0f);
                

                if (currentGamePadState.DPad.Up == ButtonState.Released && lastGamePadState.DPad.Up == ButtonState.Pressed)
                {
                    Lobby.MoveRow--;
                }

                if (currentGamePadState.DPad.Down == ButtonState.Released && lastGamePadState.DPad.Down == ButtonState.Pressed)
                {
                    Lobby.MoveRow++;
                }

                // The cast truncates toward zero, so a cursor between -1 and 0 still selects row
                // 0. At the top the stick must travel a full row before wrapping, while one D-pad
                // Up reaches -1 at once. Past the last row the cursor wraps back to 0.
                Lobby.CurrentRow = (int)Lobby.MoveRow;
                if (Lobby.CurrentRow > Lobby.Rows.Count - 1)
                {
                    Lobby.CurrentRow = 0;
                    Lobby.MoveRow = 0;
                }

                if (Lobby.CurrentRow < 0)
                {
                    Lobby.CurrentRow = Lobby.Rows.Count - 1;
                    // Wrapping to the last row leaves the cursor 0.75 into it. With 4 rows,
                    // MoveRow becomes 3.75 and shows row 3. One D-pad Down then makes 4.75 (row
                    // 4), which wraps to 0, and one Up makes 2.75 (row 2).
                    Lobby.MoveRow = Lobby.CurrentRow + 0.75f;
                }

                // lobby start game button pressed
                if (CurrentGame.NetStatus == (int)Network.Host || CurrentGame.NetStatus == (int)Network.LIVEHost)
                {
                    // The host's ready indicator ignores the host itself. It needs every other
                    // gamer ready and the session full, so with MaxGamers 4 and three joined it
                    // shows the waiting strip even if all three are ready.
                    bool Everyone_Is_Ready = true;
                    foreach (var g in GameSession.AllGamers)
                    {
                        if (!g.IsReady && !g.IsHost)
                            Everyone_Is_Ready = false;
                    }
                    if (GameSession.AllGamers.Count != GameSession.MaxGamers)
                        Everyone_Is_Ready = false;
                    // The strip texture is chosen again from this result on every call.
                    if (Everyone_Is_Ready)
                        Lobby.ButtonStrip = Content.Load<Texture2D>("Sprites\\MasBox\\LobbyHostAllReady");
                    else
                        Lobby.ButtonStrip = Content.Load<Texture2D>("Sprites\\MasBox\\LobbyHostWaiting");
                    if (currentGamePadState.Buttons.X == ButtonState.Released && lastGamePadState.Buttons.X == ButtonState.Pressed)
                        Guide.ShowGameInvite(ActiveController, null);

                    if (currentGamePadState.Buttons.B == ButtonState.Released && lastGamePadState.Buttons.B == ButtonState.Pressed)
                    {
                        GameSession.Dispose();
                        GameSession = null;
                        MainMenuMode = true;
                        CurrentGame.LobbyMode = false;
                        return;
                    }

                    // Starting needs Players.Count to equal MaxGamers. The host then marks all its
                    // local gamers ready, because GameSession.IsEveryoneReady counts every gamer,
                    // the host included, unlike the indicator above.
                    if (currentGamePadState.Buttons.A == ButtonState.Released && lastGamePadState.Buttons.A == ButtonState.Pressed)
                    {
                        if (Players.Count == GameSession.MaxGamers)
                        {
                            foreach (LocalNetworkGamer gamer in GameSession.LocalGamers)
                            {
                                gamer.IsReady = true;
                            }

                            // Players[0] is flagged ready alongside the network ready state,
                            // before the IsEveryoneReady check.
                            Players[0].IsNetGameReady = true;
                            if (GameSession.IsEveryoneReady)
                            {
                                // FirstBreak becomes the Players index whose Tag equals the host's
                                // gamertag. With duplicate tags the last match wins, and with no
                                // match FirstBreak keeps its previous value.
                                string HostName = GameSession.Host.Gamertag;
                                foreach (Player p in Players)
                                {
                                    if (p.Tag == HostName)
                                    {
                                        CurrentGame.FirstBreak = Players.IndexOf(p);
                                    }
                                }

                                // The match is configured as practice, best of 3, starting at
                                // frame 0. ChoosingGame is cleared, which FindGame needs set
                                // before it searches.
                                CurrentGame.Type = (int)GameType.practice;
                                CurrentGame.BestOfTotal = 3;
                                CurrentGame.CurrentFrameNumber = 0;
                                CurrentGame.LobbyMode = false;
                                CurrentGame.ChoosingGame = false;

                                // The current player starts in the PositioningStriker state, and
                                // the pocketed flag is reset before the session starts.
                                Players[CurrentPlayer].PlayerStatus = PositioningStriker;
                                Pocketed = false;

                                GameSession.StartGame();
                            }
                        }
                        
                    }

                }

                // lobby ready up button pressed
                if (CurrentGame.NetStatus == (int)Network.LAN || CurrentGame.NetStatus == (int)Network.LIVE)
                {
                    // Guests always see the guest control strip. X opens the invite guide only
                    // while the session has free slots, e.g. with 2 of 4 joined.
                    Lobby.ButtonStrip = Content.Load<Texture2D>("Sprites\\MasBox\\LobbyGuestControls");
                    if (currentGamePadState.Buttons.X == ButtonState.Released
                        && lastGamePadState.Buttons.X == ButtonState.Pressed
                        && GameSession.AllGamers.Count < GameSession.MaxGamers)
                        Guide.ShowGameInvite(ActiveController, null);

                    if (currentGamePadState.Buttons.B == ButtonState.Released && lastGamePadState.Buttons.B == ButtonState.Pressed)
                    {
                        GameSession.Dispose();
                        GameSession = null;
                        CurrentGame.LobbyMode = false;
                        MainMenuMode = true;
                        return;                            
                    }


                    // A toggles readiness, using LocalGamers[0] as the reference: if it is not
                    // ready, every local gamer becomes ready; otherwise every local gamer becomes
                    // not ready.
                    if (currentGamePadState.Buttons.A == ButtonState.Released && lastGamePadState.Buttons.A == ButtonState.Pressed)
                    {
                        bool pSetMe = false;

                        // pSetMe records that the first branch ran, so the second test cannot undo
                        // the change within the same press.
                        if (GameSession.LocalGamers[0].IsReady == false)
                        {
                            pSetMe = true;
                            foreach (var player in GameSession.LocalGamers)
                            {
                                player.IsReady = true;
                            }

                            Players[0].IsNetGameReady = true;
                            // The guest records FirstBreak as the host's Players index, the same
                            // way the host computes it before starting.
                            string HostName = GameSession.Host.Gamertag;
                            foreach (Player p in Players)
                            {
                                if (p.Tag == HostName)
                                {
                                    CurrentGame.FirstBreak = Players.IndexOf(p);
                                }
                            }

                        }

                        if (GameSession.LocalGamers[0].IsReady && !pSetMe)
                        {
                            pSetMe = true;
                            foreach (var player in GameSession.LocalGamers)
                            {
                                player.IsReady = false;
                            }

                            // The unready branch clears IsNetGameReady and recomputes FirstBreak,
                            // which mirrors the ready branch.
                            Players[0].IsNetGameReady = false;
                            string HostName = GameSession.Host.Gamertag;
                            foreach (Player p in Players)
                            {
                                if (p.Tag == HostName)
                                {
                                    CurrentGame.FirstBreak = Players.IndexOf(p);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds a multiplayer game matching criteria.
        /// </summary>
        protected void FindGame()
        {
            // A new properties object is built for each search. The numHoles slot carries
            // CurrentGame.Players, so the LAN search lists only sessions advertising the same
            // value.
            NetSessionProperties = new NetworkSessionProperties();
            NetSessionProperties[(int)GameProperty.numHoles] = CurrentGame.Players;

            // Nothing happens unless ChoosingGame is set. Only the LAN and LIVE statuses search;
            // any other status leaves NetHosts as it was.
            if (CurrentGame.ChoosingGame)
            {
                #region "LAN Session"
                if (CurrentGame.NetStatus == (int)Network.LAN)
                {
                    // Any existing session is disposed before the LAN search starts.
                    if (GameSession != null)
                        GameSession.Dispose();
                    try
                    {
                        // This searches system-link sessions with one local gamer, filtered by the
                        // properties set above. If the search fails, no games are listed.
                        AvailableSessions = NetworkSession.Find(NetworkSessionType.SystemLink, 1, NetSessionProperties);
                    }
                    catch { AvailableSessions = null; }

                    // The results screen spans the title-safe width at a fixed height of 512
                    // pixels, with rows 48 pixels apart. It starts with the no-games control
                    // strip.
                    OptionScreen LanGames = new OptionScreen();
                    LanGames.Title = "Find a LAN game to join";
                    LanGames.Box = new Rectangle(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y, GraphicsDevice.Viewport.TitleSafeArea.Width, 512);
                    LanGames.Background = Content.Load<Texture2D>("Sprites\\OptionsBox2\\Background");
                    LanGames.ButtonStrip = Content.Load<Texture2D>("Sprites\\MasBox\\NetGameListControlsNoGames");
                    LanGames.Corners[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopLeftCorn");
                    LanGames.Corners[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopRightCorn");
                    LanGames.Corners[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomLeftCorn");
                    LanGames.Corners[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomRightCorn");
                    LanGames.Edges[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VLEdge");
                    LanGames.Edges[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VREdge");
                    LanGames.Edges[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HTEdge");
                    LanGames.Edges[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HBEdge");
                    LanGames.RowBackdrop = Content.Load<Texture2D>("Sprites\\OptionsBox2\\ActiveRow");
                    LanGames.RowSpacing = 48;
                    LanGames.DisplayType = (int)OptionDisplayType.network;
                    // GameCount starts at -1 and rises once per session, so row titles begin at
                    // "Game 0". If it is still -1 after the loop, nothing was listed, whether the
                    // search found none or threw.
                    int GameCount = -1;
                    if (AvailableSessions != null)
                    foreach (AvailableNetworkSession game in AvailableSessions)
                    {
                        GameCount++;
                        string listItem = "";                   
                        
                        listItem += game.HostGamertag;
                        OptionRow LanItem = new OptionRow();
                        LanItem.RowOptions.Add(listItem);
                        LanItem.RowTitle = "Game " + Convert.ToString(GameCount);
                        // The wording depends on open public slots: exactly one gives the singular
                        // "There is 1 available space", more gives the plural. A session with zero
                        // open slots gets neither description.
                        if (game.OpenPublicGamerSlots == 1)
                            LanItem.RowDescription = "This game is hosted by " + game.HostGamertag + ".  There is " + Convert.ToString(game.OpenPublicGamerSlots) + " available space,\n" + Convert.ToString(game.CurrentGamerCount) + " currently in the game.";
                        if (game.OpenPublicGamerSlots > 1)
                            LanItem.RowDescription = "This game is hosted by " + game.HostGamertag + ".  There are " + Convert.ToString(game.OpenPublicGamerSlots) + " available spaces,\n" + Convert.ToString(game.CurrentGamerCount) + " currently in the game.";
                        LanGames.Rows.Add(LanItem);
                        // Once at least one session row is added, the strip switches to the full
                        // list controls.
                        LanGames.ButtonStrip = Content.Load<Texture2D>("Sprites\\MasBox\\NetGameListControls");
                    }
                    // A placeholder row keeps the list non-empty and prompts the player to press Y
                    // to search again. Incrementing GameCount brings it to 0, matching the single
                    // row.
                    if (GameCount == -1)
                    {
                        OptionRow LanItem = new OptionRow();
                        LanItem.RowTitle = "No games found!";
                        LanItem.RowDescription = "No network games matching your criteria were found.\nPress Y to search again.";
                        LanItem.RowOptions.Add("No matching games found!");
                        LanGames.Rows.Add(LanItem);
                        GameCount++;
                        LanGames.ButtonStrip = Content.Load<Texture2D>("Sprites\\MasBox\\NetGameListControlsNoGames");
                    }
                    CurrentGame.ChoosingGame = true;
                    // NetHosts is replaced by the new screen, which discards the previous list.
                    NetHosts = LanGames;
                }
                #endregion

                #region "LIVE! Session"
                else if (CurrentGame.NetStatus == (int)Network.LIVE)
                {
                    try
                    {
                        // The LIVE search looks for player-match sessions for two local gamers
                        // with no property filter, so the numHoles value set above plays no part
                        // here. A thrown search ends with the placeholder row.
                        AvailableSessions = NetworkSession.Find(NetworkSessionType.PlayerMatch, 2, null);
                    }
                    catch { AvailableSessions = null; }

                    OptionScreen LiveGames = new OptionScreen();
                    LiveGames.Title = "Find a LIVE! game to join";
                    LiveGames.Box = new Rectangle(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y, GraphicsDevice.Viewport.TitleSafeArea.Width, 512);
                    LiveGames.Background = Content.Load<Texture2D>("Sprites\\OptionsBox2\\Background");
                    LiveGames.ButtonStrip = Content.Load<Texture2D>("Sprites\\MasBox\\NetGameListControlsNoGames");
                    LiveGames.Corners[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopLeftCorn");
                    LiveGames.Corners[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopRightCorn");
                    LiveGames.Corners[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomLeftCorn");
                    LiveGames.Corners[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomRightCorn");
                    LiveGames.Edges[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VLEdge");
                    LiveGames.Edges[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VREdge");
                    LiveGames.Edges[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HTEdge");
                    LiveGames.Edges[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HBEdge");
                    LiveGames.RowBackdrop = Content.Load<Texture2D>("Sprites\\OptionsBox2\\ActiveRow");
                    LiveGames.RowSpacing = 48;
                    LiveGames.DisplayType = (int)OptionDisplayType.network;
                    int GameCount = -1;
                    if (AvailableSessions != null)
                    foreach (AvailableNetworkSession game in AvailableSessions)
                    {
                        GameCount++;
                        string listItem = "";

                        listItem += game.HostGamertag;
                        OptionRow LiveItem = new OptionRow();
                        LiveItem.RowOptions.Add(listItem);
                        LiveItem.RowTitle = "Game " + Convert.ToString(GameCount);
                        // Unlike the LAN list, the LIVE description always uses the plural
                        // wording, whatever the open slot count.
                        LiveItem.RowDescription = "This game is hosted by " + game.HostGamertag + ".  There are " + Convert.ToString(game.OpenPublicGamerSlots) + " available spaces,\n" + Convert.ToString(game.CurrentGamerCount) + " current players.";
                        LiveGames.Rows.Add(LiveItem);
                        LiveGames.ButtonStrip = Content.Load<Texture2D>("Sprites\\MasBox\\NetGameListControls");
                    }
                    // As in the LAN branch, an empty or failed search gets one "No games found!"
                    // row and the no-games strip.
                    if (GameCount == -1)
                    {
                        OptionRow LiveItem = new OptionRow();
                        LiveItem.RowTitle = "No games found!";
                        LiveItem.RowDescription = "No network games matching your criteria were found.\nPress Y to search again.";
                        LiveItem.RowOptions.Add("No matching games found!");
                        LiveGames.Rows.Add(LiveItem);
                        GameCount++;
                        LiveGames.ButtonStrip = Content.Load<Texture2D>("Sprites\\MasBox\\NetGameListControlsNoGames");
                    }
                    CurrentGame.ChoosingGame = true;
                    // NetHosts now holds the LIVE results, replacing any earlier list.
                    NetHosts = LiveGames;
                }
                #endregion
            }
        }
    }
}
