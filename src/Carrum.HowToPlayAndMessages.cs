/*
 * Runs three per-frame screen tasks: the how-to-play slideshow, the newest pop-up message box, and
 * an aim helper for potting a piece. The slideshow cross-fades between images and moves on or
 * exits when the active controller's A or B button is released. The message box steps through
 * fade-in, display, fade-out and removal, and while shown it spawns sparkler stars and reacts to A
 * or B on any of four controllers. The aim helper picks a point behind a piece, opposite a clear
 * corner pocket, and uses NoObstruction to test each pocket's path. Button edges are found by
 * comparing stored gamepad states across calls, so each handler should run once per frame.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Carrum
{
    public partial class Carrum : Game
    {
        /// <summary>
        /// BlendHTP holds the fade direction: 1 brightens HTPBlend, -1 dims it and 0 holds it
        /// steady. Releasing A starts a dim. When the dim reaches 0.4 the screen index advances and
        /// brightening resumes, so each screen change takes about twelve frames of dimming from
        /// full brightness.
        /// </summary>
        protected void HandleHowToPlayScreens()
        {
            // The old state must be saved before polling; otherwise a released-after-pressed edge
            // is never seen.
            lastGamePadState = currentGamePadState;
            currentGamePadState = GamePad.GetState(this.ActiveController);

            #region Blend Adjustment
            // If blending "up"
            if (this.BlendHTP == 1)
            {
                HTPBlend += 0.05f;

                // HTPBlend can land slightly above 1 because of float steps; stopping the blend
                // here keeps it from climbing further.
                if (HTPBlend >= 1) { BlendHTP = 0; }
            }
            // If blending "down"
            if (BlendHTP == -1)
            {
                HTPBlend -= 0.05f;
                // The dim stops at 0.4, not 0, so the next screen fades up from a partly lit
                // level.
                if (HTPBlend <= 0.4)
                {
                    BlendHTP = 1;
                    CurrentHowToPlayScreen += 1;

                    // After the last screen, the fields are reset so the next visit starts at
                    // screen 0 and fades up from 0.
                    if (CurrentHowToPlayScreen > HowToPlayScreens.Length - 1)
                    {
                        CurrentHowToPlayScreen = 0;
                        BlendHTP = 1;
                        HTPBlend = 0.0f;
                        MainMenuMode = true;
                        HowToPlay = false;
                    }
                }
            }
            #endregion

            // If the current player has just released A,
            // flip the current instruction screen to the next one
            if (currentGamePadState.Buttons.A == ButtonState.Released
                && lastGamePadState.Buttons.A == ButtonState.Pressed
                )
            {
                // A release during a fade-up reverses it at once, so the next screen still comes
                // only after the dim reaches 0.4.
                BlendHTP = -1;
            }

            // Escape!
            if (currentGamePadState.Buttons.B == ButtonState.Released
                && lastGamePadState.Buttons.B == ButtonState.Pressed)
            {
                // B exits early with the same resets as running past the last screen.
                CurrentHowToPlayScreen = 0;
                BlendHTP = 1;
                HTPBlend = 0.0f;
                MainMenuMode = true;
                HowToPlay = false;
            }
        }


        /// <summary>
        /// Only the last entry in Messages is handled, so the newest box sits on top and older ones
        /// wait. Callers must make sure Messages is not empty, because the last entry is read
        /// before any count check. Phases run 0 new, 1 fading in, 2 shown, 3 fading out, then the
        /// box is removed.
        /// </summary>
        protected void HandleSimpleMessageBoxes()
        {
            // If the message box is just created,
            // make it in the fade in game mode
            if (Messages[Messages.Count - 1].DisplayPhase == 0)
            {
                Messages[Messages.Count - 1].DisplayPhase = 1;
            }

            // If the message box is in the fade in game mode,
            // continue in that mode until it is fully faded in,
            // then it moves on to the next phase
            if (Messages[Messages.Count - 1].DisplayPhase == 1)
            {
                Messages[Messages.Count - 1].Age = DateTime.Now - Messages[Messages.Count - 1].Born;
                // Alpha rises by 4 per call. Starting from 0, the 64th call computes 256, which
                // moves the box to phase 2, and the clamp stores 255.
                int TheFade = Messages[Messages.Count - 1].FadeColour.A + 4;
                if (TheFade > 255) { Messages[Messages.Count - 1].DisplayPhase = 2; }
                Messages[Messages.Count - 1].FadeColour = new Color(255, 255, 255, (int)MathHelper.Clamp(TheFade, 0, 255));
            }

            // If the message box is in the Fade-Out Final Phase,
            // Dispose of it when it has faded out,
            // otherwise fade it accordingly
            if (Messages[Messages.Count - 1].DisplayPhase == 3)
            {
                Messages[Messages.Count - 1].Age = DateTime.Now - Messages[Messages.Count - 1].Born;
                // Alpha falls by 4 per call. From 255, the 64th call gives -1; the clamp stores 0,
                // and then the box is removed.
                int TheFade = Messages[Messages.Count - 1].FadeColour.A - 4;
                Messages[Messages.Count - 1].FadeColour = new Color(255, 255, 255, (int)MathHelper.Clamp(TheFade, 0, 255));
                if (TheFade < 0)
                {
                    Messages.RemoveAt(Messages.Count - 1);
                    // Returning here stops the phase-2 check below from reading a different entry,
                    // or an empty list.
                    return;
                }
            }

            // If the box is displaying for display,
            // see if the A button, or the B button while an info window is up,
            // has been released on any controller
            if (Messages[Messages.Count - 1].DisplayPhase == 2)
            {
                // Phase 2 forces full opacity whatever alpha the fade-in left.
                Messages[Messages.Count - 1].FadeColour = Color.White;

                // On about one call in ten, five stars are spawned at the origin.
                if (Rnd1.Next(10) == 5)
                {
                    RomanCandle TheStar = new RomanCandle();
                    TheStar.Sprite = this.ImpactStars;
                    TheStar.WorldPosition = Vector3.Zero;
                    TheStar.Acceleration = new Vector3(0.0f, 9.8f, 0.0f);
                    // With NextDouble in [0,1), each sideways component is 2 - 3r, which lies in
                    // (-1, 2]. The vertical speed starts at -6 against an acceleration of +9.8, so
                    // the star turns back. Zoom works out to 0.2.
                    TheStar.Velocity = new Vector3((2.0f - (float)(Rnd1.NextDouble() * 3)), -6.0f, (2.0f - (float)(Rnd1.NextDouble() * 3)));
                    TheStar.RotationRate = 1.0f;
                    TheStar.Zoom = 0.001f * 200.0f;
                    TheStar.ZoomRate = 0.0f;
                    TheStar.FadeRate = 0.4f * (1.0f / 10000.0f);
                    TheStar.Colour = Color.LightGreen;
                    this.Sparklers.Add(TheStar);

                    TheStar = new RomanCandle();
                    TheStar.Sprite = this.ImpactStars;
                    TheStar.WorldPosition = Vector3.Zero;
                    TheStar.Acceleration = new Vector3(0.0f, 9.8f, 0.0f);
                    TheStar.Velocity = new Vector3((2.0f - (float)(Rnd1.NextDouble() * 3)), -6.0f, (2.0f - (float)(Rnd1.NextDouble() * 3)));
                    TheStar.RotationRate = 1.0f;
                    TheStar.Zoom = 0.001f * 200.0f;
                    TheStar.ZoomRate = 0.0f;
                    TheStar.FadeRate = 0.4f * (1.0f / 10000.0f);
                    TheStar.Colour = Color.LightPink;
                    this.Sparklers.Add(TheStar);

                    TheStar = new RomanCandle();
                    TheStar.Sprite = this.ImpactStars;
                    TheStar.WorldPosition = Vector3.Zero;
                    TheStar.Acceleration = new Vector3(0.0f, 9.8f, 0.0f);
                    TheStar.Velocity = new Vector3((2.0f - (float)(Rnd1.NextDouble() * 3)), -6.0f, (2.0f - (float)(Rnd1.NextDouble() * 3)));
                    TheStar.RotationRate = 1.0f;
                    TheStar.Zoom = 0.001f * 200.0f;
                    TheStar.ZoomRate = 0.0f;
                    TheStar.FadeRate = 0.4f * (1.0f / 10000.0f);
                    TheStar.Colour = Color.LimeGreen;
                    this.Sparklers.Add(TheStar);

                    TheStar = new RomanCandle();
                    TheStar.Sprite = this.ImpactStars;
                    TheStar.WorldPosition = Vector3.Zero;
                    TheStar.Acceleration = new Vector3(0.0f, 9.8f, 0.0f);
                    TheStar.Velocity = new Vector3((2.0f - (float)(Rnd1.NextDouble() * 3)), -6.0f, (2.0f - (float)(Rnd1.NextDouble() * 3)));
                    TheStar.RotationRate = 1.0f;
                    TheStar.Zoom = 0.001f * 200.0f;
                    TheStar.ZoomRate = 0.0f;
                    TheStar.FadeRate = 0.4f * (1.0f / 10000.0f);
                    TheStar.Colour = Color.CornflowerBlue;
                    this.Sparklers.Add(TheStar);

                    TheStar = new RomanCandle();
                    TheStar.Sprite = this.ImpactStars;
                    TheStar.WorldPosition = Vector3.Zero;
                    TheStar.Acceleration = new Vector3(0.0f, 9.8f, 0.0f);
                    // The white fifth star has no sideways speed and a stronger start of -7.
                    TheStar.Velocity = new Vector3(0, -7.0f, 0);
                    TheStar.RotationRate = 1.0f;
                    TheStar.Zoom = 0.001f * 200.0f;
                    TheStar.ZoomRate = 0.0f;
                    TheStar.FadeRate = 0.4f * (1.0f / 10000.0f);
                    TheStar.Colour = Color.White;
                    this.Sparklers.Add(TheStar);
                }

                // The previous states are refreshed only in phase 2, so the first comparison for a
                // new box uses whatever was stored while the last box was shown.
                L1 = C1;
                L2 = C2;
                L3 = C3;
                L4 = C4;

                C1 = GamePad.GetState(PlayerIndex.One);
                C2 = GamePad.GetState(PlayerIndex.Two);
                C3 = GamePad.GetState(PlayerIndex.Three);
                C4 = GamePad.GetState(PlayerIndex.Four);

                // An A release on any controller always counts; a B release counts only while
                // InfoWindow is set.
                if ((C1.Buttons.A == ButtonState.Released && L1.Buttons.A == ButtonState.Pressed)
                    || (C2.Buttons.A == ButtonState.Released && L2.Buttons.A == ButtonState.Pressed)
                    || (C3.Buttons.A == ButtonState.Released && L3.Buttons.A == ButtonState.Pressed)
                    || (C4.Buttons.A == ButtonState.Released && L4.Buttons.A == ButtonState.Pressed)
                    || (((C1.Buttons.B == ButtonState.Released && L1.Buttons.B == ButtonState.Pressed)
                        || (C2.Buttons.B == ButtonState.Released && L2.Buttons.B == ButtonState.Pressed)
                        || (C3.Buttons.B == ButtonState.Released && L3.Buttons.B == ButtonState.Pressed)
                        || (C4.Buttons.B == ButtonState.Released && L4.Buttons.B == ButtonState.Pressed))
                        && this.InfoWindow))
                {
                    if (Messages.Count > 0)
                    {
                        // Type 0 just starts the fade-out. Born is reset so Age is measured from
                        // the start of the fade.
                        if (Messages[Messages.Count - 1].Type == 0)
                        {
                            Messages[Messages.Count - 1].DisplayPhase = 3;
                            Messages[Messages.Count - 1].Born = DateTime.Now;
                        }
                        else if (Messages[Messages.Count - 1].Type == 1)
                        {
                            // Type 1 marks the game finished, clears the players and returns to
                            // the main menu before fading out.
                            this.CurrentGame.GameIsFinished = true;
                            Players.Clear();
                            MainMenuMode = true;
                            this.SetPresence(GamerPresenceMode.MainMenu);
                            Messages[Messages.Count - 1].Born = DateTime.Now;
                            Messages[Messages.Count - 1].DisplayPhase = 3;
                        }
                        else if (Messages[Messages.Count - 1].Type == 2)
                        {
                            Messages[Messages.Count - 1].Born = DateTime.Now;
                            Messages[Messages.Count - 1].DisplayPhase = 3;
                        }
                        else if (Messages[Messages.Count - 1].Type == 3)
                        {
                            // Type 3 leaves DisplayPhase at 2, so the box stays shown while the
                            // game returns to lobby mode. Only the host ends the network session's
                            // game.
                            GC.Collect();
                            this.CurrentGame.LobbyMode = true;
                            this.CurrentGame.InProgress = false;
                            if (GameSession.IsHost) { GameSession.EndGame(); }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries the four corner pockets at (±86, 0, ±86) in order. For the first pocket with a
        /// clear path from Man1, the aim point lies on the pocket-to-Man1 line, past Man1, at a
        /// distance of 17.5 / ScaleFactor (17.5 when ScaleFactor is 1). A zero vector means no
        /// usable pocket was found.
        /// </summary>
        protected Vector3 Pottable(CarrumMan Man1)
        {
            Vector3[] TargetHoles = new Vector3[] {
                                                    new Vector3(-86,0,-86),
                                                    new Vector3(86,0,-86),
                                                    new Vector3(-86,0,86),
                                                    new Vector3(86,0,86) };

            for (int I = 0; I < 4; I++)
            {
                // A temporary piece of radius 5 at the pocket lets NoObstruction test the path
                // just as it would to a real piece.
                CarrumMan Man2 = new CarrumMan();
                Man2.Position = TargetHoles[I];
                Man2.Radius = 5.0f;

                if (this.NoObstruction(Man1, Man2))
                {
                    // This creates a vector heading from the pucky
                    // to the target and scales it to a useful length
                    Vector3 TargetV = Man2.Position - Man1.Position;
                    TargetV.Normalize();
                    // Negating flips the direction so the point lands behind Man1, on the side
                    // away from the pocket.
                    TargetV = -TargetV;
                    TargetV *= ((7.5f / this.ScaleFactor) + (10.0f / this.ScaleFactor));
                    TargetV = TargetV + Man1.Position;

                    Vector3 TestV1 = TargetV - this.CarrumMen[this.PlayerStrikerIndex].Position;
                    Vector3 TestV2 = Man1.Position - this.CarrumMen[this.PlayerStrikerIndex].Position;

                    // The aim point is kept only if it is at least 4 units nearer the striker than
                    // Man1 is. This keeps the striker approaching from the side away from the
                    // pocket.
                    if (TestV1.Length() > TestV2.Length() - 4) { TargetV = Vector3.Zero; }

                    // A rejected point is zero, so the loop goes on to the next pocket.
                    if (TargetV != Vector3.Zero) { return TargetV; }
                }
            }
            return Vector3.Zero;
        }

        /// <summary>
        /// Steps from Man1 toward Man2 in 0.5-unit samples and stops Man1.Radius short of the full
        /// distance. Any piece in CarrumMen other than Man1 or Man2 that lies within 9 units of a
        /// sample blocks the path. At a distance of 40 with radius 5, there are 70 samples from 0
        /// to 34.5. Pieces are matched by reference, not by position.
        /// </summary>
        protected bool NoObstruction(CarrumMan Man1, CarrumMan Man2)
        {
            Vector3 V1 = Man2.Position - Man1.Position;
            Vector3 V1b = Vector3.Normalize(V1);
            Vector3 V2 = Vector3.Zero;
            Vector3 V3 = Vector3.Zero;
            bool Answer = true;
            for (float F = 0.0f; F < V1.Length() - Man1.Radius; F += 0.5f)
            {
                V2 = Man1.Position + (V1b * F);
                foreach(CarrumMan Man4 in this.CarrumMen)
                {
                    V3 = V2 - Man4.Position;
                    if (V3.Length() < 9.0f)
                    {
                        if (Man4 != Man1)
                        {
                            if (Man4 != Man2)
                            {
                                // The loop keeps scanning after a block, but once Answer is false
                                // nothing sets it back to true.
                                Answer = false;
                            }
                        }
                    }
                }
            }
            return Answer;
        }
    }
}
