using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;

namespace Carrum
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Carrum : Game
    {
        /// <summary>
        /// remove all men from the board and replace them at their starting position
        /// </summary>
        protected void ReRack()
        {
            CurrentGame.ShotNumber = 0;
            CurrentGame.TurnNumber = 0;

            // play rerack sound
            SoundBank1.PlayCue("ReRack");

            // zero playerpot count and pot match list
            foreach (Player P1 in Players)
            {
                // Only the first Potted slots were filled, so resetting that many clears every
                // recorded pot before the count is zeroed.
                for (int i = 0; i < P1.Potted; i++)
                    P1.Pots[i] = -1;

                P1.Potted = 0;
            }

            // clear list when game or previous po finishes
            CarrumMen.Clear();
            CarrumMen = new List<CarrumMan>();

            Fireworks.Clear();

            CarrumMan queen = new CarrumMan();
            queen.Initialise();

            // Default the queen to the center of the board.
            queen.Position = BoardSetup[0];

            // Set the queen's friction.
            queen.Mass = 3;
            queen.Friction = GameOptions.Friction;

            // Load the queen's composite model.
            if (GameOptions.MenSet == 1 || CurrentGame.NetStatus > 0)
                queen.Model = Content.Load<Model>(@"Models\Queen");

            if (GameOptions.MenSet == 2 && CurrentGame.NetStatus == 0)
                queen.Model = Content.Load<Model>(@"Models\Queen2");

            if (GameOptions.MenSet == 3 && CurrentGame.NetStatus == 0)
                queen.Model = Content.Load<Model>(@"Models\PoolQueen");

            // Assign the queen's type.
            queen.Type = 0;
            // Men use radius 7.5 and the striker 10, both divided by ScaleFactor, so collision
            // tests treat the striker as larger.
            queen.Radius = (7.5f / ScaleFactor);
            queen.Velocity = new Vector3(0, 0, 0);

            CarrumMen.Add(queen);

            int BoardPointCount = 19;

            // add the men to the middle of the board
            for (float a = 1; a < BoardPointCount; a++)
            {
                CarrumMan man = new CarrumMan();
                man.Initialise();

                // Set the man's starting position.
                man.Position = BoardSetup[(int)a];

                // Set the man's friction.
                man.Mass = 3;
                man.Friction = GameOptions.Friction;

                // Load every other man as a black man.
                if (a / 2 == (int)(a / 2))
                {
                    if (GameOptions.MenSet == 1 || CurrentGame.NetStatus > 0)
                        man.Model = Content.Load<Model>(@"Models\Black");
                    
                    if (GameOptions.MenSet == 2 && CurrentGame.NetStatus == 0)
                        man.Model = Content.Load<Model>(@"Models\Black2");
                    
                    if (GameOptions.MenSet == 3 && CurrentGame.NetStatus == 0)
                        man.Model = Content.Load<Model>(@"Models\PoolBlack");
                    
                    man.Type = 2;
                }

                // Load all other men as the white men.
                if (a / 2 != (int)(a / 2))
                {
                    if (GameOptions.MenSet == 1 || CurrentGame.NetStatus > 0)
                        man.Model = Content.Load<Model>(@"Models\White");

                    if (GameOptions.MenSet == 2 && CurrentGame.NetStatus == 0)
                        man.Model = Content.Load<Model>(@"Models\White2");
                    
                    if (GameOptions.MenSet == 3 && CurrentGame.NetStatus == 0)
                        man.Model = Content.Load<Model>(@"Models\PoolWhite");
                    
                    man.Type = 1;
                }

                man.Radius = (7.5f / ScaleFactor);
                man.Velocity = new Vector3(0, 0, 0);

                CarrumMen.Add(man);
            }

            if (CurrentGame.CurrentFrameNumber == 0)
            {
                // reset player scores if first frame of game
                foreach (Player P1 in Players)
                {
                    P1.RunningScore = 0;
                }

                // determine first break
                CurrentPlayer = CurrentGame.FirstBreak;
            }

            // determine first break
            CurrentPlayer = CurrentGame.FirstBreak + CurrentGame.CurrentFrameNumber;

            // Wraps the frame-based break order round the player count; with 2 players, FirstBreak
            // 1 and frame 2, 3 becomes 1, so breaks alternate frame by frame.
            while (CurrentPlayer > (Players.Count - 1))
            {
                CurrentPlayer -= (int)Players.Count();
            }
            // ResetPlayer must run after the men are re-added, since it appends the striker to
            // CarrumMen and records its index.
            ResetPlayer(CurrentPlayer);

            // zero pocketed flag 
            Pocketed = false;

            // increment frame number
            CurrentGame.CurrentFrameNumber++;

            if (CurrentGame.GameIsFinished)
            {
                // if game is won, redirect to the main menu
                MainMenuMode = true;
                // Presence mode is set by raw number cast to the enum.
                SetPresence((GamerPresenceMode)46);
            }
        }

        /// <summary>
        ///  vibrate controller
        /// </summary>
        /// <param name="PlayerNumber">player index</param>
        protected void ControllerVibrate(int PlayerNumber)
        {
            // Vibration is recorded as an end time half a second from now.
            Players[PlayerNumber].VibrateUntil = DateTime.Now.Add(new TimeSpan(0, 0, 0, 0, 500));
        }

        /// <summary>
        ///  Set up the Striker for firing & Initialise movement - called on miss or turn start
        /// </summary>
        protected void ResetPlayer(int player)
        {
            bool SignedIn = false;

            // Signed-in profiles are looked up only for local human players; AI and networked
            // players keep whatever profile they already have.
            if (CurrentGame.NetStatus == 0 && Players[player].IsAIPlayer == false)
            {
                foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
                {
                    if (signedInGamer.PlayerIndex == Players[player].Controller)
                    {
                        Players[player].Profile = signedInGamer.GetProfile();
                        Players[player].Tag = signedInGamer.Gamertag;
                        Players[player].SignInStatus = 1;
                        SignedIn = true;
                    }
                }
            }

            // A local human whose controller has no signed-in gamer loses any profile held from
            // before.
            if (SignedIn == false && Players[player].IsAIPlayer == false && CurrentGame.NetStatus == 0)
            {
                Players[player].SignInStatus = 0;
                Players[player].Profile = null;
            }

            Camera.LookAtOffset = Vector3.Zero;

            //reset power and pocketed flag
            Power = 0;
            Pocketed = false;

            // unload any debris pocketed from previous turn
            for (int b = 0; b < CarrumMen.Count; b++)
            {
                // Removing shifts later items down; restarting at 0 keeps any striker from being
                // skipped, though index 0 itself is then not rechecked until the loop advances
                // past it.
                if (CarrumMen[b].Type == 3)
                {
                    CarrumMen.RemoveAt(b);
                    b = 0;
                }
            }

            // zero AI choice flag
            if (Players[player].IsAIPlayer)
            {
                Players[player].AIPlayerChoiceMade = false;
            }
            ActiveController = Players[player].Controller;
            Players[player].StrikerZone = 0;

            // clear POT match list
            PottedThisTurn.Clear();

            // create player striker and add to carrum men list
            CarrumMan striker = new CarrumMan();
            striker.Initialise();

            // Default it to its docking position in the player's baseline.
            striker.Position = Players[player].StrikerDefaultPosition;

            // Make it face the 'goal'.
            striker.Direction = Vector3.Forward;

            // Set its static and kinetic frictions.
            striker.Friction = GameOptions.Friction * 0.7f;
            striker.Mass = 3;

            // Load its composite model.
            striker.Radius = (10 / ScaleFactor);
            striker.Type = 3;
            striker.Velocity = new Vector3(0, 0, 0);
            // The model comes from CurrentPlayer rather than the player argument, so the two are
            // expected to match when this runs.
            striker.Model = Players[CurrentPlayer].Striker;

            // Add it to the list of men on the board.
            CarrumMen.Add(striker);

            // The striker is appended last, so this index stays valid only until CarrumMen is
            // reordered or an earlier item is removed.
            PlayerStrikerIndex = CarrumMen.IndexOf(striker);

            CameraRotation = new Vector2(Players[CurrentPlayer].DefaultCamRotation, .7f);
            Players[CurrentPlayer].PlayerStatus = PositioningStriker;

            // for an AI player, move the striker to random positions in the baseline
            // until one is found where it collides with no other piece
            if (Players[player].IsAIPlayer)
            {
                
                // Gives the computer player a four-second pause before it acts.
                AIWaitUntil = DateTime.Now.Add(new TimeSpan(0, 0, 4));

                bool found1 = false;
                // Gives up after 1000 tries when every spot on the baseline is covered.
                int tries = 0;

                while (found1 == false && tries++ < 1000)
                {
                    Vector3 v1 = Players[player].StrikerDefaultPosition;
                    Vector3 v2 = Vector3.Zero;
                    // This value is overwritten below; only the second draw sets the offset.
                    int v3 = Rnd1.Next(50);

                    // Sides 0 and 2 slide the striker along X, sides 1 and 3 along Z, matching the
                    // orientation of each baseline.
                    if (Players[player].TableSide == 0 || Players[player].TableSide == 2)
                    {
                        v2 = new Vector3(5, 0, 0);
                    }

                    if (Players[player].TableSide == 1 || Players[player].TableSide == 3)
                    {
                        v2 = new Vector3(0, 0, 5);
                    }

                    // Next(18) gives 0..17, so v3 ranges from 9 down to -8, an offset of -40 to
                    // +45 units along the baseline axis in steps of 5.
                    v3 = 9 - Rnd1.Next(18);

                    v2 *= v3;
                    v1 = v1 + v2;

                    CarrumMen[PlayerStrikerIndex].Position = v1;

                    // Move the AI Players Striker to a random position in the base line.


                    found1 = true;


                    // check for collision in Striker Zone
                    foreach (CarrumMan man in CarrumMen)
                    {
                        // Don't check for collision with itself.
                        if (man.Type != 3)
                            if (CarrumMen[PlayerStrikerIndex].Colliding(man))
                                found1 = false;
                    }
                }
            }


            Pocketed = false;

            // Aims at the point halfway between the board origin and the striker's dock.
            Players[player].AimPoint = Players[player].StrikerDefaultPosition / 2;

        }

        /// <summary>
        /// Replace a pocketed man
        /// </summary>
        protected void ReplaceMan(int Type)
        {

            CarrumMan replacement = new CarrumMan();
            replacement.Initialise();
            bool found = false;

            // Set the replacement's friction coefficient.
            replacement.Mass = 3;
            replacement.Friction = GameOptions.Friction;

            // Load this man's composite model.
            if (Type == 0)
            {
                if (GameOptions.MenSet == 1 || CurrentGame.NetStatus > 0)
                    replacement.Model = Content.Load<Model>(@"Models\Queen");
                
                if (GameOptions.MenSet == 2 && CurrentGame.NetStatus == 0)
                    replacement.Model = Content.Load<Model>(@"Models\Queen2");
                
                if (GameOptions.MenSet == 3 && CurrentGame.NetStatus == 0)
                    replacement.Model = Content.Load<Model>(@"Models\PoolQueen");
            }

            if (Type == 1)
            {
                if (GameOptions.MenSet == 1 || CurrentGame.NetStatus > 0)
                    replacement.Model = Content.Load<Model>(@"Models\White");

                if (GameOptions.MenSet == 2 && CurrentGame.NetStatus == 0)
                    replacement.Model = Content.Load<Model>(@"Models\White2");

                if (GameOptions.MenSet == 3 && CurrentGame.NetStatus == 0)
                    replacement.Model = Content.Load<Model>(@"Models\PoolWhite");
     
            }

            if (Type == 2)
            {
                if (GameOptions.MenSet == 1 || CurrentGame.NetStatus > 0)
                    replacement.Model = Content.Load<Model>(@"Models\Black");

                if (GameOptions.MenSet == 2 && CurrentGame.NetStatus == 0)
                    replacement.Model = Content.Load<Model>(@"Models\Black2");

                if (GameOptions.MenSet == 3 && CurrentGame.NetStatus == 0)
                    replacement.Model = Content.Load<Model>(@"Models\PoolBlack");
            }

            // Assign this man's type.
            replacement.Type = Type;
            replacement.Radius = (7.5f / ScaleFactor);
            replacement.Velocity = new Vector3(0, 0, 0);

            // We need to make sure that the replaced man doesn't inadvertently land
            // on top of another man on the board, so first we check for collision.
            foreach (CarrumMan man in CarrumMen)
            {
                // The replacement keeps the position set by Initialise until a clash is found; the
                // loop below only moves it when that first spot is taken.
                if (man.Colliding(replacement))
                    found = true;
            }

            float Offset1 = 0;
            float Offset2 = 0;

            // While our test position is in conflict, we step outward along a spiral.
            while (found == true)
            {

                // Each step grows the radius by 1 and the angle by 0.01 radians, tracing a spiral
                // out from the origin; after 100 steps the test point is 100 units out at about 57
                // degrees. The spiral starts at the centre whatever the first test position was.
                Offset2 += .01f;
                Offset1 += 1;
                replacement.Position.X = Offset1 * (float)Math.Sin(Offset2);
                replacement.Position.Z = Offset1 * (float)Math.Cos(Offset2);

                found = false;
                // The list does not yet contain the replacement, so it cannot collide with itself
                // here.
                foreach (CarrumMan man in CarrumMen)
                {
                    if (man.Colliding(replacement))
                        found = true;
                }
            }

            // If we've found a suitable position, we add our new man to the list of men on the board.
            CarrumMen.Add(replacement);
        }
    }
}
