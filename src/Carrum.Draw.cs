/*
 * Renders one frame: the 3D table, pieces and shadows, then 2D layers for the shot HUD, score
 * bars, effects, menus, dialogs, messages, bonus banner and trial prompts. Flags such as
 * TitleMode, HowToPlay, MainMenuMode, CurrentGame.LobbyMode, CurrentGame.ChoosingGame, OptsScreen
 * and InReplayMode pick which layers appear, and later layers land on top of earlier ones. Draw
 * also writes back state it derives: the table and piece world matrices, the camera chase target
 * and the screen positions of 3D fireworks and sparklers. Each sprite batch begun here uses
 * SaveStateMode.SaveState, so the device state the 3D models need is restored after every pass.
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

namespace Carrum
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        
        /// <summary>
        /// Called by the framework for each frame to be drawn; the 2D passes below paint over what
        /// came before them, so their order decides what covers what.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Clearing to black every frame means any area no layer covers, such as the border
            // around a title-safe image, shows as black.
            GraphicsDevice.Clear(Color.Black);
            
            // The table, pieces, HUD and in-game menus are drawn only outside the title and
            // how-to-play screens; those two screens have their own blocks further down.
            if (!TitleMode && !HowToPlay)
            {
                {
                    // The camera chase target is pinned to the origin looking forward, and the
                    // table's world matrix is rebuilt from fixed axes, so any other change to them
                    // is replaced before drawing.
                    Camera.ChasePosition = Vector3.Zero;
                    Camera.ChaseDirection = Vector3.Forward;
                    GameTable.World.Translation = Vector3.Zero;
                    // Each of the table's three axes is set to the opposite of its default, so the
                    // board and frame models are drawn inverted through the origin; the aim cursor
                    // below copies this matrix.
                    GameTable.World.Up = Vector3.Down;
                    GameTable.World.Right = Vector3.Left;
                    GameTable.World.Forward = Vector3.Backward;
                }
                // The surrounding frame model is optional, while the board itself is always drawn
                // with the same world matrix.
                if (ShowEnvironment)
                {
                    DrawModel(GameTable.Frame, GameTable.World);
                }
                DrawModel(GameTable.Board, GameTable.World);
                // This test is met whether InReplayMode is true or false, so this loop draws every
                // piece on every frame the scene is shown.
                if (InReplayMode == false || InReplayMode == true)
                {
                    // For each piece the orientation basis is rebuilt from Direction and Up before
                    // drawing, so the world matrix stays orthonormal even if the stored vectors
                    // drift in length or angle between frames.
                    foreach (CarrumMan CM in CarrumMen)
                    {
                        {
                            CM.World.Translation = CM.Position;
                            // Right comes from Direction × Up and Up is then recomputed as Right ×
                            // Direction, which makes the three axes mutually perpendicular;
                            // Direction must not be parallel to Up, or the cross product is zero
                            // and no basis can be formed.
                            CM.Right = Vector3.Cross(CM.Direction, CM.Up);
                            CM.Direction.Normalize();
                            CM.Right.Normalize();
                            CM.Up = Vector3.Cross(CM.Right, CM.Direction);
                            CM.Up.Normalize();
                            // World is reset to identity and rebuilt every frame, so the shadow
                            // shift applied below never builds up across frames; the axes are
                            // stored negated, in line with the reversed table axes.
                            CM.World = Matrix.Identity;
                            CM.World.Forward = Vector3.Zero - CM.Direction;
                            CM.World.Up = Vector3.Zero - CM.Up;
                            CM.World.Right = Vector3.Zero - CM.Right;
                            CM.World.Translation = CM.Position;
                            // A piece with no model is skipped entirely, shadow included.
                            if (CM.Model != null)
                            {
                                DrawModel(CM.Model, CM.World);
                                // Subtracting (-2, 0, 0) adds 2 to X, so a piece at X = 10 gets
                                // its shadow drawn at X = 12 with the piece's own orientation;
                                // this changes CM.World, which the next frame rebuilds from
                                // scratch.
                                CM.World.Translation -= new Vector3(-2, 0, 0);
                                // Types below 3 use the man shadow and type 3 uses the striker
                                // shadow; any other type draws no shadow.
                                if (CM.Type < 3)
                                {
                                    DrawModel(ManShadow, CM.World);
                                }
                                if (CM.Type == 3)
                                {
                                    DrawModel(StrikerShadow, CM.World);
                                }
                            }
                        }
                    }
                }
                // When replay is on, this loop repeats the basis rebuild, model draw and shadow
                // draw for every piece in the list.
                if (InReplayMode == true)
                {
                    foreach (CarrumMan CM in CarrumMen)
                    {
                        {
                            CM.World.Translation = CM.Position;
                            CM.Right = Vector3.Cross(CM.Direction, CM.Up);
                            CM.Direction.Normalize();
                            CM.Right.Normalize();
                            CM.Up = Vector3.Cross(CM.Right, CM.Direction);
                            CM.Up.Normalize();
                            CM.World = Matrix.Identity;
                            CM.World.Forward = Vector3.Zero - CM.Direction;
                            CM.World.Up = Vector3.Zero - CM.Up;
                            CM.World.Right = Vector3.Zero - CM.Right;
                            CM.World.Translation = CM.Position;
                            if (CM.Model != null)
                            {
                                DrawModel(CM.Model, CM.World);
                                CM.World.Translation -= new Vector3(-2, 0, 0);
                                if (CM.Type < 3)
                                {
                                    DrawModel(ManShadow, CM.World);
                                }
                                if (CM.Type == 3)
                                {
                                    DrawModel(StrikerShadow, CM.World);
                                }
                            }
                        }
                    }
                }
                // The shot HUD, power bar, player badge and score bars appear only outside the
                // lobby; the inner test also excludes the main menu and the game-choosing screen.
                if (CurrentGame.LobbyMode == false)
                {
                    if (MainMenuMode == false && CurrentGame.LobbyMode == false && CurrentGame.ChoosingGame == false)
                    {
                        // Now is the current player's TeamStatus used as an index into Players, so
                        // the power bar is placed at the PowerBarPosition of that indexed entry,
                        // not necessarily the current player's own.
                        int Now  = Players[CurrentPlayer].TeamStatus;
                        // The cursor copies the table's reversed axes and replaces only the
                        // translation with the player's AimPoint, so it sits at the aim point in
                        // the board's orientation.
                        Matrix CursorWorld = GameTable.World;
                        CursorWorld.Translation = Players[CurrentPlayer].AimPoint;
                        // The aim marker shows only when PlayerStatus is Aiming and the player's
                        // NetGameStatus is not 5.
                        if (Players[CurrentPlayer].PlayerStatus == Aiming && Players[CurrentPlayer].NetGameStatus != 5)
                        {
                            DrawModel(AimAid, CursorWorld);
                        }
                        // During replay the HUD is reduced to the A button prompt; the power bar,
                        // prompts, badge and score bars in the branch below are skipped.
                        if (InReplayMode)
                        {
                            // SaveStateMode.SaveState makes SpriteBatch restore the render states
                            // it changed when End is called, which keeps depth and blend settings
                            // intact for models drawn later in the frame.
                            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                            spriteBatch.Draw(AButton, AButtonScreenPos, Color.White);
                            spriteBatch.End();
                        }
                        if (InReplayMode == false)
                        {
                            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                            // The empty bar frame is a fixed 250 × 32 rectangle at the bar
                            // position; the full bar is drawn over it, cropped to the current
                            // power.
                            Rectangle PBF = new Rectangle((int)(Players[Now].PowerBarPosition.X), (int)(Players[Now].PowerBarPosition.Y), 250, 32);
                            // PowerMeter is read on a 0 to 2000 scale: the source rectangle takes
                            // that fraction of PBarFull's width and the destination the same
                            // fraction of 250 pixels, so the texture is cropped rather than
                            // squashed. With PowerMeter at 1000 the left half of the texture fills
                            // the left 125 pixels.
                            Rectangle PBF2 = new Rectangle(0, 0, (int)((float)PBarFull.Width * (PowerMeter / 2000f)), PBarFull.Height);
                            Rectangle PBF3 = new Rectangle(PBF.X, PBF.Y, (int)(250f * (PowerMeter / 2000f)), 32);
                            spriteBatch.Draw(PBarEmpty, PBF, Color.White);
                            spriteBatch.Draw(PBarFull, PBF3, PBF2, Color.White);
                            // Stick and button prompts show only when the pieces are at rest, no
                            // message is queued, the current player is not AI, NetGameStatus is
                            // not 5 and replay is off; UpdateControlDisplay is called before the
                            // four prompt sprites are placed at their stored screen positions.
                            if (MenMoving == false && Messages.Count == 0 && Players[CurrentPlayer].IsAIPlayer == false && Players[CurrentPlayer].NetGameStatus != 5 && InReplayMode == false)
                            {
                                UpdateControlDisplay();
                                spriteBatch.Draw(AButton, AButtonScreenPos, Color.White);
                                spriteBatch.Draw(BButton, BButtonScreenPos, Color.White);
                                spriteBatch.Draw(LStick, LStickScreenPos, Color.White);
                                spriteBatch.Draw(RStick, RStickScreenPos, Color.White);
                            }
                            spriteBatch.End();
                            {
                                // The player badge and indicator use additive blending, so dark
                                // pixels in these sprites add little and the bright parts lighten
                                // whatever lies behind them.
                                spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.SaveState);

                                Texture2D PImg = BlankTexture;
                                // The label defaults to a 1-based number, so player index 0 reads
                                // "PLAYER 1"; the checks below override it in order, and because
                                // the AI check is last an AI player always shows the CPU image and
                                // tag.
                                string PTag = "PLAYER " + Convert.ToString(CurrentPlayer + 1);
                                if (Players[CurrentPlayer].SignInStatus == 1)
                                {
                                    // A signed-in player, or one whose NetGameStatus is 5, shows
                                    // the gamer picture and tag from their profile instead of the
                                    // blank texture.
                                    PImg = Players[CurrentPlayer].Profile.GamerPicture;
                                    PTag = Players[CurrentPlayer].Tag;
                                }
                                if (Players[CurrentPlayer].NetGameStatus == 5)
                                {
                                    PImg = Players[CurrentPlayer].Profile.GamerPicture;
                                    PTag = Players[CurrentPlayer].Tag;
                                }
                                if (Players[CurrentPlayer].IsAIPlayer == true)
                                {
                                    PImg = AIPlayer;
                                    PTag = "CPU";
                                }
                                // The picture is centered horizontally by subtracting half its
                                // width from the viewport middle and sits on the top edge of the
                                // title-safe area.
                                spriteBatch.Draw(PImg, new Vector2((float)(GraphicsDevice.Viewport.Width / 2) - PImg.Width / 2, (float)GraphicsDevice.Viewport.TitleSafeArea.Y), Color.White);
                                // CXY is half the measured text size and only its X is used to
                                // center the tag; the black copy sits 2 pixels right and down from
                                // the white one, giving a drop shadow 48 to 50 pixels below the
                                // title-safe top.
                                Vector2 CXY = Text1.MeasureString(PTag) / 2;
                                spriteBatch.DrawString(Text1, PTag, new Vector2((GraphicsDevice.Viewport.Width / 2) - CXY.X, GraphicsDevice.Viewport .TitleSafeArea.Y+ 50), Color.Black);
                                spriteBatch.DrawString(Text1, PTag, new Vector2(-2 + (GraphicsDevice.Viewport.Width / 2) - CXY.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 48), Color.White);
                                // Type 3 shows the pot-all clock: the time elapsed since
                                // PotAllStarted while TimeAttackActive is true, otherwise the
                                // stored PotAllTime string.
                                if (CurrentGame.Type == 3)
                                {
                                    TimeSpan TS = DateTime.Now - CurrentGame.PotAllStarted;
                                    string TST = Convert.ToString(TS);
                                    if (TimeAttackActive == false)
                                    {
                                        TST = CurrentGame.PotAllTime;
                                    }
                                    // The TimeSpan text is cut to its first 11 characters and then
                                    // to the 8 starting at index 3, dropping the hours; for
                                    // example "00:01:23.4567890" becomes "00:01:23.45" and then
                                    // "01:23.45". A string of 8 characters or fewer, such as a
                                    // whole-second "00:01:23", is shown unchanged.
                                    if (TST.Length > 11)
                                    {
                                        TST = TST.Substring(0, 11);
                                    }
                                    if (TST.Length > 8)
                                    {
                                        TST = TST.Substring(3, 8);
                                    }
                                    // Both timer texts are anchored 275 pixels in from the right
                                    // edge of the title-safe area, with the record three lines
                                    // below the live clock.
                                    Rectangle TSA = graphics.GraphicsDevice.Viewport.TitleSafeArea;
                                    spriteBatch.DrawString(Text1, TST, new Vector2(TSA.X + TSA.Width - 275, TSA.Y), Color.White);
                                    // The record time goes through the same two cuts as the live
                                    // clock and is shown with the name stored in PotAllSetBy.
                                    string TATime = Convert.ToString(GameOptions.PotAllTimer);
                                    if (TATime.Length > 11)
                                    {
                                        TATime = TATime.Substring(0, 11);
                                    }
                                    if (TATime.Length > 8)
                                    {
                                        TATime = TATime.Substring(3, 8);
                                    }
                                    spriteBatch.DrawString(Text1, "Time to beat:\n" + TATime + "\nSet by " + GameOptions.PotAllSetBy, new Vector2(TSA.X + TSA.Width - 275, TSA.Y + 42), Color.White);
                                }
                                Texture2D CurText = BlankTexture;
                                // Even player indexes get the white indicator and odd ones the
                                // black; when NetStatus is 0 and MenSet is 3 the alternate "2"
                                // sprites are used, and when NetStatus is above 0 the first set is
                                // used. With MenSet outside 1 to 3 and NetStatus 0, the blank
                                // texture stays.
                                if (CurrentPlayer == 0 || CurrentPlayer == 2)
                                {
                                    if (GameOptions.MenSet == 1 || GameOptions.MenSet == 2 || CurrentGame.NetStatus > 0)
                                    {
                                        // ContentManager caches assets by name, so loading these
                                        // every frame returns the already loaded texture after the
                                        // first call.
                                        CurText = Content.Load<Texture2D>("Sprites\\WhiteInd");
                                    }
                                    if (GameOptions.MenSet == 3 && CurrentGame.NetStatus == 0)
                                    {
                                        CurText = Content.Load<Texture2D>("Sprites\\WhiteInd2");
                                    }
                                }
                                if (CurrentPlayer == 1 || CurrentPlayer == 3)
                                {
                                    if (GameOptions.MenSet == 1 || GameOptions.MenSet == 2 || CurrentGame.NetStatus > 0)
                                    {
                                        CurText = Content.Load<Texture2D>("Sprites\\BlackInd");
                                    }
                                    if (GameOptions.MenSet == 3 && CurrentGame.NetStatus == 0)
                                    {
                                        CurText = Content.Load<Texture2D>("Sprites\\BlackInd2");
                                    }
                                }
                                // The indicator is centered under the name, 85 pixels below the
                                // title-safe top.
                                spriteBatch.Draw(CurText, new Vector2((float)(GraphicsDevice.Viewport.Width / 2) - CurText.Width / 2, (float)(GraphicsDevice.Viewport.TitleSafeArea.Y + 85)), Color.White);
                                int Bottom = 0;
                                {
                                    // The additive pass ends here and an alpha-blended pass
                                    // starts, so the score bars and counters below cover the scene
                                    // instead of adding light to it.
                                    spriteBatch.End();
                                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                                    // The current player's side is tinted white and the other
                                    // light gray: players 0 and 2 highlight player 0's bar,
                                    // players 1 and 3 highlight player 1's. Any other index leaves
                                    // both tints as the default Color, which is transparent black.
                                    Color Tint1 = new Color();
                                    Color Tint2 = new Color();
                                    if (CurrentPlayer == 0 || CurrentPlayer == 2)
                                    {
                                        Tint1 = Color.White;
                                        Tint2 = Color.LightGray;
                                    }
                                    if (CurrentPlayer == 1 || CurrentPlayer == 3)
                                    {
                                        Tint2 = Color.White;
                                        Tint1 = Color.LightGray;
                                    }
                                    // Ten placeholder slots 25 pixels apart make a 250-pixel bar;
                                    // player 0's fills rightwards from its position, player 1's is
                                    // mirrored, starting 250 pixels right and stepping left. In
                                    // type 3 only player 0's bar is drawn.
                                    for (int Background = 0; Background < 10; Background++)
                                    {
                                        spriteBatch.Draw(PlaceHolder, Players[0].ActiveScoreBarPosition + new Vector2(((float)Background * 25), 0), Color.White);
                                        if (CurrentGame.Type != 3)
                                        {
                                            spriteBatch.Draw(PlaceHolder, Players[1].ActiveScoreBarPosition + new Vector2(250, 0) - new Vector2(((float)Background * 25), 0), Color.White);
                                        }
                                    }
                                    Bottom = 0;
                                    // Pots holds Counters indexes in potting order; an entry of -1
                                    // draws nothing but still takes its slot. With Potted = 3 and
                                    // Pots = {2, -1, 0}, counters 2 and 0 land at offsets 0 and
                                    // 50.
                                    while (Bottom < Players[0].Potted)
                                    {
                                        if (Players[0].Pots[Bottom] != -1)
                                        {
                                            spriteBatch.Draw(Counters[Players[0].Pots[Bottom]], Players[0].ActiveScoreBarPosition + new Vector2(((float)Bottom * 25), 0), Tint1);
                                        }
                                        Bottom++;
                                    }
                                    if (CurrentGame.Type != 3)
                                    {
                                        // Player 1 is walked from the last potted slot down to 0;
                                        // positions depend only on the slot number, so slot 0
                                        // lands at offset 250 and slot 3 at 175, whatever the loop
                                        // order.
                                        Bottom = Players[1].Potted - 1;

                                        while (Bottom > -1)
                                        {
                                            if (Players[1].Pots[Bottom] != -1)
                                            {
                                                spriteBatch.Draw(Counters[Players[1].Pots[Bottom]], Players[1].ActiveScoreBarPosition + new Vector2(250, 0) - new Vector2(((float)Bottom * 25), 0), Tint2);
                                            }
                                            Bottom--;
                                        }

                                    }
                                    // Running-score boards appear when BestOfTotal is above 1 or
                                    // the game type is 2.
                                    if (CurrentGame.BestOfTotal > 1 || CurrentGame.Type == 2)
                                    {
                                        // Cs and Cs2 are half the measured score text with Y
                                        // zeroed, so subtracting them centers the numbers
                                        // horizontally only.
                                        Vector2 Cs = Text1.MeasureString(Convert.ToString(Players[0].RunningScore)) / 2;
                                        Cs.Y = 0;
                                        Vector2 Cs2 = Text1.MeasureString(Convert.ToString(Players[1].RunningScore)) / 2;
                                        Cs2.Y = 0;
                                        // Player 0's board sits 250 pixels right of its bar with
                                        // the score centered at 292; player 1's sits at 242 − 300
                                        // = −58, left of its bar, with the score centered at 276 −
                                        // 300 = −24.
                                        spriteBatch.Draw(ScoreBoard, Players[1].ActiveScoreBarPosition + new Vector2(242, 0) - new Vector2(300, 0), Color.White);
                                        spriteBatch.Draw(ScoreBoard, Players[0].ActiveScoreBarPosition + new Vector2(250, 0), Color.White);
                                        spriteBatch.DrawString(Text1, Convert.ToString(Players[0].RunningScore), Players[0].ActiveScoreBarPosition + new Vector2(292, 8) - Cs, Color.White);
                                        spriteBatch.DrawString(Text1, Convert.ToString(Players[1].RunningScore), Players[1].ActiveScoreBarPosition + new Vector2(276, 8) - (new Vector2(300, 0) + Cs2), Color.White);
                                    }
                                    spriteBatch.End();
                                    {
                                        spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                                        // A tutorial slide is drawn only when the slide is flagged
                                        // to show, tutorials are enabled and TransitionMode is
                                        // nonzero; Fade in 0 to 1 becomes the alpha byte, so 0.5
                                        // gives 127.
                                        if (TutorialSlides.ShowCurrentSlide == true && GameOptions.ShowTutorials == true && TutorialSlides.TransitionMode != 0)
                                        {
                                            spriteBatch.Draw(TutorialSlides.Slide[TutorialSlides.CurrentSlide], TutorialSlides.DisplayPosition[TutorialSlides.CurrentSlide], new Color(Color.White, (byte)(TutorialSlides.Fade * 255f)));
                                        }
                                        spriteBatch.End();
                                    }
                                }
                            }
                        }
                    }
                    // The 2D fireworks and the foul and pot zoomers draw with additive blending
                    // whenever effects are on and the lobby is closed, main menu and replay
                    // included.
                    if (GameOptions.DisplayFX == true)
                    {
                        spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                        foreach (Firework2D F in Fireworks2D)
                        {
                            // Each sprite rotates and scales about pixel (64, 64) of its texture,
                            // so ScreenPosition is where that pixel lands.
                            spriteBatch.Draw(F.Sprite, F.ScreenPosition, null, new Color(F.CurrentColour), F.Rotation, new Vector2(64, 64), F.Zoom, SpriteEffects.None, 0.0f);
                        }
                        if (FoulZoomer.Active == true)
                        {
                            // Each zoomer is scaled by CurrentZoom and centered in the viewport,
                            // with CurrentFade as alpha. A 200 × 100 sprite at zoom 1.5 on a 1280
                            // × 720 viewport gives a 300 × 150 rectangle at (490, 285).
                            Rectangle PBF = new Rectangle(0, 0, (int)((float)FoulZoomer.Sprite.Width * FoulZoomer.CurrentZoom), (int)((float)FoulZoomer.Sprite.Height * FoulZoomer.CurrentZoom));
                            PBF.X = (int)((float)(GraphicsDevice.Viewport.Width / 2) - ((float)FoulZoomer.Sprite.Width) * FoulZoomer.CurrentZoom / 2f);
                            PBF.Y = (int)((float)(GraphicsDevice.Viewport.Height / 2) - ((float)FoulZoomer.Sprite.Height) * FoulZoomer.CurrentZoom / 2f);
                            spriteBatch.Draw(FoulZoomer.Sprite, PBF, null, new Color(1f, 1f, 1f, FoulZoomer.CurrentFade));
                        }
                        if (PotZoomer.Active == true)
                        {
                            Rectangle PBF = new Rectangle(0, 0, (int)((float)PotZoomer.Sprite.Width * PotZoomer.CurrentZoom), (int)((float)PotZoomer.Sprite.Height * PotZoomer.CurrentZoom));
                            PBF.X = (int)((float)(GraphicsDevice.Viewport.Width / 2) - ((float)PotZoomer.Sprite.Width) * PotZoomer.CurrentZoom / 2f);
                            PBF.Y = (int)((float)(GraphicsDevice.Viewport.Height / 2) - ((float)PotZoomer.Sprite.Height) * PotZoomer.CurrentZoom / 2f);
                            spriteBatch.Draw(PotZoomer.Sprite, PBF, null, new Color(1f, 1f, 1f, PotZoomer.CurrentFade));
                        }
                        spriteBatch.End();
                    }
                }
                {
                    // This pass uses deferred sorting with additive blending and runs whenever the
                    // scene is shown, whatever the lobby or menu state.
                    spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                    // NextSong − 1 indexes SongInfo for the song being announced, so the banner
                    // needs NextSong to be at least 1 and the game to hold control of the media
                    // player; the title gets a 2-pixel black shadow.
                    if (NewSong == true && MediaPlayer.GameHasControl == true && NextSong - 1 > -1)
                    {
                        // The music icon sits 380 pixels right of the A button position, with the
                        // song text 70 pixels further on.
                        spriteBatch.Draw(MusicIcon, AButtonScreenPos + new Vector2(380, 0), Color.White);
                        spriteBatch.DrawString(Text1, SongInfo[NextSong - 1], AButtonScreenPos + new Vector2(452, 2), Color.Black);
                        spriteBatch.DrawString(Text1, SongInfo[NextSong - 1], AButtonScreenPos + new Vector2(450, 0), Color.White);
                    }
                    if (GameOptions.DisplayFX == true || TitleMode == true)
                    {
                        foreach (Firework F in Fireworks)
                        {
                            // A firework tied to a piece (FromMan not −1) has its world position
                            // copied from that piece each frame, so it follows the piece as it
                            // moves; IndexOf finds the list slot of the current item.
                            int FwC = Fireworks.IndexOf(F);
                            if (Fireworks[FwC].FromMan != -1)
                            {
                                Fireworks[FwC].WorldPosition = CarrumMen[Fireworks[FwC].FromMan].Position;
                            }
                            // Project uses the camera matrices with an identity world; only a
                            // projected depth under 1 updates the stored screen position,
                            // otherwise the sprite is drawn where it was last placed. Writing
                            // F.ScreenPosition inside foreach compiles only because Firework is a
                            // class, so the change persists in the list.
                            Vector3 WtoS = GraphicsDevice.Viewport.Project(F.WorldPosition, Camera.Projection, Camera.View, Matrix.Identity);
                            if (WtoS.Z < 1.0f)
                            {
                                F.ScreenPosition.X = WtoS.X;
                                F.ScreenPosition.Y = WtoS.Y;
                            }
                            spriteBatch.Draw(F.Sprite, F.ScreenPosition, null, new Color(F.CurrentColour), F.Rotation, new Vector2(64, 64), F.Zoom, SpriteEffects.None, 0.0f);
                        }
                        // Sparklers follow the same projection rule but are never attached to a
                        // piece.
                        foreach (RomanCandle RC in Sparklers)
                        {
                            Vector3 WtoS = GraphicsDevice.Viewport.Project(RC.WorldPosition, Camera.Projection, Camera.View, Matrix.Identity);
                            if (WtoS.Z < 1.0f)
                            {
                                RC.ScreenPosition.X = WtoS.X;
                                RC.ScreenPosition.Y = WtoS.Y;
                            }
                            spriteBatch.Draw(RC.Sprite, RC.ScreenPosition, null, new Color(RC.CurrentColour), RC.Rotation, new Vector2(64, 64), RC.Zoom, SpriteEffects.None, 0.0f);
                        }
                    }
                    spriteBatch.End();

                }

                // The main menu panel shows only while no message is queued and the last real
                // control input was under 15 seconds ago, so after 15 idle seconds the menu hides
                // and the scene behind stays visible.
                if (MainMenuMode == true && Messages.Count < 1 && System.DateTime.Now - LastTrueControlInput < new TimeSpan(0, 0, 15))
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                    // The menu backdrop is stretched over the title-safe area, not the full
                    // viewport.
                    spriteBatch.Draw(Mainmenu, graphics.GraphicsDevice.Viewport.TitleSafeArea, Color.White);
                    foreach (Menu MItem in MainMenu)
                    {
                        // The selected item uses its active sprite and position and also shows its
                        // description at (240, 310) and its icon at (320, 420); other items use
                        // the inactive sprite with gray titles. Titles and descriptions get
                        // 2-pixel black shadows.
                        if (MainMenuIndex == MainMenu.IndexOf(MItem))
                        {
                            spriteBatch.Draw(MItem.ActiveSprite, MItem.ActivePosition, Color.White);
                            spriteBatch.DrawString(Text1, MItem.Title, MItem.ActivePosition + new Vector2(12, 12), Color.Black);
                            spriteBatch.DrawString(Text1, MItem.Title, MItem.ActivePosition + new Vector2(10, 10), Color.White);
                            spriteBatch.DrawString(Text1, MItem.Description, new Vector2(242, 312), Color.Black);
                            spriteBatch.DrawString(Text1, MItem.Description, new Vector2(240, 310), Color.White);
                            spriteBatch.Draw(MItem.Icon, new Vector2(320, 420), Color.White);
                        }
                        if (MainMenuIndex != MainMenu.IndexOf(MItem))
                        {
                            spriteBatch.Draw(MItem.InactiveSprite, MItem.InactivePosition, Color.White);
                            spriteBatch.DrawString(Text1, MItem.Title, MItem.InactivePosition + new Vector2(12, 12), Color.Black);
                            spriteBatch.DrawString(Text1, MItem.Title, MItem.InactivePosition + new Vector2(10, 10), Color.Gray);
                        }
                        
                    }

                    if (Guide.IsTrialMode==true)
                    {
                        // Both the trial text and the stats block are anchored 10 right and 70
                        // below the active position of the second-to-last menu item, so MainMenu
                        // needs at least two entries.
                        Vector2 preDrawAt = MainMenu[MainMenu.Count - 2].ActivePosition + new Vector2(10, 70);
                        spriteBatch.DrawString(Text1, "Unlock the full game\nto see your progress\nand bonuses!", preDrawAt + new Vector2(2, 2), Color.Black);
                        spriteBatch.DrawString(Text1, "Unlock the full game\nto see your progress\nand bonuses!", preDrawAt, Color.Yellow);
                    }

                    if (Guide.IsTrialMode == false)
                    {

                        Vector2 drawAt = MainMenu[MainMenu.Count - 2].ActivePosition + new Vector2(10, 70);
                        spriteBatch.DrawString(Text1, "Played:", drawAt + new Vector2(2, 2), Color.Black);
                        spriteBatch.DrawString(Text1, Convert.ToString(GameOptions.TotalGamesPlayed), drawAt + new Vector2(142, 2), Color.Black);
                        spriteBatch.DrawString(Text1, "Played:", drawAt, Color.White);
                        spriteBatch.DrawString(Text1, Convert.ToString(GameOptions.TotalGamesPlayed), drawAt + new Vector2(140, 0), Color.White);

                        int WinPC = 0;
                        float WinPCf = 0.0f;

                        try
                        {
                             // Wins over games played, times 100, truncated to int: 7 wins in 20
                             // games gives 35%, while 1 win in 150 gives 0.67, which truncates to
                             // 0 and shows "--" below.
                             WinPCf = ((float)GameOptions.TotalWins / (float)GameOptions.TotalGamesPlayed) * 100;
                        }
                        catch
                        {
                            WinPCf = 0.0f;
                        }

                        WinPC = (int)WinPCf;

                        // A percentage of at least 1 is drawn 190 right and 15 down from the
                        // Played line; anything under 1 shows "--" in the same place.
                        if (WinPC > 0)
                        {
                            spriteBatch.DrawString(Text1, Convert.ToString(WinPC) + "%", drawAt + new Vector2(192, 17), Color.Black);
                            spriteBatch.DrawString(Text1, Convert.ToString(WinPC) + "%", drawAt + new Vector2(190, 15), Color.White);
                        }

                        if (WinPC < 1)
                        {
                            spriteBatch.DrawString(Text1, "--", drawAt + new Vector2(192, 17), Color.Black);
                            spriteBatch.DrawString(Text1, "--", drawAt + new Vector2(190, 15), Color.White);
                        }

                        // Rows step down 30 pixels: Played, Won, then the Bonuses heading.
                        drawAt += new Vector2(0, 30);
                        spriteBatch.DrawString(Text1, "Won:", drawAt + new Vector2(2, 2), Color.Black);
                        spriteBatch.DrawString(Text1, Convert.ToString(GameOptions.TotalWins), drawAt + new Vector2(142, 2), Color.Black);
                        spriteBatch.DrawString(Text1, "Won:", drawAt, Color.White);
                        spriteBatch.DrawString(Text1, Convert.ToString(GameOptions.TotalWins), drawAt + new Vector2(140, 0), Color.White);
                        drawAt += new Vector2(0, 30);
                        spriteBatch.DrawString(Text1, "Bonuses:      ", drawAt, Color.Black);
                        spriteBatch.DrawString(Text1, "Bonuses:      ", drawAt, Color.White);
                        drawAt += new Vector2(0, 30);


                        // Each bonus label is yellow when earned and gray otherwise, drawn over a
                        // black copy at the same spot.
                        Color BonusC = Color.Gray;
                        if (GameOptions.PerfectGame == true)
                        {
                            BonusC = Color.Yellow;
                        }
                        spriteBatch.DrawString(Text2, "Perfect Game", drawAt, Color.Black);
                        spriteBatch.DrawString(Text2, "Perfect Game", drawAt, BonusC);

                        // The first column holds four labels 25 pixels apart, so after the fourth
                        // the pen is 75 below the first.
                        drawAt += new Vector2(0, 25);
                        BonusC = Color.Gray;
                        if (GameOptions.PointsWhiteWash == true)
                        {
                            BonusC = Color.Yellow;
                        }
                        spriteBatch.DrawString(Text2, "Whitewash   ", drawAt, Color.Black);
                        spriteBatch.DrawString(Text2, "Whitewash   ", drawAt, BonusC);

                        drawAt += new Vector2(0, 25);
                        BonusC = Color.Gray;
                        if (GameOptions.Pot2Men == true)
                        {
                            BonusC = Color.Yellow;
                        }
                        spriteBatch.DrawString(Text2, "Pot 2 men   ", drawAt, Color.Black);
                        spriteBatch.DrawString(Text2, "Pot 2 men   ", drawAt, BonusC);

                        drawAt += new Vector2(0, 25);
                        BonusC = Color.Gray;
                        if (GameOptions.PotFromBreak == true)
                        {
                            BonusC = Color.Yellow;
                        }
                        spriteBatch.DrawString(Text2, "Pot from break", drawAt, Color.Black);
                        spriteBatch.DrawString(Text2, "Pot from break", drawAt, BonusC);
                        // Moving by (180, −75) returns to the first label's row in a second column
                        // 180 pixels right; its four labels use the same 25-pixel spacing.
                        drawAt += new Vector2(180, -75);

                        BonusC = Color.Gray;
                        if (GameOptions.Win10Games == true)
                        {
                            BonusC = Color.Yellow;
                        }
                        spriteBatch.DrawString(Text2, "Win 10", drawAt, Color.Black);
                        spriteBatch.DrawString(Text2, "Win 10", drawAt, BonusC);

                        drawAt += new Vector2(0, 25);
                        BonusC = Color.Gray;
                        if (GameOptions.Play50Games == true)
                        {
                            BonusC = Color.Yellow;
                        }
                        spriteBatch.DrawString(Text2, "Play 50", drawAt, Color.Black);
                        spriteBatch.DrawString(Text2, "Play 50", drawAt, BonusC);

                        drawAt += new Vector2(0, 25);
                        BonusC = Color.Gray;
                        if (GameOptions.Win50Games == true)
                        {
                            BonusC = Color.Yellow;
                        }
                        spriteBatch.DrawString(Text2, "Win 50", drawAt, Color.Black);
                        spriteBatch.DrawString(Text2, "Win 50", drawAt, BonusC);

                        drawAt += new Vector2(0, 25);
                        BonusC = Color.Gray;
                        if (GameOptions.OnlineWin == true)
                        {
                            BonusC = Color.Yellow;
                        }
                        spriteBatch.DrawString(Text2, "Win online", drawAt, Color.Black);
                        spriteBatch.DrawString(Text2, "Win online", drawAt, BonusC);

                        // Moving by (−180, 30) returns to the left column 30 pixels below the
                        // fourth row, which is 105 below the first label.
                        drawAt += new Vector2(-180, 30);

                        // Later checks override earlier ones, so the highest tier earned is shown:
                        // Gold beats Silver beats Bronze, and none leaves "Not set!".
                        string thisBonus = "Not set!";
                        if (GameOptions.TimeBronze == true)
                        {
                            thisBonus = "Bronze";
                        }
                        if (GameOptions.TimeSilver == true)
                        {
                            thisBonus = "Silver";
                        }
                        if (GameOptions.TimeGold == true)
                        {
                            thisBonus = "Gold";
                        }

                        spriteBatch.DrawString(Text2, "Time Attack :" + thisBonus, drawAt + new Vector2(2, 2), Color.Black);
                        spriteBatch.DrawString(Text2, "Time Attack :" + thisBonus, drawAt, Color.White);
                    }
                    spriteBatch.End();
                }

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                // The choice dialog draws only while GettingChoice is set and CurrentChoiceIndex
                // is not negative; the index test keeps Choices from being read at −1.
                if (GettingChoice == true & CurrentChoiceIndex > -1)
                {
                    DrawOptionBox(Choices[CurrentChoiceIndex]);
                }
                spriteBatch.End();

            }


            // The lobby, host list and options panels draw whenever the how-to-play screen is off,
            // title screen included, and several can stack if their flags are set together; they
            // lie above the scene and below the title image.
            if (HowToPlay == false)
            {
                if (CurrentGame.LobbyMode == true)
                {
                    // The panels share one layout: the background stretched over Box, border
                    // sprites stamped one pixel step at a time along each side (Edges 2 top, 3
                    // bottom, 0 left, 1 right), then corner sprites. A 600-pixel-wide box needs
                    // 1,200 draws for its top and bottom edges alone.
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                    spriteBatch.Draw(Lobby.Background, Lobby.Box, Color.White);
                    for (float X = Lobby.Box.X; X < Lobby.Box.X + Lobby.Box.Width; X++)
                    {
                        spriteBatch.Draw(Lobby.Edges[2], new Vector2(X, Lobby.Box.Y), Color.White);
                        spriteBatch.Draw(Lobby.Edges[3], new Vector2(X, Lobby.Box.Y + Lobby.Box.Height), Color.White);
                    }
                    for (float Y = Lobby.Box.Y; Y < Lobby.Box.Y + Lobby.Box.Height; Y++)
                    {
                        spriteBatch.Draw(Lobby.Edges[0], new Vector2(Lobby.Box.X, Y), Color.White);
                        spriteBatch.Draw(Lobby.Edges[1], new Vector2(Lobby.Box.X + Lobby.Box.Width, Y), Color.White);
                    }
                    // Corners[0] is drawn into the whole Box rectangle, while the other three are
                    // placed with their top-left at the remaining corners: 1 top right, 3 bottom
                    // right, 2 bottom left.
                    spriteBatch.Draw(Lobby.Corners[0], Lobby.Box, Color.White);
                    spriteBatch.Draw(Lobby.Corners[3], new Vector2(Lobby.Box.X + Lobby.Box.Width, Lobby.Box.Y + Lobby.Box.Height), Color.White);
                    spriteBatch.Draw(Lobby.Corners[1], new Vector2(Lobby.Box.X + Lobby.Box.Width, Lobby.Box.Y), Color.White);
                    spriteBatch.Draw(Lobby.Corners[2], new Vector2(Lobby.Box.X, Lobby.Box.Y + Lobby.Box.Height), Color.White);




                    spriteBatch.DrawString(Text1, Lobby.Title, new Vector2(Lobby.Box.X + 20, Lobby.Box.Y + 20), Color.Black);
                    spriteBatch.DrawString(Text1, Lobby.Title, new Vector2(Lobby.Box.X + 18, Lobby.Box.Y + 18), Color.White);
                    // The first lobby row sits at Box.Y + 38 + RowSpacing; each titled row adds
                    // one RowSpacing, and rows with a null title are skipped without taking a
                    // line.
                    int RowY = Lobby.Box.Y + 38;
                    int RowX = Lobby.Box.X + 18;
                    int RowC = 1;
                    RowY += RowC * Lobby.RowSpacing;
                    foreach (OptionRow OR in Lobby.Rows)
                    {
                        if (OR.RowTitle != null)
                        {
                            Color RColour = Color.Gray;
                            if (Lobby.CurrentRow == Lobby.Rows.IndexOf(OR))
                            {
                                RColour = Color.White;
                            }
                            // The row backdrop starts a third of the way across plus the 18-pixel
                            // margin and spans Width / 1.7; the option text is centered on Width /
                            // 1.6. For Box.X = 100 and width 900, the backdrop starts at 418 and
                            // is 529 wide, and the option centers at 680.
                            Rectangle RTitle = new Rectangle(RowX + Lobby.Box.Width / 3, RowY, (int)(Lobby.Box.Width / 1.7), Lobby.RowSpacing - 2);
                            spriteBatch.Draw(Lobby.RowBackdrop, RTitle, RColour);
                            spriteBatch.DrawString(Text1, OR.RowTitle, new Vector2(RowX + 8, RowY), Color.Black);
                            spriteBatch.DrawString(Text1, OR.RowTitle, new Vector2(RowX + 10, RowY + 2), Color.White);
                            // The row icon is right-aligned against the left edge of the backdrop.
                            spriteBatch.Draw(OR.Icon, new Vector2(RTitle.X - OR.Icon.Width, RTitle.Y), Color.White);
                            int Center = (int)(Text1.MeasureString(OR.RowOptions[OR.OptionSetting]).X / 2);
                            spriteBatch.DrawString(Text1, OR.RowOptions[OR.OptionSetting], new Vector2(RowX + (int)(Lobby.Box.Width / 1.6) - Center, RowY + 2), Color.White);
                            RowC++;
                            RowY = Lobby.Box.Y + 38;
                            RowY += RowC * Lobby.RowSpacing;
                        }
                    }
                    // With no games played one line is skipped and a notice drawn; otherwise a
                    // yellow header row is followed by one line per player, 35 pixels apart.
                    if (NetScores.Played == 0)
                    {
                        RowC++;
                        RowY = Lobby.Box.Y + 38;
                        RowY += RowC * Lobby.RowSpacing;

                        spriteBatch.DrawString(Text1, "No games played in this session", new Vector2(Lobby.Box.X + 20, RowY + 2), Color.White);
                    }
                    if (NetScores.Played > 0)
                    {
                        RowC++;
                        RowY = Lobby.Box.Y + 38;
                        RowY += RowC * Lobby.RowSpacing;
                        spriteBatch.DrawString(Text1, "Player", new Vector2(Lobby.Box.X + 322, RowY + 4), Color.Black);
                        spriteBatch.DrawString(Text1, "Played", new Vector2(Lobby.Box.X + 522, RowY + 4), Color.Black);
                        spriteBatch.DrawString(Text1, "Won", new Vector2(Lobby.Box.X + 722, RowY + 4), Color.Black);
                        spriteBatch.DrawString(Text1, "Player", new Vector2(Lobby.Box.X + 320, RowY + 2), Color.Yellow);
                        spriteBatch.DrawString(Text1, "Played", new Vector2(Lobby.Box.X + 520, RowY + 2), Color.Yellow);
                        spriteBatch.DrawString(Text1, "Won", new Vector2(Lobby.Box.X + 720, RowY + 2), Color.Yellow);
                        RowC++;
                        RowY += 35;
                        // The loop runs over Players.Count and reads NetScores.PlayerName and
                        // PlayerWon at the same indexes, so those arrays must hold at least that
                        // many entries; the Played column shows the shared session total on every
                        // line.
                        for (int PlayerC = 0; PlayerC < Players.Count; PlayerC++)
                        {


                            spriteBatch.DrawString(Text1, NetScores.PlayerName[PlayerC], new Vector2(Lobby.Box.X + 322, RowY + 4), Color.Black);
                            spriteBatch.DrawString(Text1, NetScores.PlayerName[PlayerC], new Vector2(Lobby.Box.X + 320, RowY + 2), Color.Yellow);

                            spriteBatch.DrawString(Text1, Convert.ToString(NetScores.Played), new Vector2(Lobby.Box.X + 522, RowY + 4), Color.Black);
                            spriteBatch.DrawString(Text1, Convert.ToString(NetScores.PlayerWon[PlayerC]), new Vector2(Lobby.Box.X + 722, RowY + 4), Color.Black);

                            spriteBatch.DrawString(Text1, Convert.ToString(NetScores.Played), new Vector2(Lobby.Box.X + 520, RowY + 2), Color.White);
                            spriteBatch.DrawString(Text1, Convert.ToString(NetScores.PlayerWon[PlayerC]), new Vector2(Lobby.Box.X + 720, RowY + 2), Color.White);

                            RowC++;
                            RowY += 35;
                        }
                     }
                
                    // The selected row's description, if any, is drawn two thirds of the way down
                    // the box, and the button strip is placed flush with the box's bottom-right
                    // corner.
                    if (Lobby.Rows[Lobby.CurrentRow].RowDescription != null)
                    {
                        spriteBatch.DrawString(Text1, Lobby.Rows[Lobby.CurrentRow].RowDescription, new Vector2(Lobby.Box.X + 24, Lobby.Box.Y + (int)(Lobby.Box.Height / 1.5)), Color.White);
                    }
                    spriteBatch.Draw(Lobby.ButtonStrip, new Vector2(Lobby.Box.Right - Lobby.ButtonStrip.Width, Lobby.Box.Bottom - Lobby.ButtonStrip.Height), Color.White);
                    spriteBatch.End();
                }


                // The host list uses the same panel layout with blue rows and a white selected
                // row; unlike the lobby it has no row icons and draws every row.
                if (CurrentGame.ChoosingGame == true)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                    spriteBatch.Draw(NetHosts.Background, NetHosts.Box, Color.White);
                    for (float X = NetHosts.Box.X; X < NetHosts.Box.X + NetHosts.Box.Width; X++)
                    {
                        spriteBatch.Draw(NetHosts.Edges[2], new Vector2(X, NetHosts.Box.Y), Color.White);
                        spriteBatch.Draw(NetHosts.Edges[3], new Vector2(X, NetHosts.Box.Y + NetHosts.Box.Height), Color.White);
                    }
                    for (float Y = NetHosts.Box.Y; Y < NetHosts.Box.Y + NetHosts.Box.Height; Y++)
                    {
                        spriteBatch.Draw(NetHosts.Edges[0], new Vector2(NetHosts.Box.X, Y), Color.White);
                        spriteBatch.Draw(NetHosts.Edges[1], new Vector2(NetHosts.Box.X + NetHosts.Box.Width, Y), Color.White);
                    }
                    spriteBatch.Draw(NetHosts.Corners[0], NetHosts.Box, Color.White);
                    spriteBatch.Draw(NetHosts.Corners[3], new Vector2(NetHosts.Box.X + NetHosts.Box.Width, NetHosts.Box.Y + NetHosts.Box.Height), Color.White);
                    spriteBatch.Draw(NetHosts.Corners[1], new Vector2(NetHosts.Box.X + NetHosts.Box.Width, NetHosts.Box.Y), Color.White);
                    spriteBatch.Draw(NetHosts.Corners[2], new Vector2(NetHosts.Box.X, NetHosts.Box.Y + NetHosts.Box.Height), Color.White);
                    spriteBatch.DrawString(Text1, NetHosts.Title, new Vector2(NetHosts.Box.X + 20, NetHosts.Box.Y + 20), Color.Black);
                    spriteBatch.DrawString(Text1, NetHosts.Title, new Vector2(NetHosts.Box.X + 18, NetHosts.Box.Y + 18), Color.White);
                    int RowY = NetHosts.Box.Y + 40;
                    int RowX = NetHosts.Box.X + 10;
                    // Row n (from 0) sits at Y + 40 + (2 + n) × RowSpacing, so with a spacing of 30
                    // the first two rows land at Y + 100 and Y + 130.
                    int RowC = 2;
                    RowY += RowC * NetHosts.RowSpacing;
                    foreach (OptionRow OR in NetHosts.Rows)
                    {
                        Color RColour = Color.Blue;
                        if (NetHosts.CurrentRow == NetHosts.Rows.IndexOf(OR))
                        {
                            RColour = Color.White;
                        }

                        Rectangle RTitle = new Rectangle(RowX + NetHosts.Box.Width / 3, RowY, (int)(NetHosts.Box.Width / 1.7), NetHosts.RowSpacing - 2);
                        spriteBatch.Draw(NetHosts.RowBackdrop, RTitle, RColour);
                        spriteBatch.DrawString(Text1, OR.RowTitle, new Vector2(RowX + 8, RowY), Color.Black);
                        spriteBatch.DrawString(Text1, OR.RowTitle, new Vector2(RowX + 10, RowY + 2), Color.White);
                        int Center = (int)(Text1.MeasureString(OR.RowOptions[OR.OptionSetting]).X / 2);
                        spriteBatch.DrawString(Text1, OR.RowOptions[OR.OptionSetting], new Vector2(RowX + (int)(NetHosts.Box.Width / 1.6) - Center, RowY + 2), Color.White);
                        RowC++;
                        RowY = NetHosts.Box.Y + 40;
                        RowY += RowC * NetHosts.RowSpacing;

                    }
                    spriteBatch.DrawString(Text1, NetHosts.Rows[NetHosts.CurrentRow].RowDescription, new Vector2(NetHosts.Box.X + 24, NetHosts.Box.Y + (int)(NetHosts.Box.Height / 1.5)), Color.White);
                    spriteBatch.Draw(NetHosts.ButtonStrip, new Vector2(NetHosts.Box.Right - NetHosts.ButtonStrip.Width, NetHosts.Box.Bottom - NetHosts.ButtonStrip.Height), Color.White);
                    spriteBatch.End();
                }

                // Only OptionsScreen[0] is drawn; its rows start at Box.Y + 10 + 2 × RowSpacing,
                // so with a spacing of 30 the first row is at Box.Y + 70. The button strip is
                // drawn before the title here.
                if (OptsScreen == true)
                {

                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                    spriteBatch.Draw(OptionsScreen[0].Background, OptionsScreen[0].Box, Color.White);
                    for (float X = OptionsScreen[0].Box.X; X < OptionsScreen[0].Box.X + OptionsScreen[0].Box.Width; X++)
                    {
                        spriteBatch.Draw(OptionsScreen[0].Edges[2], new Vector2(X, OptionsScreen[0].Box.Y), Color.White);
                        spriteBatch.Draw(OptionsScreen[0].Edges[3], new Vector2(X, OptionsScreen[0].Box.Y + OptionsScreen[0].Box.Height), Color.White);
                    }
                    for (float Y = OptionsScreen[0].Box.Y; Y < OptionsScreen[0].Box.Y + OptionsScreen[0].Box.Height; Y++)
                    {
                        spriteBatch.Draw(OptionsScreen[0].Edges[0], new Vector2(OptionsScreen[0].Box.X, Y), Color.White);
                        spriteBatch.Draw(OptionsScreen[0].Edges[1], new Vector2(OptionsScreen[0].Box.X + OptionsScreen[0].Box.Width, Y), Color.White);
                    }
                    spriteBatch.Draw(OptionsScreen[0].Corners[0], OptionsScreen[0].Box, Color.White);
                    spriteBatch.Draw(OptionsScreen[0].Corners[3], new Vector2(OptionsScreen[0].Box.X + OptionsScreen[0].Box.Width, OptionsScreen[0].Box.Y + OptionsScreen[0].Box.Height), Color.White);
                    spriteBatch.Draw(OptionsScreen[0].Corners[1], new Vector2(OptionsScreen[0].Box.X + OptionsScreen[0].Box.Width, OptionsScreen[0].Box.Y), Color.White);
                    spriteBatch.Draw(OptionsScreen[0].Corners[2], new Vector2(OptionsScreen[0].Box.X, OptionsScreen[0].Box.Y + OptionsScreen[0].Box.Height), Color.White);
                    spriteBatch.Draw(OptionsScreen[0].ButtonStrip, new Vector2(OptionsScreen[0].Box.X + OptionsScreen[0].Box.Width - OptionsScreen[0].ButtonStrip.Width, OptionsScreen[0].Box.Y + OptionsScreen[0].Box.Height - OptionsScreen[0].ButtonStrip.Height), Color.White);
                    spriteBatch.DrawString(Text1, OptionsScreen[0].Title, new Vector2(OptionsScreen[0].Box.X + 20, OptionsScreen[0].Box.Y + 20), Color.Black);
                    spriteBatch.DrawString(Text1, OptionsScreen[0].Title, new Vector2(OptionsScreen[0].Box.X + 18, OptionsScreen[0].Box.Y + 18), Color.White);
                    int RowY = OptionsScreen[0].Box.Y + 10;
                    int RowX = OptionsScreen[0].Box.X + 10;
                    int RowC = 2;
                    RowY += RowC * OptionsScreen[0].RowSpacing;
                    foreach (OptionRow OR in OptionsScreen[0].Rows)
                    {
                        Color RColour = Color.Blue;
                        if (OptionsScreen[0].CurrentRow == OptionsScreen[0].Rows.IndexOf(OR))
                        {
                            RColour = Color.White;
                        }

                        Rectangle RTitle = new Rectangle(RowX + OptionsScreen[0].Box.Width / 3, RowY, (int)(OptionsScreen[0].Box.Width / 1.7), OptionsScreen[0].RowSpacing - 2);
                        spriteBatch.Draw(OptionsScreen[0].RowBackdrop, RTitle, RColour);
                        spriteBatch.DrawString(Text1, OR.RowTitle, new Vector2(RowX + 8, RowY), Color.Black);
                        spriteBatch.DrawString(Text1, OR.RowTitle, new Vector2(RowX + 10, RowY + 2), Color.White);
                        int Center = (int)(Text1.MeasureString(OR.RowOptions[OR.OptionSetting]).X / 2);
                        spriteBatch.DrawString(Text1, OR.RowOptions[OR.OptionSetting], new Vector2(RowX + (int)(OptionsScreen[0].Box.Width / 1.6) - Center, RowY + 2), Color.White);
                        RowC++;
                        RowY = OptionsScreen[0].Box.Y + 10;
                        RowY += RowC * OptionsScreen[0].RowSpacing;

                    }
                    spriteBatch.DrawString(Text1, OptionsScreen[0].Rows[OptionsScreen[0].CurrentRow].RowDescription, new Vector2(OptionsScreen[0].Box.X + 24, OptionsScreen[0].Box.Y + (int)(OptionsScreen[0].Box.Height / 1.5)), Color.White);
                    spriteBatch.End();
                }
            }

            // The title image is stretched over the title-safe area, then each animated man is
            // drawn with its origin at the sprite's center, so Position marks the center rather
            // than the top-left corner.
            if (TitleMode == true && HowToPlay == false)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                spriteBatch.Draw(TitleScreen, graphics.GraphicsDevice.Viewport.TitleSafeArea, Color.White);
                foreach (Man2d M in TitleAnimMen)
                {
                    Rectangle Dest = new Rectangle((int)M.Position.X, (int)M.Position.Y, M.Sprite.Width, M.Sprite.Height);

                    spriteBatch.Draw(M.Sprite, Dest, null, Color.White, 0, new Vector2(M.Sprite.Width / 2, M.Sprite.Height / 2), SpriteEffects.None, 0);
                }
                spriteBatch.End();
            }
                 

            // The current how-to-play page fills the whole viewport; HTPBlend goes into all four
            // color channels, so lowering it darkens and fades the page together.
            if (HowToPlay == true)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                spriteBatch.Draw(HowToPlayScreens[CurrentHowToPlayScreen], new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height), new Color(HTPBlend, HTPBlend, HTPBlend, HTPBlend));
                spriteBatch.End();
            }

            // Only the last message in the list is drawn each frame.
            if (Messages.Count > 0)
            {
                MsgDraw(Messages[Messages.Count - 1]);
            }

            // Only the first bonus in BonusList is shown; the bar is centered on the preferred
            // back-buffer width and raised two bar heights above the title-safe bottom, with text
            // 102 right and 20 down inside it.
            if (BonusList.Count > 0)
            {
                int BonusX = graphics.PreferredBackBufferWidth / 2 - BonusBar.Width / 2;
                int BonusY = GraphicsDevice.Viewport.TitleSafeArea.Bottom - BonusBar.Height * 2;
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                spriteBatch.Draw(BonusBar, new Vector2(BonusX, BonusY), BonusList[0].DisplayColour);
                spriteBatch.DrawString(Text1, BonusList[0].BonusMessage, new Vector2(BonusX + 102, BonusY + 20), BonusList[0].DisplayColour);
                spriteBatch.End();

            }

            // In trial mode the nag screen shows during seconds 35 to 45 of every minute by the
            // system clock, 11 seconds per minute, and not while a new song banner is up.
            if (Guide.IsTrialMode == true && NewSong == false)
            {
                if (System.DateTime.Now.Second > 34)
                {
                    if (System.DateTime.Now.Second < 46)
                    {
                        spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                        DrawNagScreen();
                        spriteBatch.End();
                    }
                }
            }


            // A second trial prompt shows during seconds 5 to 15 of each minute, so it never
            // overlaps the nag screen; it too stays hidden while NewSong is set.
            if (Guide.IsTrialMode == true && NewSong == false)
            {
                if (System.DateTime.Now.Second > 4)
                {
                    if (System.DateTime.Now.Second < 16)
                    {
                        spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                        // The prompt is drawn yellow over a black copy shifted 2 pixels right and
                        // down, placed relative to the A button position.
                        spriteBatch.DrawString(Text1, "Rate your Community Games at http://xblcg.info", AButtonScreenPos + new Vector2(232, 42), Color.Black);
                        spriteBatch.DrawString(Text1, "Rate your Community Games at http://xblcg.info", AButtonScreenPos + new Vector2(230, 40), Color.Yellow);
                        spriteBatch.End();
                    }
                }
            }

            // base.Draw lets the framework draw any registered drawable components, which
            // therefore appear above everything drawn here.
            base.Draw(gameTime);
        }
    }
}
