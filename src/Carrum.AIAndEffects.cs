/*
 * Runs the computer player's turn in this carrom-style game, and drives the title screen and the
 * particle effects drawn over play. AITurn shares the piece list CarrumMen, the Players array and
 * the random source Rnd1 with the rest of the class. It places the striker with random offsets
 * along the baseline, looks for a piece to aim at, stores that point in AimPoint and sets
 * AIPlayerChoiceMade. Once the AIWaitUntil delay has passed, it gives the striker its velocity.
 * HandleTitleMode, by contrast, compares each pad with its state from the previous call. The
 * Invoke methods only append new particles to the Fireworks, Fireworks2D and Sparklers lists.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;

namespace Carrum
{
	public partial class Carrum : Microsoft.Xna.Framework.Game
	{
        /// <summary>
        /// Works out and takes one AI shot across several calls. The call that makes the choice
        /// also pushes AIWaitUntil four seconds ahead. The velocity is only applied on a later
        /// call, once that time has passed, so the shot follows the choice by at least four
        /// seconds.
        /// </summary>
        protected void AITurn(Player AIPlayer)
        {
            // The whole turn, including the shot, is held back while any message is still queued.
            if (Messages.Count < 1)
            {
                ReplayAvailable = false;
                bool registered = false;
                // Type 3 marks the striker. If the list held more than one, the last one would be
                // the one moved and fired.
                for (int i = 0; i < CarrumMen.Count; i++)
                {
                    if (CarrumMen[i].Type == 3)
                    { PlayerStrikerIndex = i; }
                }

                // The choice is made once: AIPlayerChoiceMade stays set until other code clears
                // it, so later calls only wait for AIWaitUntil to pass and then shoot.
                if (!AIPlayer.AIPlayerChoiceMade)
                {
                    if (AIWaitUntil < DateTime.Now)
                    {
                        AIWaitUntil = DateTime.Now + new TimeSpan(0, 0, 4);
                        // Retries random placements until the striker overlaps no other piece. If
                        // every offset collides, it gives up after 1000 tries and keeps the last.
                        int tries = 0;
                        while (!registered && tries++ < 1000)
                        {
                            Vector3 Default = AIPlayer.StrikerDefaultPosition;
                            Vector3 vdirection = Vector3.Zero;
                            int rndmod = Rnd1.Next(50);
                            // Sides 0 and 2 slide the striker along X, and sides 1 and 3 slide it
                            // along Z. Any other TableSide value leaves the step at zero, so every
                            // try lands on the default position.
                            if (AIPlayer.TableSide == 0 || AIPlayer.TableSide == 2)
                            { vdirection = new Vector3(5, 0, 0); }
                            if (AIPlayer.TableSide == 1 || AIPlayer.TableSide == 3)
                            { vdirection = new Vector3(0, 0, 5); }
                            // Next(18) gives 0 to 17, so the multiplier runs from 9 down to -8.
                            // With the step of 5, the striker lands between -40 and +45 units from
                            // its default spot along its axis.
                            rndmod = 9 - Rnd1.Next(18);
                            vdirection *= rndmod;
                            Default += vdirection;
                            CarrumMen[PlayerStrikerIndex].Position = Default;
                            // A placement counts as good unless the loop below finds an overlap
                            // with some non-striker piece.
                            registered = true;

                            foreach (CarrumMan CarrumMan in CarrumMen)
                            {
                                if (CarrumMan.Type != 3)
                                {
                                    if (CarrumMen[PlayerStrikerIndex].Colliding(CarrumMan))
                                    {
                                        registered = false;
                                    }
                                }
                            }
                        }

                        int TargetCarrumMan = -1;

                        Vector3 FinalDirection = Vector3.Zero;
                        bool IsTargeted = false;
                        int Counter = 0;

                        // In this method a target is only chosen for game types 1 and 2. For any
                        // other type AIPlayerChoiceMade is not set here, so no shot is fired from
                        // here.
                        if (CurrentGame.Type == 1 || CurrentGame.Type == 2)
                        {
                            // Each pass scans every piece once. When none can be potted, the
                            // striker is moved and the scan runs again. The Counter fallback below
                            // forces a choice on the 31st pass, so the loop cannot run forever.
                            while (!IsTargeted)
                            {
                                if (!IsTargeted)
                                {
                                    foreach (CarrumMan CarrumMan in CarrumMen)
                                    {
                                        // A piece qualifies if it has the AI's own colour. A type
                                        // 0 piece also qualifies once the team's Potted count,
                                        // read through Players[AIPlayer.TeamStatus], is above 0 in
                                        // game type 2 or above 8 in game type 1.
                                        if (CarrumMan.Type == AIPlayer.ManColour ||
                                            (CarrumMan.Type == 0 && Players[AIPlayer.TeamStatus].Potted > 0 && CurrentGame.Type == 2) ||
                                            (CarrumMan.Type == 0 && Players[AIPlayer.TeamStatus].Potted > 8 && CurrentGame.Type == 1))
                                        {
                                            // After the first hit, later pieces in the list are
                                            // still visited but ignored. The first pottable piece
                                            // in list order is the one aimed at.
                                            if (!IsTargeted)
                                            {
                                                // A piece is flagged when it lies beyond the
                                                // striker's default line on the same sign. For
                                                // example, if the default Z were -200, a piece at Z
                                                // -220 is skipped and one at Z -150 is kept. Sides 1
                                                // and 3 compare X against the default X shifted by
                                                // -60.
                                                bool isdangerous = false;
                                                if (AIPlayer.TableSide == 1 || AIPlayer.TableSide == 3)
                                                {
                                                    //check not yours
                                                    float posx = AIPlayer.StrikerDefaultPosition.X - 60f;
                                                    if (posx < 0 && CarrumMan.Position.X < posx)
                                                    { isdangerous = true; }
                                                    if (posx > 0 && CarrumMan.Position.X > posx)
                                                    { isdangerous = true; }
                                                }

                                                if (AIPlayer.TableSide == 0 || AIPlayer.TableSide == 2)
                                                {
                                                    //check not yours
                                                    float posz = AIPlayer.StrikerDefaultPosition.Z;
                                                    if (posz < 0 && CarrumMan.Position.Z < posz)
                                                    { isdangerous = true; }
                                                    if (posz > 0 && CarrumMan.Position.Z > posz)
                                                    { isdangerous = true; }
                                                }

                                                if (NoObstruction(CarrumMen[PlayerStrikerIndex], CarrumMan) && !isdangerous)
                                                {
                                                    Vector3 target = Pottable(CarrumMan);
                                                    // Pottable signals "no shot" with Vector3.Zero. Any
                                                    // other result is taken as the aim point itself.
                                                    if (target != Vector3.Zero)
                                                    {
                                                        FinalDirection = target;
                                                        AIPlayer.AimPoint = FinalDirection;
                                                        IsTargeted = true;
                                                        AIPlayer.AIPlayerChoiceMade = true;
                                                    }
                                                    // This index is stored for every clear, non-flagged
                                                    // piece, even when Pottable found no shot. The last
                                                    // such piece becomes the fallback target if nothing
                                                    // is potted within 30 passes.
                                                    TargetCarrumMan = CarrumMen.IndexOf(CarrumMan);
                                                }
                                            }
                                        }
                                    }
                                }

                                if (!IsTargeted)
                                {
                                    // Reached only when no piece was pottable this pass. The
                                    // striker is placed again with a finer step of 2, giving
                                    // offsets from -16 to +18, so the next pass tests new angles.
                                    if (FinalDirection == Vector3.Zero)
                                    {
                                        registered = false;
                                        tries = 0;
                                        while (!registered && tries++ < 1000)
                                        {
                                            Vector3 Default = AIPlayer.StrikerDefaultPosition;
                                            Vector3 vdirection = Vector3.Zero;
                                            int rndmod = Rnd1.Next(50);
                                            if (AIPlayer.TableSide == 0 || AIPlayer.TableSide == 2)
                                            { vdirection = new Vector3(2, 0, 0); }
                                            if (AIPlayer.TableSide == 1 || AIPlayer.TableSide == 3)
                                            { vdirection = new Vector3(0, 0, 2); }
                                            rndmod = 9 - Rnd1.Next(18);
                                            vdirection *= rndmod;
                                            Default += vdirection;
                                            CarrumMen[PlayerStrikerIndex].Position = Default;

                                            registered = true;
                                            foreach (CarrumMan CarrumMan in CarrumMen)
                                            {
                                                if (CarrumMan.Type != 3)
                                                {
                                                    if (CarrumMen[PlayerStrikerIndex].Colliding(CarrumMan))
                                                    { registered = false; }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Counter is checked before it is incremented, so this fallback
                                // fires on the 31st pass (Counter 30) when nothing has been
                                // pottable.
                                if (!IsTargeted && Counter >= 30)
                                {
                                    // With no remembered target, random pieces are drawn and any
                                    // that lies beyond the default line is rejected as above.
                                    // Colour is not checked here, and the striker itself can be
                                    // drawn.
                                    if (TargetCarrumMan == -1)
                                    {
                                        int i = 0;
                                        int maxruns = CarrumMen.Count;
                                        bool looking = true;

                                        while (looking)
                                        {
                                            looking = false;
                                            CarrumMan man = CarrumMen[Rnd1.Next(CarrumMen.Count)];
                                            if (AIPlayer.TableSide == 1 || AIPlayer.TableSide == 3)
                                            {
                                                //check not yours
                                                float posx = AIPlayer.StrikerDefaultPosition.X - 60f;
                                                if (posx < 0 && man.Position.X < posx)
                                                { looking = true; }
                                                if (posx > 0 && man.Position.X > posx)
                                                { looking = true; }
                                            }

                                            if (AIPlayer.TableSide == 0 || AIPlayer.TableSide == 2)
                                            {
                                                //check not yours
                                                float posz = AIPlayer.StrikerDefaultPosition.Z;
                                                if (posz < 0 && man.Position.Z < posz)
                                                { looking = true; }
                                                if (posz > 0 && man.Position.Z > posz)
                                                { looking = true; }
                                            }
                                            if (!looking)
                                            { TargetCarrumMan = CarrumMen.IndexOf(man); }
                                            i++;
                                            // Gives up after CarrumMen.Count + 1 draws, for
                                            // example 20 draws with 19 pieces, and falls through
                                            // to a random point.
                                            if (i > maxruns)
                                            {
                                                TargetCarrumMan = -1;
                                                looking = false;
                                            }
                                        }
                                    }

                                    if (TargetCarrumMan > -1)
                                    {
                                        FinalDirection = CarrumMen[TargetCarrumMan].Position;
                                    }
                                    // Catches the case where the chosen piece is the striker
                                    // itself, since aiming at its own position would give no
                                    // direction.
                                    if (FinalDirection == CarrumMen[PlayerStrikerIndex].Position)
                                    { TargetCarrumMan = -1; }

                                    if (TargetCarrumMan == -1)
                                    {
                                        // Next(-30, 30) returns -30 to 29, so the random aim point
                                        // lies in a 60-unit square around the origin.
                                        FinalDirection = new Vector3(Rnd1.Next(-30, 30), 0, Rnd1.Next(-30, 30));
                                    }
                                    IsTargeted = true;
                                    AIPlayer.AIPlayerChoiceMade = true;
                                    // Adds up to ±0.5 units of jitter on X and Z, so the fallback
                                    // shots do not repeat exactly.
                                    FinalDirection.X += (float)(Rnd1.NextDouble()) - 0.5f;
                                    FinalDirection.Z += (float)(Rnd1.NextDouble()) - 0.5f;

                                    AIPlayer.AimPoint = FinalDirection;
                                }
                                Counter++;
                            }
                        }
                    }
                }
                // This block runs on every call once the delay has passed and a choice exists. It
                // sets PlayerStatus to WaitForMen and gives the striker its velocity.
                if (AIWaitUntil < DateTime.Now)
                {
                    if (AIPlayer.AIPlayerChoiceMade)
                    {
                        AIPlayer.PlayerStatus = WaitForMen;
                        Pocketed = false;
                        // Negating (striker - AimPoint) gives the vector from the striker to the
                        // aim point. It is normalised so that only the random speed below sets the
                        // strength.
                        AIPlayer.InitDirection = -(CarrumMen[PlayerStrikerIndex].Position - AIPlayer.AimPoint);
                        AIPlayer.InitDirection.Normalize();
                        // Next(350) gives 0 to 349, so the shot speed runs from 200 to 549.
                        AIPlayer.InitVelocity = AIPlayer.InitDirection * (200 + Rnd1.Next(350));
                        CarrumMen[PlayerStrikerIndex].Velocity = AIPlayer.InitVelocity;
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per frame on the title screen. It keeps the previous pad states so a press
        /// counts only on the frame A is let go, as in the menus, which would otherwise take the
        /// same press as a choice.
        /// </summary>
        protected void HandleTitleMode()
        {
            // The current states become the previous ones before new states are read. Swapping
            // this order would make every press and release look unchanged.
            L1 = C1;
            L2 = C2;
            L3 = C3;
            L4 = C4;

            C1 = GamePad.GetState(PlayerIndex.One);
            C2 = GamePad.GetState(PlayerIndex.Two);
            C3 = GamePad.GetState(PlayerIndex.Three);
            C4 = GamePad.GetState(PlayerIndex.Four);

            // The timer holds this fixed date until the first call. That call starts a
            // seven-second wait before the animated title pieces appear.
            if (TitleTransitionTimer == new DateTime(2000, 01, 01, 12, 0, 0))
            { TitleTransitionTimer = DateTime.Now + new TimeSpan(0, 0, 7); }

            // Presses only count while the title pieces are shown, and not during the one-second
            // gap between animation cycles.
            if (TitleMenAdded)
            {
                // Each pad is checked in turn. If several release A on the same frame, the last
                // one checked, pad Four before Three and so on, becomes the ActiveController.
                if ((C1.Buttons.A == ButtonState.Released && L1.Buttons.A == ButtonState.Pressed))
                {
                    ActiveController = PlayerIndex.One;
                    TitleMode = false;
                    MainMenuMode = true;
                    SetPresence(GamerPresenceMode.AtMenu);
                }

                if ((C2.Buttons.A == ButtonState.Released && L2.Buttons.A == ButtonState.Pressed))
                {
                    ActiveController = PlayerIndex.Two;
                    TitleMode = false;
                    MainMenuMode = true;
                    SetPresence(GamerPresenceMode.AtMenu);
                }

                if ((C3.Buttons.A == ButtonState.Released && L3.Buttons.A == ButtonState.Pressed))
                {
                    ActiveController = PlayerIndex.Three;
                    TitleMode = false;
                    MainMenuMode = true;
                    SetPresence(GamerPresenceMode.AtMenu);
                }

                if ((C4.Buttons.A == ButtonState.Released && L4.Buttons.A == ButtonState.Pressed))
                {
                    ActiveController = PlayerIndex.Four;
                    TitleMode = false;
                    MainMenuMode = true;
                    SetPresence(GamerPresenceMode.AtMenu);
                }
            }

            // Once a pad has left title mode, this starts the asynchronous storage-device prompt
            // for that pad. The returned handle is kept in result, and a game load is flagged.
            if (TitleMode == false)
            {
                result = Guide.BeginShowStorageDeviceSelector(ActiveController, null, null);
                CurrentGame.LoadGameRequested = true;
                SongFlag = false;
                bloom.Visible = true;
            }

            // Runs on every call after the timer expires. The TitleMenAdded flag limits the
            // texture load and the rebuild of the three pieces to once per cycle.
            if (TitleTransitionTimer < DateTime.Now)
            {
                if (!TitleMenAdded)
                {
                    TitleScreen = Content.Load<Texture2D>("Sprites\\MainTitle");
                    // The third existing piece's position is read before the list is cleared, so
                    // the second new piece starts where it was. TitleAnimMen must hold at least
                    // three pieces at this point.
                    Vector2 LastPosition = TitleAnimMen[2].Position;
                    TitleAnimMen.Clear();
                    Man2d TitleMan = new Man2d();
                    TitleMan.Position = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - 650,
                                                        graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y - 90);

                    //LETS STIR THINGS UP IF THIS IS THE SECOND RUN THROUGH THE MAIN TITLE
                    if (SecondRun)
                    {
                        // On later cycles each piece starts at a random offset from the safe-area
                        // centre: X from -500 to +1999 and Y from -500 to +1199.
                        TitleMan.Position = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X,
                                                            graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y) +
                                                    new Vector2(Rnd1.Next(2500) - 500, Rnd1.Next(1700) - 500);
                    }

                    TitleMan.Friction = GameOptions.Friction;
                    TitleMan.Mass = 3;
                    TitleMan.Sprite = BigWhite;
                    // The collision radius is the sprite width minus 5. The other two pieces read
                    // the first piece's sprite, which is the same BigWhite texture, so all three
                    // radii match.
                    TitleMan.Radius = TitleMan.Sprite.Width - 5;
                    TitleMan.Velocity = new Vector2(1750, 20);

                    //LETS STIR THINGS UP IF THIS IS THE SECOND RUN THROUGH THE MAIN TITLE
                    if (SecondRun)
                    {
                        // 1600 - Next(3200) gives each velocity component a value from -1599 to
                        // +1600, so later cycles scatter in any direction.
                        TitleMan.Velocity = new Vector2(1600 - Rnd1.Next(3200), 1600 - Rnd1.Next(3200));
                    }

                    TitleAnimMen.Add(TitleMan);

                    Man2d TitleMan2 = new Man2d();
                    TitleMan2.Position = LastPosition;

                    //LETS STIR THINGS UP IF THIS IS THE SECOND RUN THROUGH THE MAIN TITLE
                    if (SecondRun)
                    {
                        TitleMan2.Position = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X,
                                                            graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y) +
                                                    new Vector2(Rnd1.Next(2500) - 500, Rnd1.Next(1700) - 500);
                    }

                    TitleMan2.Friction = GameOptions.Friction;
                    TitleMan2.Mass = 3;
                    TitleMan2.Sprite = BigWhite;
                    TitleMan2.Radius = TitleMan.Sprite.Width - 5;
                    TitleMan2.Velocity = Vector2.Zero;

                    //LETS STIR THINGS UP IF THIS IS THE SECOND RUN THROUGH THE MAIN TITLE
                    if (SecondRun)
                    {
                        TitleMan2.Velocity = new Vector2(1600 - Rnd1.Next(3200), 1600 - Rnd1.Next(3200));
                    }

                    TitleAnimMen.Add(TitleMan2);

                    Man2d TitleMan3 = new Man2d();
                    TitleMan3.Position = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - 30,
                                                        graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y + 890);
                    //LETS STIR THINGS UP IF THIS IS THE SECOND RUN THROUGH THE MAIN TITLE
                    if (SecondRun)
                    {
                        TitleMan3.Position = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X,
                                                            graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y) +
                                                    new Vector2(Rnd1.Next(2500) - 500, Rnd1.Next(1700) - 500);
                    }

                    TitleMan3.Friction = GameOptions.Friction;
                    TitleMan3.Mass = 3;
                    TitleMan3.Sprite = BigWhite;
                    TitleMan3.Radius = TitleMan.Sprite.Width - 5;
                    TitleMan3.Velocity = new Vector2(-200, -1750);

                    //LETS STIR THINGS UP IF THIS IS THE SECOND RUN THROUGH THE MAIN TITLE
                    if (SecondRun)
                    {
                        TitleMan3.Velocity = new Vector2(1600 - Rnd1.Next(3200), 1600 - Rnd1.Next(3200));
                    }

                    TitleAnimMen.Add(TitleMan3);
                }

                TitleMenAdded = true;
            }

            // Six seconds after the pieces appear, the cycle resets. The pieces are rebuilt one
            // second later with the random start, which gives a seven-second cycle after the first
            // one.
            if (DateTime.Now - TitleTransitionTimer > new TimeSpan(0, 0, 6))
            {
                TitleMenAdded = false;
                TitleTransitionTimer = DateTime.Now + new TimeSpan(0, 0, 1);
                SecondRun = true;
            }
        }

        /// <summary>
        /// Adds Bursts - 1 fireworks at WorldPos, so a Bursts of 1 or less adds none. Each one
        /// points from WorldPos back toward the world origin.
        /// </summary>
        protected void InvokeFireworks(Texture2D Icon, Vector3 WorldPos, int Bursts)
        {
            Color colour = new Color();

            for (int j = 1; j < Bursts; j++)
            {
                Firework firework = new Firework();
                // Bursts 1 to 6 get their own colours. From the seventh on, the colour is not
                // reset, so it stays LavenderBlush from the sixth.
                if (j == 1)
                { colour = Color.Red; }
                if (j == 2)
                { colour = Color.Yellow; }
                if (j == 3)
                { colour = Color.Green; }
                if (j == 4)
                { colour = Color.Blue; }
                if (j == 5)
                { colour = Color.Cyan; }
                if (j == 6)
                { colour = Color.LavenderBlush; }

                // The three rate values grow with j. The fourth burst, for example, gets four
                // times the first burst's values: 0.000016, 0.0004 and 0.00008.
                firework.Initialise(Icon, WorldPos, 0.000004f * j,
                                    0.000100f * j, 0.000020f * j, colour, -Vector3.Normalize(WorldPos), -1);
                Fireworks.Add(firework);
            }
        }

        /// <summary>
        /// Sparkles at the scoreboard slot of the piece just counted. CurrentPlayer must be 0 to 3:
        /// players 0 and 2 map to team 0, and 1 and 3 to team 1.
        /// </summary>
        protected void InvokeScoreSparkle()
        {
            Vector2 Pos = Vector2.Zero;
            int Team = -1;
            if (CurrentPlayer == 0 || CurrentPlayer == 2)
            { Team = 0; }
            if (CurrentPlayer == 1 || CurrentPlayer == 3)
            { Team = 1; }

            int i = Players[Team].Potted;

            if (Team == 0)
            {
                // Team 0's slots fill from the left, 25 pixels apart. With Potted at 3 the sparkle
                // sits at the bar's X + 62.
                Pos = new Vector2(Players[Team].ActiveScoreBarPosition.X + 12 + (Players[Team].Potted - 1) * 25,
                                Players[Team].ActiveScoreBarPosition.Y);
            }

            if (Team == 1)
            {
                // Team 1's slots fill from the right. With Potted at 3 the sparkle sits at X + 263
                // - 50 = X + 213.
                Pos = new Vector2(Players[Team].ActiveScoreBarPosition.X + 263 - (Players[Team].Potted - 1) * 25,
                                Players[Team].ActiveScoreBarPosition.Y);
            }

            // Six sparks share one origin and differ only in colour and the last vector. Two green
            // ones get a small sideways value in opposite directions, and four get 0.1 on Y.
            Firework2D firework = new Firework2D();
            firework.Initialise(ImpactStars, Pos, -2, 0.000040f, 0.000020f, Color.Green, new Vector2(0.003f, 0.0f));
            Fireworks2D.Add(firework);

            firework = new Firework2D();
            firework.Initialise(ImpactStars, Pos, -2, 0.000040f, 0.000020f, Color.Yellow, new Vector2(0.0f, 0.1f));
            Fireworks2D.Add(firework);

            firework = new Firework2D();
            firework.Initialise(ImpactStars, Pos, -2, 0.000040f, 0.000020f, Color.Blue, new Vector2(0.0f, 0.1f));
            Fireworks2D.Add(firework);

            firework = new Firework2D();
            firework.Initialise(ImpactStars, Pos, -2, 0.000040f, 0.000020f, Color.Green, new Vector2(-0.003f, 0.0f));
            Fireworks2D.Add(firework);

            firework = new Firework2D();
            firework.Initialise(ImpactStars, Pos, -2, 0.000040f, 0.000020f, Color.Yellow, new Vector2(0.0f, 0.1f));
            Fireworks2D.Add(firework);

            firework = new Firework2D();
            firework.Initialise(ImpactStars, Pos, -2, 0.000040f, 0.000020f, Color.Blue, new Vector2(0.0f, 0.1f));
            Fireworks2D.Add(firework);
        }

        /// <summary>
        /// Adds five small sparks at Position that all share the same acceleration, zoom and fade.
        /// Each starts with a Y velocity from -1 to -5, which the +9.8 acceleration on Y works
        /// against.
        /// </summary>
        protected void InvokeSparklers(Vector3 Position)
        {
            RomanCandle sparkle = new RomanCandle();
            sparkle.Sprite = ImpactStars;
            sparkle.WorldPosition = Position;
            sparkle.Acceleration = new Vector3(0, 9.8f, 0);

            // 2 minus a value from 0 up to 3 gives X and Z speeds greater than -1 and at most 2.
            // The spread is uneven and tilted toward positive values.
            sparkle.Velocity = new Vector3(2 - (float)(Rnd1.NextDouble() * 3), (float)(-1 - Rnd1.Next(5)),
                                            2 - (float)(Rnd1.NextDouble() * 3));
            sparkle.RotationRate = 1f;
            sparkle.Zoom = 0.2f;
            sparkle.ZoomRate = 0.0f;
            sparkle.FadeRate = 0.00004f;
            sparkle.Colour = Color.LightGreen;

            Sparklers.Add(sparkle);

            sparkle = new RomanCandle();
            sparkle.Sprite = ImpactStars;
            sparkle.WorldPosition = Position;
            sparkle.Acceleration = new Vector3(0, 9.8f, 0);

            sparkle.Velocity = new Vector3(2 - (float)(Rnd1.NextDouble() * 3), (float)(-1 - Rnd1.Next(5)),
                                            2 - (float)(Rnd1.NextDouble() * 3));
            sparkle.RotationRate = 1f;
            sparkle.Zoom = 0.2f;
            sparkle.ZoomRate = 0.0f;
            sparkle.FadeRate = 0.00004f;
            sparkle.Colour = Color.LightPink;

            Sparklers.Add(sparkle);

            sparkle = new RomanCandle();
            sparkle.Sprite = ImpactStars;
            sparkle.WorldPosition = Position;
            sparkle.Acceleration = new Vector3(0, 9.8f, 0);

            sparkle.Velocity = new Vector3(2 - (float)(Rnd1.NextDouble() * 3), (float)(-1 - Rnd1.Next(5)),
                                            2 - (float)(Rnd1.NextDouble() * 3));
            sparkle.RotationRate = 1f;
            sparkle.Zoom = 0.2f;
            sparkle.ZoomRate = 0.0f;
            sparkle.FadeRate = 0.00004f;
            sparkle.Colour = Color.LimeGreen;

            Sparklers.Add(sparkle);

            sparkle = new RomanCandle();
            sparkle.Sprite = ImpactStars;
            sparkle.WorldPosition = Position;
            sparkle.Acceleration = new Vector3(0, 9.8f, 0);

            sparkle.Velocity = new Vector3(2 - (float)(Rnd1.NextDouble() * 3), (float)(-1 - Rnd1.Next(5)),
                                            2 - (float)(Rnd1.NextDouble() * 3));
            sparkle.RotationRate = 1f;
            sparkle.Zoom = 0.2f;
            sparkle.ZoomRate = 0.0f;
            sparkle.FadeRate = 0.00004f;
            sparkle.Colour = Color.CornflowerBlue;

            Sparklers.Add(sparkle);

            sparkle = new RomanCandle();
            sparkle.Sprite = ImpactStars;
            sparkle.WorldPosition = Position;
            sparkle.Acceleration = new Vector3(0, 9.8f, 0);

            // The white spark gets no sideways speed, so it only moves along Y through the middle
            // of the spray.
            sparkle.Velocity = new Vector3(0, (float)(-1 - Rnd1.Next(5)), 0);
            sparkle.RotationRate = 1f;
            sparkle.Zoom = 0.2f;
            sparkle.ZoomRate = 0.0f;
            sparkle.FadeRate = 0.00004f;
            sparkle.Colour = Color.White;

            Sparklers.Add(sparkle);
        }
    }
}
