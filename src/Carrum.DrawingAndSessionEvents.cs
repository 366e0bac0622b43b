/*
 * Draws 3D models and 2D message, nag and option boxes, and handles the network session events for
 * the game. The 2D drawers re-centre each box on the title-safe area on every call. MsgDraw opens
 * and closes its own sprite batch, while DrawNagScreen and DrawOptionBox draw into a batch the
 * caller has already begun. The session handlers rebuild Players from GameSession.AllGamers, with
 * host entries first, and refill NetScores names from it. When a game is torn down they queue a
 * box in Messages, dispose the session and set MainMenuMode and the CurrentGame flags, while
 * GameStarted and GameEnded move CurrentGame between lobby and play and set presence.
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
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        #region Drawing
        /// <summary>
        /// Draws a model given as an input
        /// </summary>
        /// <param name="BodyModel"></param>
        /// <param name="BodyMatrix"></param>
        protected void DrawModel(Model BodyModel, Matrix BodyMatrix)
        {
            // One matrix per bone; CopyAbsoluteBoneTransformsTo fills each entry with that bone's
            // transform relative to the model root, so nested bones are already combined.
            Matrix[] BodyTransform = new Matrix[BodyModel.Bones.Count];
            Viewport viewport = graphics.GraphicsDevice.Viewport;
            float AspectRatio = (float)viewport.Width / (float)graphics.GraphicsDevice.Viewport.Height;

            BodyModel.CopyAbsoluteBoneTransformsTo(BodyTransform);
            
            // Draw the model. A model can have multiple meshes, so loop.
            foreach (ModelMesh mesh in BodyModel.Meshes)
            {
                // This is where the mesh orientation is set, as well 
                // as our camera and projection.
                foreach (Effect effect in mesh.Effects)
                {
                    // The cast assumes every effect on the model is a BasicEffect; any other
                    // effect type throws InvalidCastException here.
                    BasicEffect be = (BasicEffect)effect;
                    // EnableDefaultLighting resets the three directional lights and the ambient
                    // colour, so every custom light setting must come after this call or it would
                    // be overwritten.
                    be.EnableDefaultLighting();
                    be.PreferPerPixelLighting = true;
                    be.AmbientLightColor = Color.Gray.ToVector3();
                    be.LightingEnabled = true;

                    // With light 0 off, the mesh is lit by default light 1, by light 2 shining
                    // straight up (so it reaches faces that point down) in dark gray, and by gray
                    // ambient.
                    be.DirectionalLight0.Enabled = false;
                    be.DirectionalLight2.Enabled = true;
                    be.DirectionalLight2.Direction = Vector3.Up;
                    be.DirectionalLight2.DiffuseColor = Color.DarkGray.ToVector3();
                    // The bone's root-relative transform comes first, then BodyMatrix, so each
                    // mesh keeps its place inside the model while the whole model is moved by
                    // BodyMatrix.
                    be.World = BodyTransform[mesh.ParentBone.Index] * BodyMatrix;
                    be.View = Camera.View;
                    be.Projection = Camera.Projection;
                }

                // Draw the mesh, using the effects set above.
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws a MsgBox centred in the title-safe area with every piece tinted by FadeColour;
        /// because it calls Begin itself, it must run while no other Begin is pending on
        /// spriteBatch, since XNA throws on a nested Begin.
        /// </summary>
        protected void MsgDraw(MsgBox Box)
        {
            // ScreenPos is overwritten on each call: a 640×256 box with a safe-area centre of
            // (640, 360) gets ScreenPos (320, 232).
            Box.ScreenPos.X = (graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X) - Box.Size.X / 2;
            Box.ScreenPos.Y = (graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y) - Box.Size.Y / 2;
            Color FadeToRender = Box.FadeColour;

            // Immediate sorting draws in call order, so later pieces cover earlier ones:
            // background, edges, corners, then icon, button and text. SaveState restores the
            // device states at End so later 3D drawing is not left with sprite render states.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            //Draw the background
            spriteBatch.Draw(Box.Background, new Rectangle((int)Box.ScreenPos.X, (int)Box.ScreenPos.Y, (int)Box.Size.X, (int)Box.Size.Y), FadeToRender);
            //Draw four edges of the message box
            for (float a = Box.ScreenPos.X; a < Box.ScreenPos.X + Box.Size.X; a++)
            {
                // Edge textures are stamped once per pixel along each side; a 640-wide box makes
                // 640 passes here, each drawing the top (Edges[2]) and bottom (Edges[3]) piece at
                // that x.
                spriteBatch.Draw(Box.Edges[2], new Vector2(a, Box.ScreenPos.Y), FadeToRender);
                spriteBatch.Draw(Box.Edges[3], new Vector2(a, Box.ScreenPos.Y + Box.Size.Y), FadeToRender);
            }
            // Same per-pixel stamping down the height: Edges[0] on the left side, Edges[1] on the
            // right.
            for (float a = Box.ScreenPos.Y; a < Box.ScreenPos.Y + Box.Size.Y; a++)
            {
                spriteBatch.Draw(Box.Edges[0], new Vector2(Box.ScreenPos.X, a), FadeToRender);
                spriteBatch.Draw(Box.Edges[1], new Vector2(Box.ScreenPos.X + Box.Size.X, a), FadeToRender);
            }
            //Draw 4 corners of the message box
            spriteBatch.Draw(Box.Corners[0], Box.ScreenPos, FadeToRender);
            // Corners come after the edges so they cover the ends of the edge runs; index 0 is
            // top-left, 1 top-right, 2 bottom-left and 3 bottom-right at ScreenPos + Size.
            spriteBatch.Draw(Box.Corners[3], Box.ScreenPos + Box.Size + new Vector2(0, 0), FadeToRender);
            spriteBatch.Draw(Box.Corners[1], new Vector2(Box.ScreenPos.X + Box.Size.X, Box.ScreenPos.Y), FadeToRender);
            spriteBatch.Draw(Box.Corners[2], new Vector2(Box.ScreenPos.X, Box.ScreenPos.Y + Box.Size.Y), FadeToRender);
            //Draw stuff
            spriteBatch.Draw(Box.Icon, new Vector2(Box.ScreenPos.X + 20, Box.ScreenPos.Y + 20), Box.FadeColour);
            // The button is offset by its own width and height, so its bottom-right corner meets
            // the box's bottom-right whatever the texture size.
            spriteBatch.Draw(Box.Button, new Vector2(Box.ScreenPos.X + Box.Size.X - Box.Button.Width, Box.ScreenPos.Y + Box.Size.Y - Box.Button.Height), FadeToRender);

            // Title and message start 200 px in from the left edge, at 20 and 55 px down; nothing
            // wraps the text, so long messages carry their own "\n" breaks, as the session
            // handlers' messages do.
            spriteBatch.DrawString(Box.Font, Box.Title, new Vector2(Box.ScreenPos.X + 200, Box.ScreenPos.Y + 20), FadeToRender);
            spriteBatch.DrawString(Box.Font, Box.Message, new Vector2(Box.ScreenPos.X + 200, Box.ScreenPos.Y + 55), FadeToRender);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws into a batch the caller has begun. Text and NagButton are each drawn black and
        /// then white at the same spot, so the white copy is what shows; the button lands 58 px
        /// right of the text start and 12 px higher, inside the gap of spaces in the string.
        /// </summary>
        protected void DrawNagScreen()
        {
            spriteBatch.DrawString(Text1, "Press      to unlock FULL VERSION!", AButtonScreenPos + new Vector2(282, 42), Color.Black);
            spriteBatch.Draw(NagButton, AButtonScreenPos + new Vector2(340, 30), Color.Black);
            spriteBatch.DrawString(Text1, "Press      to unlock FULL VERSION!", AButtonScreenPos + new Vector2(282, 42), Color.White);
            spriteBatch.Draw(NagButton, AButtonScreenPos + new Vector2(340, 30), Color.White);
        }

        /// <summary>
        /// Draws into the caller's batch. Class 1 shows a single item with the icon for CurrItem,
        /// Class 2 shows a list of choices, and any other Class draws nothing, though ScreenPos is
        /// still re-centred.
        /// </summary>
        protected void DrawOptionBox(OptionList Box)
        {
            Box.ScreenPos.X = (graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X) - Box.Size.X / 2;
            Box.ScreenPos.Y = (graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y) - Box.Size.Y / 2;
            //Draw message box if class is 1
            if (Box.Class == 1)
            {
                // The frame is built as in MsgDraw, stamping edges per pixel and corners last, but
                // drawn untinted in white.
                spriteBatch.Draw(Box.Background, new Rectangle((int)Box.ScreenPos.X, (int)Box.ScreenPos.Y, (int)Box.Size.X, (int)Box.Size.Y), Color.White);
                //Draw four edges of the message box
                for (float a = Box.ScreenPos.X; a < Box.ScreenPos.X + Box.Size.X; a++)
                {
                    spriteBatch.Draw(Box.Edges[2], new Vector2(a, Box.ScreenPos.Y), Color.White);
                    spriteBatch.Draw(Box.Edges[3], new Vector2(a, Box.ScreenPos.Y + Box.Size.Y), Color.White);
                }
                for (float a = Box.ScreenPos.Y; a < Box.ScreenPos.Y + Box.Size.Y; a++)
                {
                    spriteBatch.Draw(Box.Edges[0], new Vector2(Box.ScreenPos.X, a), Color.White);
                    spriteBatch.Draw(Box.Edges[1], new Vector2(Box.ScreenPos.X + Box.Size.X, a), Color.White);
                }
                //Draw 4 corners of the message box
                spriteBatch.Draw(Box.Corners[0], Box.ScreenPos, Color.White);
                spriteBatch.Draw(Box.Corners[3], Box.ScreenPos + Box.Size + new Vector2(0, 0), Color.White);
                spriteBatch.Draw(Box.Corners[1], new Vector2(Box.ScreenPos.X + Box.Size.X, Box.ScreenPos.Y), Color.White);
                spriteBatch.Draw(Box.Corners[2], new Vector2(Box.ScreenPos.X, Box.ScreenPos.Y + Box.Size.Y), Color.White);
                //Draw icon according to current item
                spriteBatch.Draw(Box.ChoicesIcons[Box.CurrItem], new Vector2(Box.ScreenPos.X + 45, Box.ScreenPos.Y + 25), Color.White);

                //Draw other strings and button
                spriteBatch.Draw(Box.Button, new Vector2(Box.ScreenPos.X + Box.Size.X - 384, Box.ScreenPos.Y + Box.Size.Y - 44), Color.White);
                // CurrItem must index ChoicesIcons. The text is centred on the safe area, then
                // moved right by half the icon width: centre 640, title 200 wide and icon 128 wide
                // give x = 640 − 100 + 64 = 604. Widths are measured with Text1 although the text
                // is drawn in Box.Font.
                spriteBatch.DrawString(Box.Font, Box.Title, new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - Text1.MeasureString(Box.Title).X / 2+ Box.ChoicesIcons[Box.CurrItem].Width/2, Box.ScreenPos.Y + 20), Color.Yellow);
                spriteBatch.DrawString(Box.Font, Box.Message, new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - Text1.MeasureString(Box.Message).X / 2 + Box.ChoicesIcons[Box.CurrItem].Width/2, Box.ScreenPos.Y + 55), Color.White);
            }

            //If this is a selection option box...
            if (Box.Class == 2)
            {
                spriteBatch.Draw(Box.Background, new Rectangle((int)Box.ScreenPos.X, (int)Box.ScreenPos.Y, (int)Box.Size.X, (int)Box.Size.Y), Color.White);
                //Draw four edges of the message box
                for (float a = Box.ScreenPos.X; a < Box.ScreenPos.X + Box.Size.X; a++)
                {
                    spriteBatch.Draw(Box.Edges[2], new Vector2(a, Box.ScreenPos.Y), Color.White);
                    spriteBatch.Draw(Box.Edges[3], new Vector2(a, Box.ScreenPos.Y + Box.Size.Y), Color.White);
                }
                for (float a = Box.ScreenPos.Y; a < Box.ScreenPos.Y + Box.Size.Y; a++)
                {
                    spriteBatch.Draw(Box.Edges[0], new Vector2(Box.ScreenPos.X, a), Color.White);
                    spriteBatch.Draw(Box.Edges[1], new Vector2(Box.ScreenPos.X + Box.Size.X, a), Color.White);
                }
                //Draw 4 corners of the message box
                spriteBatch.Draw(Box.Corners[0], Box.ScreenPos, Color.White);
                spriteBatch.Draw(Box.Corners[3], Box.ScreenPos + Box.Size + new Vector2(0, 0), Color.White);
                spriteBatch.Draw(Box.Corners[1], new Vector2(Box.ScreenPos.X + Box.Size.X, Box.ScreenPos.Y), Color.White);
                spriteBatch.Draw(Box.Corners[2], new Vector2(Box.ScreenPos.X, Box.ScreenPos.Y + Box.Size.Y), Color.White);

                //Draw choices in loop
                int ItemHeight = 95;

                // The loop runs ListLength + 1 times, for indices 0 through ListLength, so Choices
                // needs that many entries. Rows start 95 px below the box top and step 27 px, so
                // row 2 sits at ScreenPos.Y + 149.
                for (int i = 0; i < Box.ListLength + 1; i++)
                {
                    // This black copy is the shadow: its x works out to centre − 2 − width/2 and
                    // its y is 2 px lower, so it sits 2 px left of and 2 px below the label drawn
                    // next.
                    spriteBatch.DrawString(Box.Font, Box.Choices[i],
                        new Vector2(120 + graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - (122+ Text1.MeasureString(Box.Choices[i]).X / 2),
                        Box.ScreenPos.Y + ItemHeight + 2), Color.Black);
                    // The two tests cover every index: the selected row is drawn white and all
                    // others dark gray, each over its shadow.
                    if (i == Box.CurrItem)
                    {
                        spriteBatch.DrawString(Box.Font, Box.Choices[i],
                            new Vector2(120 + graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - (120 + Text1.MeasureString(Box.Choices[i]).X / 2),
                            Box.ScreenPos.Y + ItemHeight), Color.White);
                    }
                    if (i != Box.CurrItem)
                    {
                        spriteBatch.DrawString(Box.Font, Box.Choices[i],
                            new Vector2(120 + graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - (120 + Text1.MeasureString(Box.Choices[i]).X / 2),
                            Box.ScreenPos.Y + ItemHeight), Color.DarkGray);
                    }
                    ItemHeight += 27;

                }
                // The button is placed by fixed offsets, 384 px in from the right edge and 44 px
                // up from the bottom, whatever the texture size.
                spriteBatch.Draw(Box.Button, new Vector2(Box.ScreenPos.X + Box.Size.X - 384, Box.ScreenPos.Y + Box.Size.Y - 44), Color.White);
                // With no icon in this class, title and message are centred on the safe area with
                // no icon offset.
                spriteBatch.DrawString(Box.Font, Box.Title, new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - Text1.MeasureString(Box.Title).X / 2, Box.ScreenPos.Y + 20), Color.Yellow);
                spriteBatch.DrawString(Box.Font, Box.Message, new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - Text1.MeasureString(Box.Message).X / 2, Box.ScreenPos.Y + 55), Color.White);
            }
        }
        #endregion

        #region Networked Game Handling
        /// <summary>
        /// Ignores the event data and rebuilds Players from GameSession.AllGamers, so the result
        /// depends on who is in the session, not on the order events arrive. Host entries are added
        /// in a first pass, so they come before every guest.
        /// </summary>
        void NetSession_GamerJoined(object sender, GamerJoinedEventArgs NewGamer)
        {
            bool v = false;
            
            if (v == false)
            {
                //loop through all players in host and generate player:
                Players.Clear();
                foreach (NetworkGamer Gamer in GameSession.AllGamers)
                {
                    // A host seat gets player number 0 and Strikers[3]. A local host takes
                    // CurrentGame.NetStatus as its control type and a remote host gets 5, so only
                    // the machine owning that gamer uses NetStatus.
                    if (Gamer.IsHost==true)
                    {
                        Player p = new Player();
                        if (Gamer.IsLocal == true)
                        { 
                            p.Initialise(0, Strikers[3], Vector3.Zero, 0f, ActiveController, 1, GraphicsDevice.Viewport.TitleSafeArea, 0,CurrentGame.NetStatus, false); 
                        }
                        else
                        { 
                            p.Initialise(0, Strikers[3], Vector3.Zero, 0f, ActiveController, 1, GraphicsDevice.Viewport.TitleSafeArea, 0, 5, false); 
                        }
                        // Tag holds the gamertag; GamerLeft matches seats by it and NetScores
                        // takes its names from it.
                        p.Profile = Gamer.GetProfile();
                        p.Tag = Gamer.Gamertag;
                        p.SignInStatus = 1;
                        Players.Add(p);
                    }
                }
                
                foreach (NetworkGamer Gamer in GameSession.AllGamers)
                {
                    if (Gamer.IsHost == false)
                    {
                        Player p = new Player();
                        //loop through all players in host and generate player:
                        int PlayerGameNo = 0, StrikerNo = 0;

                        // All three values stay 0 unless CurrentGame.Players is 2 or 4; with any
                        // other count a guest gets player number 0, Strikers[3] and control type
                        // 0.
                        int ControlType = 0;
                        if (Gamer.IsLocal == true)
                        {
                            if (CurrentGame.Players == 2)//2 Player game
                            {
                                // In a 2-player game the guest is player 2; with one host seat
                                // already added, Players.Count is 1, so the guest gets
                                // Strikers[4].
                                PlayerGameNo = 2;
                                StrikerNo = Players.Count;
                                ControlType = CurrentGame.NetStatus;
                            }
                            if (CurrentGame.Players == 4)//2v2
                            {
                                // In a 2v2 game guests number by seat order: with the host first
                                // they get player numbers 1, 2, 3 and Strikers[4], [5], [6] in
                                // AllGamers order.
                                PlayerGameNo = Players.Count;
                                StrikerNo = Players.Count;
                                ControlType = CurrentGame.NetStatus;
                            }
                        }                            
                        // A remote guest gets the same numbering as a local one but control type
                        // 5, as a remote host does.
                        if (Gamer.IsLocal == false)
                        {                            
                            if (CurrentGame.Players == 2)//2 Player game
                            {
                                PlayerGameNo = 2;
                                StrikerNo = Players.Count;
                                ControlType = 5;
                            }
                            if (CurrentGame.Players == 4)//2v2
                            {
                                PlayerGameNo = Players.Count;
                                StrikerNo = Players.Count;
                                ControlType = 5;
                            }
                        }
                        // The sixth argument is 2 for every guest, where the host seats pass 1.
                        p.Initialise(PlayerGameNo, Strikers[StrikerNo + 3], Vector3.Zero, 0f, ActiveController, 2, GraphicsDevice.Viewport.TitleSafeArea, 0, ControlType, false);
                        p.Profile = Gamer.GetProfile();
                        p.Tag = Gamer.Gamertag;
                        p.SignInStatus = 1;
                        Players.Add(p); 
                    }
                        //We need the host to see the network players as never joining and needing to start again on a new screen
                        //just so that the host knows which player is which internally
                }
            }
            
            // A fresh scoreboard is made on each call and names are copied by seat, so
            // PlayerName[i] matches Players[i]; PlayerName needs a slot for each player.
            NetScores = new NetGameScoreBoard();
            for (int i = 0; i < Players.Count(); i++)
            {
                NetScores.PlayerName[i] = Players[i].Tag;
            }
        }

        /// <summary>
        /// If a game is in progress, any departure ends it locally. If instead the session is still
        /// in the lobby and a guest leaves, the seat list is rebuilt as in GamerJoined.
        /// </summary>
        void NetSession_GamerLeft(object sender, GamerLeftEventArgs NewGamer)
        {
            if (CurrentGame.InProgress == true)
            {
                //If the host left the game...
                if (NewGamer.Gamer.IsHost == true)
                {
                    // Every texture is set from the OptionsBox2 and MasBox folders; ContentManager
                    // caches by asset name, so repeat loads return the texture already loaded.
                    MsgBox Msg = DefaultMsgBox;
                    Msg.Background = Content.Load<Texture2D>("Sprites\\OptionsBox2\\Background");
                    Msg.Button = Content.Load<Texture2D>("Sprites\\MasBox\\ButtonOKOnly");
                    Msg.Corners[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopLeftCorn");
                    Msg.Corners[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopRightCorn");
                    Msg.Corners[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomLeftCorn");
                    Msg.Corners[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomRightCorn");
                    Msg.Edges[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VLEdge");
                    Msg.Edges[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VREdge");
                    Msg.Edges[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HTEdge");
                    Msg.Edges[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HBEdge");
                    Msg.Icon = Content.Load<Texture2D>("Sprites\\MasBox\\FoulIcon");
                    Msg.Title = NewGamer.Gamer.Gamertag;
                    Msg.Type = 0;
                    Msg.DisplayPhase = 1;
                    Msg.Size = new Vector2(640, 256);
                    Msg.Message = "The host left the game.";
                    Messages.Add(Msg);
                    // All four stored pad states take the current reading, so code comparing them
                    // with the next reading starts from the buttons held now.
                    this.C1 = this.C2 = this.C3 = this.C4 = this.currentGamePadState;
                    Players.Clear();
                    // After this GameSession is null, so the lobby branch below is skipped and
                    // NetScores is rebuilt from the now-empty Players.
                    GameSession.Dispose();
                    GameSession = null;
                    MainMenuMode = true;
                    CurrentGame.InProgress = false;
                    CurrentGame.LobbyMode = false;
                    CurrentGame.NetStatus = 0;
                }
                //If another player left...
                if (NewGamer.Gamer.IsHost == false)
                {
                    // Same teardown for a departing guest; the message breaks onto two lines after
                    // the gamertag.
                    MsgBox Msg = DefaultMsgBox;
                    Msg.Icon = Content.Load<Texture2D>("Sprites\\MasBox\\FoulIcon");
                    Msg.Background = Content.Load<Texture2D>("Sprites\\OptionsBox2\\Background");
                    Msg.Button = Content.Load<Texture2D>("Sprites\\MasBox\\ButtonOKOnly");
                    Msg.Corners[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopLeftCorn");
                    Msg.Corners[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopRightCorn");
                    Msg.Corners[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomLeftCorn");
                    Msg.Corners[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomRightCorn");
                    Msg.Edges[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VLEdge");
                    Msg.Edges[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VREdge");
                    Msg.Edges[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HTEdge");
                    Msg.Edges[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HBEdge");
                    Msg.Title = NewGamer.Gamer.Gamertag;
                    Msg.Type = 0;
                    Msg.DisplayPhase = 1;
                    Msg.Size = new Vector2(640, 256);
                    Msg.Message = NewGamer.Gamer.Gamertag + " left\nthe game.";
                    Messages.Add(Msg);
                    this.C1 = this.C2 = this.C3 = this.C4 = this.currentGamePadState;
                    Players.Clear();
                    GameSession.Dispose();
                    GameSession = null;
                    MainMenuMode = true;
                    CurrentGame.InProgress = false;
                    CurrentGame.LobbyMode = false;
                    CurrentGame.NetStatus = 0;
                }
            }

            // GamerIndex stays -1 unless the departing guest matches a seat while the session is
            // in the lobby; any other value means the seats must be rebuilt.
            int GamerIndex = -1;

            // Runs only if the session survived the branch above and the leaver is not the host.
            if (GameSession != null && NewGamer.Gamer.IsHost == false)
            {
                foreach (Player p in Players)
                {
                    if (p.Tag == NewGamer.Gamer.Gamertag)
                    {
                        // A session still in the Playing state while CurrentGame.InProgress is
                        // false is also torn down with a message. Players is not cleared here, and
                        // the return leaves the loop before anything else touches Players and
                        // skips the NetScores rebuild.
                        if (GameSession.SessionState == NetworkSessionState.Playing)
                        {
                            MsgBox Msg = DefaultMsgBox;
                            Msg.Background = Content.Load<Texture2D>("Sprites\\OptionsBox2\\Background");
                            Msg.Button = Content.Load<Texture2D>("Sprites\\MasBox\\ButtonOKOnly");
                            Msg.Corners[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopLeftCorn");
                            Msg.Corners[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\TopRightCorn");
                            Msg.Corners[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomLeftCorn");
                            Msg.Corners[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\BottomRightCorn");
                            Msg.Edges[0] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VLEdge");
                            Msg.Edges[1] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\VREdge");
                            Msg.Edges[2] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HTEdge");
                            Msg.Edges[3] = Content.Load<Texture2D>("Sprites\\OptionsBox2\\HBEdge");
                            Msg.Icon = Content.Load<Texture2D>("Sprites\\MasBox\\FoulIcon");
                            Msg.Title = p.Tag;
                            Msg.Type = 0;
                            Msg.DisplayPhase = 1;
                            Msg.Size = new Vector2(640, 256);
                            Msg.Message = p.Tag + "\n left the game.  The game\nhas now ended.";
                            Messages.Add(Msg);
                            this.C1 = this.C2 = this.C3 = this.C4 = this.currentGamePadState;
                            GameSession.Dispose();
                            GameSession = null;
                            MainMenuMode = true;
                            CurrentGame.LobbyMode = false;
                            CurrentGame.NetStatus = 0;
                            return;
                        }
                        // Here only the index is recorded; the rebuild waits until the loop ends,
                        // because clearing Players inside a foreach over it would throw
                        // InvalidOperationException.
                        if (GameSession.SessionState == NetworkSessionState.Lobby)
                        {
                            GamerIndex = Players.IndexOf(p);
                        }
                    }
                }

                // Rebuilds from AllGamers as it stands when the event fires, host entries first,
                // then guests in order.
                if (GamerIndex != -1)
                {
                    Players.Clear();
                    foreach (NetworkGamer Gamer in GameSession.AllGamers)
                    {
                        if (Gamer.IsHost == true)
                        {
                            Player p = new Player();
                            if (Gamer.IsLocal == true)
                            { 
                                // The rebuild gives each seat its striker as the join does:
                                // Strikers[3] for the host, the next ones for the others.
                                p.Initialise(0, Strikers[3], Vector3.Zero, 0f, ActiveController, 1, GraphicsDevice.Viewport.TitleSafeArea, 0, CurrentGame.NetStatus, false); }
                            else
                            { 
                                p.Initialise(0, Strikers[3], Vector3.Zero, 0f, ActiveController, 1, GraphicsDevice.Viewport.TitleSafeArea, 0, 5, false);
                            }
                            p.Profile = Gamer.GetProfile();
                            p.Tag = Gamer.Gamertag;
                            p.SignInStatus = 1;
                            Players.Add(p);
                        }
                    }

                    foreach (NetworkGamer Gamer in GameSession.AllGamers)
                    {
                        if (Gamer.IsHost == false)
                        {
                            Player p = new Player();
                            //loop through all players in host and generate player:
                            int PlayerGameNo = 0;
                            // Player numbering and control type follow the same rules as in
                            // GamerJoined: 2 for a 2-player guest, the seat count for 2v2,
                            // NetStatus when local and 5 when remote.
                            int StrikerControlStatus = 0;

                            if (Gamer.IsLocal == true)
                            {
                                if (CurrentGame.Players == 2)//2 Player game
                                {
                                    PlayerGameNo = 2;
                                    StrikerControlStatus = CurrentGame.NetStatus;
                                }
                                if (CurrentGame.Players == 4)//2v2
                                {
                                    PlayerGameNo = Players.Count;
                                    StrikerControlStatus = CurrentGame.NetStatus;
                                }
                            }
                            if (Gamer.IsLocal == false)
                            {                                
                                if (CurrentGame.Players == 2)//2 Player game
                                {
                                    PlayerGameNo = 2;
                                    StrikerControlStatus = 5;
                                }
                                if (CurrentGame.Players == 4)//2v2
                                {
                                    PlayerGameNo = Players.Count;
                                    StrikerControlStatus = 5;
                                }
                            }
                            // The striker index here is Players.Count + 3 whatever
                            // CurrentGame.Players is, so the first guest after the host gets
                            // Strikers[4].
                            p.Initialise(PlayerGameNo, Strikers[Players.Count + 3], Vector3.Zero, 0f, ActiveController, 2, GraphicsDevice.Viewport.TitleSafeArea, 0, StrikerControlStatus, false);
                            p.Profile = Gamer.GetProfile();
                            p.Tag = Gamer.Gamertag;
                            p.SignInStatus = 1;
                            Players.Add(p);
                        }                    
                    }
                }
            }
            // Every path that reaches here rebuilds the names, including after the in-progress
            // teardown, where Players is empty and the scoreboard gets no names.
            NetScores = new NetGameScoreBoard();
            for (int i = 0; i < Players.Count(); i++)
            {
                NetScores.PlayerName[i] = Players[i].Tag;
            }
        }


        /// <summary>
        /// Sets CurrentGame up as one frame of type 1 with the break going to seat 0. Players must
        /// hold at least one entry, or the indexing below throws.
        /// </summary>
        void NetSession_GameStarted(object sender, GameStartedEventArgs GameStart)
        {
            CurrentGame.ChoosingGame = false;
            CurrentGame.LobbyMode = false;
            CurrentGame.InProgress = true;
            CurrentGame.Type = 1;
            CurrentGame.BestOfTotal = 1;
            CurrentGame.TotalFrames = 1;
            CurrentGame.CurrentFrameNumber = 0;
            CurrentGame.FirstBreak = 0;//Always starts with player one
            Pocketed = false;
            // FirstBreak is 0, so the first turn goes to seat 0, which the rebuilds fill with the
            // host.
            CurrentPlayer = CurrentGame.FirstBreak;//...and must stay player one.
            // The first component comes from the player's DefaultCamRotation; the second is fixed
            // at 0.7f.
            CameraRotation = new Vector2(Players[CurrentPlayer].DefaultCamRotation, 0.7f);
            // The player's status is set before ReRack is called.
            Players[CurrentPlayer].PlayerStatus = PositioningStriker;
            ReRack();
            TitleMode = false;
            SetPresence(GamerPresenceMode.CoOpStage);
        }

        /// <summary>
        /// Applies the presence mode to each gamer signed in on this machine; remote gamers are not
        /// touched.
        /// </summary>
        void SetPresence(GamerPresenceMode Presence)
        {
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = Presence;
            }
        }

        /// <summary>
        /// Returns everyone to the lobby. GameSession must be non-null here, since its local gamers
        /// are walked.
        /// </summary>
        void NetSession_GameEnded(object sender, GameEndedEventArgs GameEnded)
        {
            foreach (LocalNetworkGamer LocalGamer in GameSession.LocalGamers)
            {
                // Clearing IsReady means each local gamer has to mark ready again before the next
                // start.
                LocalGamer.IsReady = false;
            }
            SetPresence(GamerPresenceMode.StoryMode);

            foreach (Player p in Players)
            {
                // The per-player ready flags are cleared to match the session's ready state.
                p.IsNetGameReady = false;
            }
            CurrentGame.LobbyMode = true;
            CurrentGame.InProgress = false;
            // Messages is emptied so boxes queued during the match do not carry into the lobby.
            Messages.Clear();
        }
        
        /// <summary>
        /// Tears down after the session ends and queues a notice. The box sets only icon, title,
        /// type, size, message and phase, so its background, button, corners and edges come from
        /// whatever DefaultMsgBox holds.
        /// </summary>
        void NetSession_SessionEnded(object sender, NetworkSessionEndedEventArgs SessionEnded)
        {
            Players.Clear();
            MainMenuMode = true;
            CurrentGame.LobbyMode = false;
            CurrentGame.ChoosingGame = false;
            CurrentGame.NetStatus = 0;
            GameSession.Dispose();
            MsgBox Msg = DefaultMsgBox;
            Msg.Icon = Content.Load<Texture2D>("Sprites\\MasBox\\FoulIcon");
            Msg.Title = "Game ended";
            Msg.Type = 0;
            Msg.Size = new Vector2(640, 256);
            Msg.Message = "The network game has ended.";
            Msg.DisplayPhase = 1;
            Messages.Add(Msg);
        }
        #endregion
    }
}
