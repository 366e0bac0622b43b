/*
 * Runs a player's turn in a striker-and-men board game from gamepad input. A human player moves
 * through PositioningStriker, Aiming, SettingPower and HittingStriker, then WaitForMen; an AI
 * player's turn is handed to AITurn. PlayerControl also handles the camera, rumble and
 * tutorial-slide prompts, calls HandleStrikerPosition while positioning, and ends by calling
 * UpdateControlDisplay to choose the button-prompt sprites for the resulting state. The three
 * methods share CarrumMen, PlayerStrikerIndex, Power and the replay lists. They compare
 * currentGamePadState with lastGamePadState so that a press or release acts on one call only.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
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
        #region MethodsDev

        /// <summary>Control a player through this method.</summary>
        /// <param name="CurrPlayer"><b>Player</b> object representing whoever's turn it is.</param>
        protected void PlayerControl(Player CurrPlayer)
        {
            // -1 means no striker was found. The loop below keeps the last man of Type 3 it meets,
            // and the aiming block checks for -1 before using this index.
            PlayerStrikerIndex = -1; //Reset the player striker index

            //Get the index of the player striker
            for (int a = 0; a < CarrumMen.Count; a++)
                if (CarrumMen[a].Type == 3) PlayerStrikerIndex = a;

            //Handle the gamepad vibration if needed
            if (GameOptions.GamePadRumble)
            {
                // Rumble is updated for every non-AI player whose NetGameStatus is not 5, not only
                // the current one. The motors run at half strength while VibrateUntil is still
                // ahead and are zeroed once it has passed. If VibrateUntil equals Now exactly,
                // neither branch fires and the motors keep their previous setting for that call.
                foreach (Player player in Players)
                {
                    if (player.VibrateUntil > DateTime.Now && !player.IsAIPlayer && player.NetGameStatus != 5)
                    {
                        GamePad.SetVibration(player.Controller, 0.5f, 0.5f);
                    }
                    if (player.VibrateUntil < DateTime.Now && !player.IsAIPlayer && player.NetGameStatus != 5)
                    {
                        GamePad.SetVibration(player.Controller, 0, 0);
                    }
                }
            }
            //Handle the camera and gamepad
            if (CurrPlayer.NetGameStatus != 5)
            {
                // The switch has only a default label, so every PlayerStatus value takes the same
                // path and the status checks are made inside it.
                switch (CurrPlayer.PlayerStatus)
                {

                    default:
                        // While the main menu, a choice prompt or the options screen is up, no
                        // turn logic, camera control or AI runs here; the rumble above and the
                        // control display at the end still update.
                        if (!MainMenuMode && !GettingChoice && !OptsScreen)
                        {
                            // A right-stick click, counted on release, turns tutorials off and
                            // also sets row 7 of the first options screen to 0, so the options
                            // menu matches GameOptions.ShowTutorials.
                            if (currentGamePadState.Buttons.RightStick == ButtonState.Released && lastGamePadState.Buttons.RightStick == ButtonState.Pressed)
                            {
                                GameOptions.ShowTutorials = false;
                                OptionsScreen[0].Rows[7].OptionSetting = 0;
                            }
                            if (currentGamePadState.Buttons.LeftStick == ButtonState.Released && lastGamePadState.Buttons.LeftStick == ButtonState.Pressed)
                            {
                                //Show tutorial #1 - introduction and controls
                                TutorialSlides.TransitionMode = 3;
                            }
                            // The AI branch runs only while the men are still, and AITurn is
                            // called on every such pass rather than once per turn.
                            if (CurrPlayer.IsAIPlayer && MenMoving == false)
                            {
                                if (CurrentGame.TurnNumber == 1)
                                {
                                    // Every tutorial block in this method uses the same two-step
                                    // pattern across calls. While another slide is current and
                                    // TransitionMode is neither 3 nor 4, the mode is set to 3. On
                                    // a later call that finds the mode at 4, CurrentSlide becomes
                                    // the target and the mode is set to 1. Nothing in this file
                                    // sets 4, so the slide change waits on the code that advances
                                    // TutorialSlides. Here the AI's turn 1 targets slide 4, and
                                    // turn 3 below targets slide 5.
                                    if (TutorialSlides.CurrentSlide != 4 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                        TutorialSlides.TransitionMode = 3;

                                    if (TutorialSlides.CurrentSlide != 4 && TutorialSlides.TransitionMode == 4)
                                    {
                                        TutorialSlides.CurrentSlide = 4;
                                        TutorialSlides.TransitionMode = 1;
                                    }
                                }
                                if (CurrentGame.TurnNumber == 3)
                                {
                                    if (TutorialSlides.CurrentSlide != 5 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                        TutorialSlides.TransitionMode = 3;

                                    if (TutorialSlides.CurrentSlide != 5 && TutorialSlides.TransitionMode == 4)
                                    {
                                        TutorialSlides.CurrentSlide = 5;
                                        TutorialSlides.TransitionMode = 1;
                                    }
                                }
                                // The AI branch does not return: the camera code below still runs
                                // for it, while the human input block is skipped by its IsAIPlayer
                                // check.
                                AITurn(CurrPlayer);
                            }
                            //Handle camera movement
                            Zoom += currentGamePadState.Triggers.Right * 1.5f;
                            // Each trigger moves Zoom by up to 1.5 per call, since trigger values
                            // run from 0 to 1. Each change is clamped at once, keeping Zoom within
                            // 100 to 300.
                            if (Zoom > 300) Zoom = 300;
                            Zoom -= currentGamePadState.Triggers.Left * 1.5f;
                            if (Zoom < 100) Zoom = 100;
                            // The right stick turns the camera by a thirtieth of its deflection
                            // per call, so a full push changes yaw by about 0.033 radians. Y is
                            // negated, so pushing up lowers CameraRotation.Y and therefore the
                            // camera height computed below.
                            Vector2 CameraMove = currentGamePadState.ThumbSticks.Right / 30;
                            CameraMove.Y = -CameraMove.Y;
                            CameraRotation += CameraMove;
                            //Limit the camera Y axis
                            if (CameraRotation.Y < 0.2f) CameraRotation.Y = 0.2f;
                            // The pitch value stays within 0.2 to 2.0; at Zoom 200 that keeps the
                            // camera height between 40 and 400.
                            if (CameraRotation.Y > 2.0f) CameraRotation.Y = 2.0f;
                            //Limit the camera X axis
                            if (CameraRotation.X < Players[CurrentPlayer].DefaultCamRotation - GameOptions.RestrictCameraAngle) CameraRotation.X = Players[CurrentPlayer].DefaultCamRotation - GameOptions.RestrictCameraAngle;
                            // Yaw is held within RestrictCameraAngle either side of
                            // DefaultCamRotation, read from Players[CurrentPlayer] rather than
                            // from CurrPlayer.
                            if (CameraRotation.X > Players[CurrentPlayer].DefaultCamRotation + GameOptions.RestrictCameraAngle) CameraRotation.X = Players[CurrentPlayer].DefaultCamRotation + GameOptions.RestrictCameraAngle;
                            //Apply new camera position
                            CameraPos.X = (float)(Zoom * Math.Sin(CameraRotation.X));		// rotate X
                            // X and Z put the camera on a circle of radius Zoom, while Y is Zoom
                            // times the pitch value rather than a sine, so raising the pitch also
                            // moves the camera further away. Example: Zoom 200, yaw 0 and pitch 1
                            // give an offset of (0, 200, 200).
                            CameraPos.Z = (float)(Zoom * Math.Cos(CameraRotation.X));		// rotate Z
                            CameraPos.Y = (float)(Zoom * (CameraRotation.Y));				// rotate Y
                            //Move the camera
                            Camera.DesiredPositionOffset = CameraPos;

                            //Handle human player input
                            if (CurrPlayer.IsAIPlayer == false)
                            {
                                // The stick is negated and turned by the camera yaw so that
                                // pushing up moves the aim away from the viewer whatever the
                                // camera angle; the same vector moves the striker in PositioningStriker.
                                Vector2 pos = -currentGamePadState.ThumbSticks.Left;
                                Matrix rotation = Matrix.CreateRotationZ(CameraRotation.X * -1);
                                pos = Vector2.TransformNormal(pos, rotation);
                                // The rotated stick vector is then passed through
                                // Camera.Projection. The result is the per-call step added to
                                // AimPoint while aiming, and it is passed to HandleStrikerPosition
                                // while positioning.
                                pos = Vector2.Transform(pos, Camera.Projection);

                                // AimPoint and InitDirection change only when a striker exists,
                                // the men are still and the status is Aiming. The B handler inside
                                // also depends on these conditions.
                                if (PlayerStrikerIndex != -1 && MenMoving == false && CurrPlayer.PlayerStatus == Aiming)
                                {

                                    // On turns 0 and 1, aiming targets slide 2 using the two-step
                                    // TransitionMode pattern described for the AI prompts.
                                    if (CurrentGame.TurnNumber < 2)
                                    {
                                        if (TutorialSlides.CurrentSlide != 2 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                            TutorialSlides.TransitionMode = 3;

                                        if (TutorialSlides.CurrentSlide != 2 && TutorialSlides.TransitionMode == 4)
                                        {
                                            TutorialSlides.CurrentSlide = 2;
                                            TutorialSlides.TransitionMode = 1;
                                        }
                                    }

                                    //Side #1 & #3
                                    if (CurrPlayer.TableSide == 0 || CurrPlayer.TableSide == 2)
                                    {
                                        // For sides 0 and 2 the baseline runs along X: stick X
                                        // moves the aim across and stick Y moves it along Z.
                                        // LinePos is the baseline's Z, read from
                                        // Players[CurrentPlayer], and the aim may not pass it
                                        // heading away from the centre. With LinePos -100, a Z of
                                        // -120 is raised to -100 and any Z above -100 is kept. A
                                        // LinePos of exactly 0 applies no limit.
                                        float LinePos = Players[CurrentPlayer].StrikerDefaultPosition.Z;
                                        CurrPlayer.AimPoint += new Vector3(pos.X, 0, pos.Y);
                                        if (LinePos < 0 && CurrPlayer.AimPoint.Z < LinePos) CurrPlayer.AimPoint.Z = LinePos;
                                        if (LinePos > 0 && CurrPlayer.AimPoint.Z > LinePos) CurrPlayer.AimPoint.Z = LinePos;
                                        //Verify aimpoint position
                                        if (CurrPlayer.AimPoint.X < -175 / ScaleFactor) CurrPlayer.AimPoint.X = -175 / ScaleFactor;
                                        if (CurrPlayer.AimPoint.X > 175 / ScaleFactor) CurrPlayer.AimPoint.X = 175 / ScaleFactor;
                                        if (CurrPlayer.AimPoint.Z < -175 / ScaleFactor) CurrPlayer.AimPoint.Z = -175 / ScaleFactor;
                                        if (CurrPlayer.AimPoint.Z > 175 / ScaleFactor) CurrPlayer.AimPoint.Z = 175 / ScaleFactor;
                                    }
                                    //Side #2 & #4
                                    if (CurrPlayer.TableSide == 1 || CurrPlayer.TableSide == 3)
                                    {
                                        // Sides 1 and 3 mirror this with the baseline along Z:
                                        // LinePos is its X, and only X is held at the baseline
                                        // before the same ±175/ScaleFactor box.
                                        float LinePos = Players[CurrentPlayer].StrikerDefaultPosition.X;
                                        CurrPlayer.AimPoint += new Vector3(pos.X, 0, pos.Y);
                                        if (LinePos < 0 && CurrPlayer.AimPoint.X < LinePos) CurrPlayer.AimPoint.X = LinePos;
                                        if (LinePos > 0 && CurrPlayer.AimPoint.X > LinePos) CurrPlayer.AimPoint.X = LinePos;
                                        //Verify aimpoint position
                                        if (CurrPlayer.AimPoint.X < -175 / ScaleFactor) CurrPlayer.AimPoint.X = -175 / ScaleFactor;
                                        if (CurrPlayer.AimPoint.X > 175 / ScaleFactor) CurrPlayer.AimPoint.X = 175 / ScaleFactor;
                                        if (CurrPlayer.AimPoint.Z < -175 / ScaleFactor) CurrPlayer.AimPoint.Z = -175 / ScaleFactor;
                                        if (CurrPlayer.AimPoint.Z > 175 / ScaleFactor) CurrPlayer.AimPoint.Z = 175 / ScaleFactor;
                                    }
                                    // Direction runs from the striker toward the aim point; it is
                                    // only updated while Aiming, and keeps its last
                                    // value in the other phases.
                                    CurrPlayer.InitDirection = -(CarrumMen[PlayerStrikerIndex].Position - CurrPlayer.AimPoint);

                                    // B counts only on release, only from Aiming and only with no
                                    // InfoWindow open, so holding B does nothing until it is let
                                    // go.
                                    if (currentGamePadState.Buttons.B == ButtonState.Released && lastGamePadState.Buttons.B == ButtonState.Pressed && InfoWindow == false && CurrPlayer.PlayerStatus == Aiming)
                                    {
                                        CurrPlayer.PlayerStatus = PositioningStriker;
                                        // Each status change in this method calls SendGameState
                                        // straight afterwards when NetGameStatus is not 0.
                                        if (CurrPlayer.NetGameStatus != 0) SendGameState();
                                    }
                                }

                                // Normalizing here gives a unit direction, so InitVelocity's
                                // length equals Power. For instance, a direction of (30, 0, 40)
                                // becomes (0.6, 0, 0.8), and with Power 200 the velocity is (120,
                                // 0, 160).
                                CurrPlayer.InitDirection.Normalize();
                                CurrPlayer.InitVelocity = CurrPlayer.InitDirection * Power;
                                // While positioning, the striker moves by the same stick vector
                                // used for aiming. The prompts that follow target slide 6 on turn
                                // 2, but only if the current player has potted nothing, then
                                // slides 5, 14, 15, 13 and 18 on turns 3, 6, 8, 10 and 12.
                                if (CurrPlayer.PlayerStatus == PositioningStriker && InfoWindow == false)
                                {
                                    // HandleStrikerPosition may start a replay and return early;
                                    // the turn prompts below still run in that case.
                                    HandleStrikerPosition(CurrPlayer, pos);
                                    if (CurrentGame.TurnNumber == 2 && Players[CurrentPlayer].Potted == 0)
                                    {
                                        if (TutorialSlides.CurrentSlide != 6 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                            TutorialSlides.TransitionMode = 3;

                                        if (TutorialSlides.CurrentSlide != 6 && TutorialSlides.TransitionMode == 4)
                                        {
                                            TutorialSlides.CurrentSlide = 6;
                                            TutorialSlides.TransitionMode = 1;
                                        }
                                    }
                                    if (CurrentGame.TurnNumber == 3)
                                    {
                                        if (TutorialSlides.CurrentSlide != 5 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                            TutorialSlides.TransitionMode = 3;

                                        if (TutorialSlides.CurrentSlide != 5 && TutorialSlides.TransitionMode == 4)
                                        {
                                            TutorialSlides.CurrentSlide = 5;
                                            TutorialSlides.TransitionMode = 1;
                                        }
                                    }
                                    if (CurrentGame.TurnNumber == 6)
                                    {
                                        if (TutorialSlides.CurrentSlide != 14 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                            TutorialSlides.TransitionMode = 3;

                                        if (TutorialSlides.CurrentSlide != 14 && TutorialSlides.TransitionMode == 4)
                                        {
                                            TutorialSlides.CurrentSlide = 14;
                                            TutorialSlides.TransitionMode = 1;
                                        }
                                    }
                                    if (CurrentGame.TurnNumber == 8)
                                    {
                                        if (TutorialSlides.CurrentSlide != 15 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                            TutorialSlides.TransitionMode = 3;

                                        if (TutorialSlides.CurrentSlide != 15 && TutorialSlides.TransitionMode == 4)
                                        {
                                            TutorialSlides.CurrentSlide = 15;
                                            TutorialSlides.TransitionMode = 1;
                                        }
                                    }
                                    if (CurrentGame.TurnNumber == 10)
                                    {
                                        if (TutorialSlides.CurrentSlide != 13 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                            TutorialSlides.TransitionMode = 3;

                                        if (TutorialSlides.CurrentSlide != 13 && TutorialSlides.TransitionMode == 4)
                                        {
                                            TutorialSlides.CurrentSlide = 13;
                                            TutorialSlides.TransitionMode = 1;
                                        }
                                    }
                                    if (CurrentGame.TurnNumber == 12)
                                    {
                                        if (TutorialSlides.CurrentSlide != 18 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                            TutorialSlides.TransitionMode = 3;

                                        if (TutorialSlides.CurrentSlide != 18 && TutorialSlides.TransitionMode == 4)
                                        {
                                            TutorialSlides.CurrentSlide = 18;
                                            TutorialSlides.TransitionMode = 1;
                                        }
                                    }
                                }
                                if (CurrPlayer.PlayerStatus == HittingStriker && InfoWindow == false)
                                {
                                    // HittingStriker is set by the A release handler below, so the shot
                                    // is applied one frame after release, once InitVelocity has
                                    // been recomputed from the new Power.
                                    CarrumMen[PlayerStrikerIndex].Velocity = CurrPlayer.InitVelocity;
                                    // The velocity is set once, and the status moves straight on
                                    // to WaitForMen, so this block does not run again on the next
                                    // call.
                                    CurrPlayer.PlayerStatus = WaitForMen;
                                    if (CurrPlayer.NetGameStatus != 0) SendGameState();
                                }
                                // Charging starts on the press edge of A, while the other A
                                // actions fire on release. StartPower records when the button went
                                // down.
                                if (currentGamePadState.Buttons.A == ButtonState.Pressed && lastGamePadState.Buttons.A == ButtonState.Released && CurrPlayer.PlayerStatus == Aiming && InfoWindow == false)
                                {
                                    CurrPlayer.PlayerStatus = SettingPower;
                                    StartPower = DateTime.Now;
                                    if (CurrPlayer.NetGameStatus != 0) SendGameState();
                                }

                                if (CurrPlayer.PlayerStatus == SettingPower)
                                {
                                    // On turn 0, charging targets slide 3 with the same two-step
                                    // pattern.
                                    if (CurrentGame.TurnNumber == 0)
                                    {
                                        if (TutorialSlides.CurrentSlide != 3 && (TutorialSlides.TransitionMode != 3 && TutorialSlides.TransitionMode != 4))
                                            TutorialSlides.TransitionMode = 3;

                                        if (TutorialSlides.CurrentSlide != 3 && TutorialSlides.TransitionMode == 4)
                                        {
                                            TutorialSlides.CurrentSlide = 3;
                                            TutorialSlides.TransitionMode = 1;
                                        }
                                    }
                                    // The meter is recomputed from StartPower on every call rather
                                    // than accumulated, so the rate of calls does not change its
                                    // reading.
                                    TimeSpan ts = DateTime.Now - StartPower;

                                    // PowerMeter is the hold time in milliseconds built from the
                                    // Seconds and Milliseconds parts, capped at 2000. A 1.25 s
                                    // hold reads 1250, and anything from 2 s up reads 2000.
                                    PowerMeter = (float)Math.Min(ts.Milliseconds + ts.Seconds * 1000, 2000);
                                }

                                if (CurrPlayer.PlayerStatus != SettingPower)
                                {
                                    // Outside charging, the meter falls by 10 per call, so a full
                                    // 2000 reading takes 200 calls to empty. It stops at the first
                                    // value at or below 0, which can be slightly negative.
                                    if (PowerMeter > 0)
                                    {
                                        PowerMeter -= 10;
                                    }
                                }

                                // On release, Power uses the same hold time divided by three times
                                // ScaleFactor and capped at 400. For example, with ScaleFactor 1 a
                                // 900 ms hold gives 300, and anything past 1.2 s gives 400. The
                                // meter's 2000 cap plays no part here.
                                if (currentGamePadState.Buttons.A == ButtonState.Released && lastGamePadState.Buttons.A == ButtonState.Pressed && CurrPlayer.PlayerStatus == SettingPower && InfoWindow == false)
                                {
                                    PowerTime = DateTime.Now - StartPower;
                                    Power = (float)Math.Min((PowerTime.Milliseconds + PowerTime.Seconds * 1000) / (ScaleFactor * 3), 400);
                                    Pocketed = false;
                                    CurrPlayer.PlayerStatus = HittingStriker;
                                    if (CurrPlayer.NetGameStatus != 0) SendGameState();
                                    // The snapshot is taken at release, before the striker gets
                                    // its velocity on the next frame (HittingStriker), so ReplayMen
                                    // holds the board as it stood just before the shot.
                                    ReplayMen.Clear();
                                    // Each man is copied field by field into a new CarrumMan, so
                                    // changes to the live men's positions and velocities after
                                    // this point leave the snapshot unchanged.
                                    foreach (CarrumMan men in CarrumMen)
                                    {
                                        CarrumMan Add = new CarrumMan();
                                        Add.Friction = men.Friction;
                                        Add.Mass = men.Mass;
                                        Add.Model = men.Model;
                                        Add.Position = men.Position;
                                        Add.Radius = men.Radius;
                                        Add.Rotation = men.Rotation;
                                        Add.Type = men.Type;
                                        Add.Velocity = men.Velocity;
                                        Add.World = men.World;
                                        Add.Direction = men.Direction;
                                        Add.OldVelocity = men.OldVelocity;
                                        Add.Right = men.Right;
                                        Add.RotationRate = men.RotationRate;
                                        Add.Up = men.Up;
                                        ReplayMen.Add(Add);
                                    }
                                    // ReplayVelocity equals the InitVelocity the striker receives
                                    // on the next call, since InitDirection was normalized earlier
                                    // in this call and Power was just set. It is stored because
                                    // both values change on later turns.
                                    ReplayVelocity = CurrPlayer.InitDirection * Power;
                                    // ReplayAvailable is never cleared in this file.
                                    // HandleStrikerPosition requires it before Y starts a replay,
                                    // and UpdateControlDisplay uses it to show the replay prompt.
                                    ReplayAvailable = true;
                                }

                                //Continue from positioning to aiming
                                if (currentGamePadState.Buttons.A == ButtonState.Released && lastGamePadState.Buttons.A == ButtonState.Pressed && CurrPlayer.PlayerStatus == PositioningStriker && InfoWindow == false)
                                {
                                    // The press half of this click was seen while still
                                    // positioning, so it does not also start charging; a fresh A
                                    // press in Aiming is needed.
                                    CurrPlayer.PlayerStatus = Aiming;
                                    if (CurrPlayer.NetGameStatus != 0) SendGameState();
                                }
                            }                            
                        }
                        break;
                }
            }
                        
            // Status 5 gets a camera-only path with no menu checks and no turn input. Unlike the
            // branch above, Zoom has no bounds here and the pitch is capped at 1.0 instead of 2.0.
            if (CurrPlayer.NetGameStatus == 5)
            {
                //Handle camera movement
                Zoom += currentGamePadState.Triggers.Right * 1.5f;
                Zoom -= currentGamePadState.Triggers.Left * 1.5f;
                Vector2 CameraMove = currentGamePadState.ThumbSticks.Right / 30;
                CameraMove.Y = -CameraMove.Y;
                CameraRotation += CameraMove;
                if (CameraRotation.Y < 0.2f) CameraRotation.Y = 0.2f;
                if (CameraRotation.Y > 1.0f) CameraRotation.Y = 1.0f;
                //Limit the camera X axis
                if (CameraRotation.X < Players[CurrentPlayer].DefaultCamRotation - GameOptions.RestrictCameraAngle) CameraRotation.X = Players[CurrentPlayer].DefaultCamRotation - GameOptions.RestrictCameraAngle;
                if (CameraRotation.X > Players[CurrentPlayer].DefaultCamRotation + GameOptions.RestrictCameraAngle) CameraRotation.X = Players[CurrentPlayer].DefaultCamRotation + GameOptions.RestrictCameraAngle;
                //Apply new camera position
                CameraPos.X = (float)(Zoom * Math.Sin(CameraRotation.X));		// rotate X
                CameraPos.Z = (float)(Zoom * Math.Cos(CameraRotation.X));		// rotate Z
                CameraPos.Y = (float)(Zoom * (CameraRotation.Y));				// rotate Y
                //Move the camera
                Camera.DesiredPositionOffset = CameraPos;                    
            }

            // UpdateControlDisplay indexes Players[CurrentPlayer], so it is skipped while the list
            // is empty.
            if (Players.Count > 0) UpdateControlDisplay();
        }

        /// <summary>Update the striker position while waiting for players to make their move.</summary>
        /// <param name="CurrPlayer"><b>Player</b> object representing whoever's turn it is.</param>
        /// <param name="NewPosition"><b>Vector2</b> containing the amount to move the striker.</param>
        protected void HandleStrikerPosition(Player CurrPlayer, Vector2 NewPosition)
        {
            // With no men there is no striker to move and no board to swap, so the method does
            // nothing.
            if (CarrumMen.Count > 0)
            {
                //Check for initiating replay mode
                if (currentGamePadState.Buttons.Y == ButtonState.Released && lastGamePadState.Buttons.Y == ButtonState.Pressed && ReplayAvailable)
                {
                    // A replay puts the pre-shot snapshot on the board and relaunches the striker
                    // with ReplayVelocity, while the board as it stands now is kept in ReplaceMen.
                    // Both lists are filled with fresh copies, so the objects in ReplayMen are not
                    // the ones that move during the replay and stay as they were at the shot.
                    InReplayMode = true;
                    //Move all current carrum men coords to the replacement list
                    ReplaceMen.Clear();
                    foreach (CarrumMan men in CarrumMen)
                    {
                        CarrumMan Add = new CarrumMan();
                        Add.Friction = men.Friction;
                        Add.Mass = men.Mass;
                        Add.Model = men.Model;
                        Add.Position = men.Position;
                        Add.Radius = men.Radius;
                        Add.Rotation = men.Rotation;
                        Add.Type = men.Type;
                        Add.Velocity = men.Velocity;
                        Add.World = men.World;
                        Add.Direction = men.Direction;
                        Add.OldVelocity = men.OldVelocity;
                        Add.Right = men.Right;
                        Add.RotationRate = men.RotationRate;
                        Add.Up = men.Up;
                        ReplaceMen.Add(Add);
                    }
                    //Move all replay men coords to the current list
                    CarrumMen.Clear();
                    foreach (CarrumMan men in ReplayMen)
                    {
                        CarrumMan Add = new CarrumMan();
                        Add.Friction = men.Friction;
                        Add.Mass = men.Mass;
                        Add.Model = men.Model;
                        Add.Position = men.Position;
                        Add.Radius = men.Radius;
                        Add.Rotation = men.Rotation;
                        Add.Type = men.Type;
                        Add.Velocity = men.Velocity;
                        Add.World = men.World;
                        Add.Direction = men.Direction;
                        Add.OldVelocity = men.OldVelocity;
                        Add.Right = men.Right;
                        Add.RotationRate = men.RotationRate;
                        Add.Up = men.Up;
                        CarrumMen.Add(Add);
                    }
                    // Every man of Type 3 in the restored board gets ReplayVelocity; the other men
                    // start with the velocities stored in the snapshot.
                    foreach (CarrumMan men in CarrumMen)
                    {
                        if (men.Type == 3)
                        {
                            men.Velocity = ReplayVelocity;
                        }
                    }
                    //Exit since we have what we want
                    return;
                }

                //Left shoulder
                if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Released && lastGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                {
                        // StrikerZone runs from -1 to 1, and each shoulder release steps it by
                        // one, clamped at the ends. Reaching 0 puts the striker back at
                        // StrikerDefaultPosition. Example: from 1, LB gives 0 and resets the
                        // striker, and a second LB gives -1, after which the block below moves it
                        // to LeftMoon.
                        CurrPlayer.StrikerZone--;
                        if (CurrPlayer.StrikerZone < -1) CurrPlayer.StrikerZone = -1;
                        //Reset striker position
                        if (CurrPlayer.StrikerZone == 0) CarrumMen[PlayerStrikerIndex].Position = Players[CurrentPlayer].StrikerDefaultPosition;
                }
                //Right shoulder
                if (currentGamePadState.Buttons.RightShoulder == ButtonState.Released && lastGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                {
                        CurrPlayer.StrikerZone++;
                        if (CurrPlayer.StrikerZone > 1) CurrPlayer.StrikerZone = 1;
                        //Reset striker position
                        if (CurrPlayer.StrikerZone == 0) CarrumMen[PlayerStrikerIndex].Position = Players[CurrentPlayer].StrikerDefaultPosition;
                }
                
                // Zones -1 and 1 pin the striker to the current player's LeftMoon or RightMoon
                // spot on every call, ignoring the stick. If that spot overlaps any other man,
                // Players[CurrentPlayer] is set back to zone 0 and the striker returns to its
                // default position.
                if (CurrPlayer.StrikerZone == -1)
                {
                    CarrumMen[PlayerStrikerIndex].Position = Players[CurrentPlayer].LeftMoon;
                    //If it is colliding then get it out
                    for (int a = 0; a < CarrumMen.Count; a++)
                    {
                        if (a != PlayerStrikerIndex && CarrumMen[PlayerStrikerIndex].Colliding(CarrumMen[a]))
                        {
                            Players[CurrentPlayer].StrikerZone = 0;
                            CarrumMen[PlayerStrikerIndex].Position = Players[CurrentPlayer].StrikerDefaultPosition;
                        }
                    }
                }
                // Same as the LeftMoon case, using RightMoon for zone 1.
                if (CurrPlayer.StrikerZone == 1)
                {
                    CarrumMen[PlayerStrikerIndex].Position = Players[CurrentPlayer].RightMoon;
                    //If it is colliding then get it out
                    for (int a = 0; a < CarrumMen.Count; a++)
                    {
                        if (a != PlayerStrikerIndex && CarrumMen[PlayerStrikerIndex].Colliding(CarrumMen[a]))
                        {
                            Players[CurrentPlayer].StrikerZone = 0;
                            CarrumMen[PlayerStrikerIndex].Position = Players[CurrentPlayer].StrikerDefaultPosition;
                        }
                    }
                }
                //Handle striker in the default zone
                if (CurrPlayer.StrikerZone == 0)
                {
                    //Move the striker across
                    if (CurrPlayer.TableSide == 0 || CurrPlayer.TableSide == 2) CarrumMen[PlayerStrikerIndex].Position += new Vector3(NewPosition.X, 0, 0);
                    // In zone 0 the striker moves only along its baseline: X from the stick's X
                    // for sides 0 and 2, and Z from the stick's Y for sides 1 and 3.
                    if (CurrPlayer.TableSide == 1 || CurrPlayer.TableSide == 3) CarrumMen[PlayerStrikerIndex].Position += new Vector3(0, 0, NewPosition.Y);
                    //Handle collision when moving it around
                    bool Trig = true;
                    // After each push the loop rescans all men and ends only when a full pass
                    // finds no overlap. A push repeats the last stick step, but a step below 0.01,
                    // including no input or any negative move, becomes -0.1. A positive step of
                    // 0.01 or more keeps going that way. For example, a motionless striker
                    // touching a man moves by -0.1 at a time until it is clear.
                    while (Trig)
                    {
                        Trig = false;
                        for (int a = 0; a < CarrumMen.Count; a++)
                        {
                            if (a != PlayerStrikerIndex && CarrumMen[PlayerStrikerIndex].Colliding(CarrumMen[a]))
                            {
                                if (CurrPlayer.TableSide == 0 || CurrPlayer.TableSide == 2)
                                {
                                    if (NewPosition.X < 0.01f) NewPosition.X = -0.1f;
                                    Trig = true;
                                    CarrumMen[PlayerStrikerIndex].Position += new Vector3(NewPosition.X, 0, 0);
                                }
                                if (CurrPlayer.TableSide == 1 || CurrPlayer.TableSide == 3)
                                {
                                    if (NewPosition.Y < 0.01f) NewPosition.Y = -0.1f;
                                    Trig = true;
                                    CarrumMen[PlayerStrikerIndex].Position += new Vector3(0, 0, NewPosition.Y);
                                }
                            }
                        }
                    }

                
                    //If we are outside the striker movement zone
                    if (CurrPlayer.TableSide == 0 || CurrPlayer.TableSide == 2)
                    {
                        // The striker is then walked back inside ±95/ScaleFactor in steps of 0.1,
                        // ending within 0.1 inside the limit. For example, with ScaleFactor 1 an X
                        // of 97.25 steps down to about 94.95.
                        while (CarrumMen[PlayerStrikerIndex].Position.X > 95 / ScaleFactor)
                            CarrumMen[PlayerStrikerIndex].Position -= new Vector3(0.1f, 0, 0);
                        while (CarrumMen[PlayerStrikerIndex].Position.X < -95 / ScaleFactor)
                            CarrumMen[PlayerStrikerIndex].Position += new Vector3(0.1f, 0, 0);
                    }
                    // Sides 1 and 3 apply the same limit and stepping to Z.
                    if (CurrPlayer.TableSide == 1 || CurrPlayer.TableSide == 3)
                    {
                        while (CarrumMen[PlayerStrikerIndex].Position.Z > 95 / ScaleFactor)
                            CarrumMen[PlayerStrikerIndex].Position -= new Vector3(0, 0, 0.1f);
                        while (CarrumMen[PlayerStrikerIndex].Position.Z < -95 / ScaleFactor)
                            CarrumMen[PlayerStrikerIndex].Position += new Vector3(0, 0, 0.1f);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the prompt textures for the current player's state on each call. All start as
        /// BlankTexture, so states not handled below, such as HittingStriker or WaitForMen, show no
        /// prompts. Content.Load runs every pass, and XNA's ContentManager returns its already
        /// loaded asset for a repeated name.
        /// </summary>
        protected void UpdateControlDisplay()
        {
            //Add a button for dpad control
            AButton = BlankTexture;
            // YButton is never given a sprite here; the replay prompt goes in the BButton slot.
            YButton = BlankTexture;
            BButton = BlankTexture;
            LStick = BlankTexture;
            RStick = BlankTexture;

            // In replay mode only the A slot gets a sprite, and the state-based prompts below are
            // skipped.
            if (InReplayMode == true)
            {
                AButton = Content.Load<Texture2D>(@"Sprites\YSaveReplay");
            }
            if (InReplayMode != true)
            {
                if (Players[CurrentPlayer].PlayerStatus == PositioningStriker)
                {
                    AButton = Content.Load<Texture2D>(@"Sprites\AContinue");
                    BButton = BlankTexture;
                    // The replay prompt appears only in a game with NetStatus 0, and only after a
                    // shot has been snapshotted.
                    if (CurrentGame.NetStatus == 0 && ReplayAvailable)
                        BButton = Content.Load<Texture2D>(@"Sprites\YReplay");
                    LStick = Content.Load<Texture2D>(@"Sprites\PositionStriker");
                    RStick = Content.Load<Texture2D>(@"Sprites\MoveCamera");
                }
                if (Players[CurrentPlayer].PlayerStatus == Aiming)
                {
                    AButton = Content.Load<Texture2D>(@"Sprites\APower");
                    BButton = Content.Load<Texture2D>(@"Sprites\BReposition");
                    LStick = Content.Load<Texture2D>(@"Sprites\Aim");
                    RStick = Content.Load<Texture2D>(@"Sprites\MoveCamera");
                }
                // While charging, the left-stick prompt is blank because the aim block runs only
                // in Aiming.
                if (Players[CurrentPlayer].PlayerStatus == SettingPower)
                {
                    AButton = Content.Load<Texture2D>(@"Sprites\Fire");
                    BButton = BlankTexture;
                    LStick = BlankTexture;
                    RStick = Content.Load<Texture2D>(@"Sprites\MoveCamera");
                }
            }
        }
        #endregion
    }
}
