/*
 * Applies the scoring and foul rules to pieces that drop into pockets, and also runs a rule-free
 * pass for replays. HandlePockets scans CarrumMen, and for each piece whose PocketCheck reports a
 * pot it picks at most one branch by Type (0 queen, 1 and 2 men, 3 striker), with
 * ManceCheckCompleted keeping later branches off that piece. A branch updates Potted and Pots (its
 * own slot's or the opponent's) or OwingFromFouls, and sets the Pocketed, QueenPocketed and
 * QueenMissed flags. It also queues messages, effects and sound, sends game state for networked
 * players, removes the piece and restarts the scan at index 0. QueenPocketed outlives the call, so
 * a queen potted in game type 2 stays pending until an own-colour man covers it, possibly on a
 * later shot. After the scan, Pocketed decides whether tutorial slides change.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Carrum
{
    /// <summary>
    /// The main game class of Carrum.
    /// </summary>
    public partial class Carrum : Game
    {
        /// <summary>
        /// The loop bound calls Count() on every pass, so it follows the list as pieces are
        /// removed. Checks run in a fixed order: queen, man of colour 1, man of colour 2, striker,
        /// wrong-colour man, then queen cover. The first check that handles a piece sets
        /// ManceCheckCompleted. The tail of each pass updates fireworks, advances the pot counter
        /// and restarts the scan.
        /// </summary>
        protected void HandlePockets()
        {
            // CurrentPlayer 0 and 2 share score slot 0, and 1 and 3 share slot 1. Scores go to
            // Players[CurrentPlayerActual], while the AI, network and message checks read
            // Players[CurrentPlayer]. Any other CurrentPlayer value leaves -1.
            int CurrentPlayerActual = -1;

            if ((CurrentPlayer == 0) || (CurrentPlayer == 2)) { CurrentPlayerActual = 0; }
            if ((CurrentPlayer == 1) || (CurrentPlayer == 3)) { CurrentPlayerActual = 1; }

            int PreviouslyPotted = Players[CurrentPlayerActual].Potted;
            bool ManceCheckCompleted = false;

            //  First loop through all carrums still on the board!
            for (int x = 0; x < CarrumMen.Count(); x++)	
            {
                //  Have we potted one?
                if (CarrumMen[x].PocketCheck())
                {
                    //  Yes.
                    // Kept for the firework links below, as each RemoveAt resets x.
                    int PottedIndex = x;
                    // Worked out from Potted before this pot is counted, so it marks the next free
                    // slot. Slot 0 fills rightwards from X+12 and slot 1 leftwards from X+263, at
                    // 25 per pot: with Potted at 3 that is X+87 or X+188. Only the frames-win
                    // bursts below use it.
                    Vector2 ActScoreBarPosition = Vector2.Zero;

                    //  Work out where the pot will appear on the score bar
                    //  Player 1 or 2
                    if (CurrentPlayerActual == 0) { ActScoreBarPosition = new Vector2(Players[CurrentPlayerActual].ActiveScoreBarPosition.X + 12 + Players[CurrentPlayerActual].Potted * 25, Players[CurrentPlayerActual].ActiveScoreBarPosition.Y); }
                    if (CurrentPlayerActual == 1) { ActScoreBarPosition = new Vector2(Players[CurrentPlayerActual].ActiveScoreBarPosition.X + 263 - Players[CurrentPlayerActual].Potted * 25, Players[CurrentPlayerActual].ActiveScoreBarPosition.Y); }
                    
                    // Every pocketed piece is recorded here before any rule decides whether it
                    // counts, so strikers, fouls and missed queens appear in PottedThisTurn too.
                    PottedThisTurn.Add(CarrumMen[x].Type);
                    
                    // Cleared for each piece. The branch that handles the piece sets it, which
                    // skips the remaining checks and triggers the restart at the end of the pass.
                    ManceCheckCompleted = false;

                    //  Queen potted!!!
                    if ((CarrumMen[x].Type == 0) && !ManceCheckCompleted)
                    {
                        //  Does the queen have to be covered?
                        if (CurrentGame.Type == 2)
                        {
                            // In this game type a pocketed queen leaves the board either way. With
                            // at least one man already potted it is held as pending in
                            // QueenPocketed and not yet stored in Pots; with none it counts as
                            // missed.
                            if (Players[CurrentPlayerActual].Potted > 0)
                            {
                                // Only a local human (not AI, NetGameStatus 0) gets the message,
                                // while the effects, sound and flags below apply to every player.
                                if (!Players[CurrentPlayer].IsAIPlayer && (Players[CurrentPlayer].NetGameStatus == 0))
                                {
                                    MsgBox CovBox = DefaultMsgBox;
                                    CovBox.Icon = Content.Load<Texture2D>(@"Sprites\MasBox\QueenIcon");
                                    CovBox.Title = " ";
                                    CovBox.Type = 0;
                                    CovBox.Size = new Vector2(640, 256);
                                    CovBox.Message = "You have to pot another of your \nmen to cover the queen.";
                                    CovBox.DisplayPhase = 1;
                                    Messages.Add(CovBox);
                                }
                                //  YES!  Display a firework!
                                InvokeFireworks(Queen, CarrumMen[x].Position, 6);
                                //  Network-user?  Send the game state!
                                if ((Players[CurrentPlayer].NetGameStatus != 5) & (Players[CurrentPlayer].NetGameStatus != 0))
                                {
                                    // Any NetGameStatus other than 0 and 5 sends the state. The
                                    // send runs before this piece is removed and before the flags
                                    // below change.
                                    SendGameState();
                                }
                                
                                //  Sparklebit
                                InvokeSparklers(Vector3.Zero);
                                // This call reads the piece's Position, so it has to stay ahead of
                                // RemoveAt(x).
                                InvokeSparklers(CarrumMen[x].Position);
                                // Removal shifts the later pieces down one place. x is reset here
                                // and set again to -1 at the end of the pass, so the scan restarts
                                // from the first piece.
                                CarrumMen.RemoveAt(x);
                                x = 0;
                                ManceCheckCompleted = true;
                                // Because QueenPocketed is class state, own-colour men now skip
                                // the two colour branches and reach the cover branch further down,
                                // in this scan or a later call.
                                QueenPocketed = true;
                                QueenMissed = false;
                                Pocketed = true;
                                SoundBank1.PlayCue("PocketMan");
                            }

                            // The queen was potted before any of the player's men, so it is
                            // removed without being scored and QueenMissed is set. The two Potted
                            // checks cannot both match because neither branch changes Potted.
                            if (Players[CurrentPlayerActual].Potted < 1)
                            {
                                //  Network-user?  Send the game state!
                                if ((Players[CurrentPlayer].NetGameStatus != 5) & (Players[CurrentPlayer].NetGameStatus != 0))
                                {
                                    SendGameState();
                                }

                                CarrumMen.RemoveAt(x);
                                x = 0;
                                ManceCheckCompleted = true;
                                QueenPocketed = false;
                                QueenMissed = true;
                                Pocketed = false;
                            }
                        }

                        //  Playing frames?
                        if ((CurrentGame.Type == 1) || (CurrentGame.Type == 3))
                        {
                            //  Potted all nine men before the queen?
                            if (Players[CurrentPlayerActual].Potted == 9)
                            {
                                //  Yes!  That's the win!  Put the queen in the spare slot!
                                Players[CurrentPlayerActual].Potted++;
                                // Potted goes from 9 to 10 and the queen is stored as type 0 in
                                // Pots[9], so Pots needs at least ten slots. QueenPocketed is not
                                // set because the queen counts at once, and the Potted < 9 check
                                // below no longer matches.
                                Players[CurrentPlayerActual].Pots[Players[CurrentPlayerActual].Potted - 1] = 0;
                                ManceCheckCompleted = true;
                                Pocketed = true;
                                SoundBank1.PlayCue("QueenCovered");

                                //  YES!  Display a firework!
                                Firework Doesnotsomuch = new Firework();
                                InvokeFireworks(Queen, CarrumMen[x].Position, 6);
                                                                                                                  
                                Firework2D FW2D = new Firework2D();
                                // The six 2D bursts all start at ActScoreBarPosition with the same
                                // numbers and differ only in colour and the last vector.
                                FW2D.Initialise(ImpactStars, ActScoreBarPosition, -2.0f, 0.00004f, 0.00002f, Color.Red, new Vector2(0.003f, 0.0f));
                                Fireworks2D.Add(FW2D);

                                FW2D = new Firework2D();
                                FW2D.Initialise(ImpactStars, ActScoreBarPosition, -2.0f, 0.00004f, 0.00002f, Color.Pink, new Vector2(0.0f, 0.1f));
                                Fireworks2D.Add(FW2D);

                                FW2D = new Firework2D();
                                FW2D.Initialise(ImpactStars, ActScoreBarPosition, -2.0f, 0.00004f, 0.00002f, Color.LightPink, new Vector2(0.0f, 0.1f));
                                Fireworks2D.Add(FW2D);

                                FW2D = new Firework2D();
                                FW2D.Initialise(ImpactStars, ActScoreBarPosition, -2.0f, 0.00004f, 0.00002f, Color.White, new Vector2(-0.003f, 0.0f));
                                Fireworks2D.Add(FW2D);

                                FW2D = new Firework2D();
                                FW2D.Initialise(ImpactStars, ActScoreBarPosition, -2.0f, 0.00004f, 0.00002f, Color.MediumVioletRed, new Vector2(0.0f, 0.1f));
                                Fireworks2D.Add(FW2D);

                                FW2D = new Firework2D();
                                FW2D.Initialise(ImpactStars, ActScoreBarPosition, -2.0f, 0.00004f, 0.00002f, Color.HotPink, new Vector2(0.0f, 0.1f));
                                Fireworks2D.Add(FW2D);

                                //  Network-user?  Send the game state!
                                if ((Players[CurrentPlayer].NetGameStatus != 5) & (Players[CurrentPlayer].NetGameStatus != 0))
                                {
                                    SendGameState();
                                }

                                //  Sparklebit
                                InvokeSparklers(Vector3.Zero);
                                // The sparkler pair runs twice in this branch, and both pairs stay
                                // before RemoveAt because they read the piece's position.
                                InvokeSparklers(CarrumMen[x].Position);

                                InvokeSparklers(Vector3.Zero);
                                InvokeSparklers(CarrumMen[x].Position);
                                CarrumMen.RemoveAt(x);
                                x = 0;
                            }

                            //  We haven't!  That's a foul!
                            if (Players[CurrentPlayerActual].Potted < 9)
                            {
                                // In frames, any queen pot with fewer than nine men potted is a
                                // foul: the queen is removed unscored and QueenMissed is set. Here
                                // the foul zoomer activates only for a local human.
                                if (!Players[CurrentPlayer].IsAIPlayer && (Players[CurrentPlayer].NetGameStatus == 0))
                                {
                                    MsgBox CovBox = DefaultMsgBox;
                                    CovBox.Icon = Content.Load<Texture2D>(@"Sprites\MasBox\QueenIcon");
                                    CovBox.Title = " ";
                                    CovBox.Type = 0;
                                    CovBox.DisplayPhase = 1;
                                    CovBox.Size = new Vector2(640, 256);
                                    CovBox.Message = "You have to pot the Queen LAST\nwhen playing frames.";
                                    FoulZoomer.Activate();
                                    Messages.Add(CovBox);
                                }
                                //  Network-user?  Send the game state!
                                if ((Players[CurrentPlayer].NetGameStatus != 5) & (Players[CurrentPlayer].NetGameStatus != 0))
                                {
                                    SendGameState();
                                }

                                CarrumMen.RemoveAt(x);
                                x = 0;
                                ManceCheckCompleted = true;
                                QueenPocketed = false;
                                Pocketed = false;
                                QueenMissed = true;
                            }

                        }

                    }

                    //  Player's 1 men?
                    if ((CarrumMen[x].Type == 1) && !ManceCheckCompleted && !QueenPocketed)
                    {
                        // The man counts only when the player's ManColour is 1 and no queen waits
                        // for cover. Otherwise it falls through to the wrong-colour foul or, with
                        // a queen pending, to the cover branch.
                        if (Players[CurrentPlayerActual].ManColour == 1)
                        {
                            //  Bomb!
                            Firework Firw = new Firework();
                            
                            InvokeFireworks(FlyingStar, CarrumMen[x].Position, 6);

                            //  Add them to the potted segment of the score sheet
                            Players[CurrentPlayerActual].Potted++;
                            // Potted is raised first and then used as a one-based count, so the
                            // man lands in the next free slot: Potted 4 becomes 5 and Pots[4] gets
                            // 1.
                            Players[CurrentPlayerActual].Pots[Players[CurrentPlayerActual].Potted - 1] = CarrumMen[x].Type;

                            InvokeScoreSparkle();

                            //  Network-user?  Send the game state!
                            if ((Players[CurrentPlayer].NetGameStatus != 5) & (Players[CurrentPlayer].NetGameStatus != 0))
                            {
                                SendGameState();
                            }
                                                       
                            //  Sparklebit
                            InvokeSparklers(Vector3.Zero);
                            InvokeSparklers(CarrumMen[x].Position);
                            CarrumMen.RemoveAt(x);
                            x = 0;
                            ManceCheckCompleted = true;
                            Pocketed = true;
                            SoundBank1.PlayCue("PocketMan");
                        }
                    }

                    //  Player's 2 men?
                    if ((CarrumMen[x].Type == 2) && !ManceCheckCompleted && !QueenPocketed)
                    {
                        // Same rules as the colour 1 branch, for a player whose ManColour is 2.
                        if (Players[CurrentPlayerActual].ManColour == 2)
                        {
                            //  Bomb!
                            InvokeFireworks(FlyingStar, CarrumMen[x].Position, 6);
                            
                            //  Add them to the potted segment of the score sheet
                            Players[CurrentPlayerActual].Potted++;
                            Players[CurrentPlayerActual].Pots[Players[CurrentPlayerActual].Potted - 1] = CarrumMen[x].Type;

                            //  Network-user?  Send the game state!
                            if ((Players[CurrentPlayer].NetGameStatus != 5) & (Players[CurrentPlayer].NetGameStatus != 0))
                            {
                                SendGameState();
                            }
                                   
                            //  Sparklebit
                            InvokeSparklers(Vector3.Zero);
                            InvokeSparklers(CarrumMen[x].Position);
                            CarrumMen.RemoveAt(x);
                            x = 0;
                            ManceCheckCompleted = true;
                            Pocketed = true;
                            SoundBank1.PlayCue("PocketMan");
                            InvokeScoreSparkle();
                            
                        }
                    }

                    //  Striker potted?
                    if ((CarrumMen[x].Type == 3) && !ManceCheckCompleted)
                    {
                        // A potted striker is a foul whether or not a queen is pending. The
                        // message and tutorial switch go only to a local human; the foul debt,
                        // zoomer, sound and flags apply to every player.
                        if (!Players[CurrentPlayer].IsAIPlayer && (Players[CurrentPlayer].NetGameStatus == 0))
                        {
                            MsgBox FoulBox = DefaultMsgBox;
                            FoulBox.Size = new Vector2(640, 256);
                            FoulBox.Title = "Foul!";
                            FoulBox.Type = 0;
                            FoulBox.DisplayPhase = 1;
                            FoulBox.Icon = Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
                            FoulBox.Message = "You mustn't pot your \nown Striker!  You lose control of \nthe board.";
                            // In game type 3 the message drops the line about losing control of
                            // the board.
                            if (CurrentGame.Type == 3) { FoulBox.Message = "You mustn't pot your \nown Striker!"; }
                            FoulZoomer.Activate();
                            // The tutorial switch takes two calls. Any mode other than 3 or 4 is
                            // moved to 3, and only a later call that finds mode 4 sets slide 8 and
                            // mode 1. Nothing changes if slide 8 is already current. The same
                            // pattern is used for every slide below.
                            if ((TutorialSlides.CurrentSlide != 8) && (TutorialSlides.TransitionMode != 3) && (TutorialSlides.TransitionMode != 4)) { TutorialSlides.TransitionMode = 3; }
                            if ((TutorialSlides.CurrentSlide != 8) && (TutorialSlides.TransitionMode == 4))
                            {
                                TutorialSlides.CurrentSlide = 8;
                                TutorialSlides.TransitionMode = 1;
                            }
                        }

                        Firework CollectABeard = new Firework();
                        InvokeFireworks(BadMove, CarrumMen[x].Position, 3);
                        
                        //  Owe a man for the foul
                        Players[CurrentPlayerActual].OwingFromFouls++;

                        //  Network-user?  Send the game state!
                        if ((Players[CurrentPlayer].NetGameStatus != 5) & (Players[CurrentPlayer].NetGameStatus != 0))
                        {
                            SendGameState();
                        }
                       
                        CarrumMen.RemoveAt(x);
                        x = 0;
                        FoulZoomer.Activate();
                        SoundBank1.PlayCue("Foul");
                        Pocketed = false;
                        
                        // A foul while a queen waits for cover sets QueenMissed; QueenPocketed is
                        // left as it was.
                        if (QueenPocketed) { QueenMissed = true; }

                        ManceCheckCompleted = true;
                    }

                

                //  Opponent's men?
                if (!ManceCheckCompleted)
                {
                    // Men that the two colour branches skipped arrive here.
                    if ((CarrumMen[x].Type == 2) || (CarrumMen[x].Type == 1))
                    {
                        // A man whose type differs from ManColour is a foul. An own-colour man
                        // passes on to the cover check below.
                        if (CarrumMen[x].Type != Players[CurrentPlayerActual].ManColour)
                        {
                            //  Foul!
                            if (CurrentGame.Type != 3)
                            {
                                // Outside game type 3 the potted man is credited to the other slot
                                // as one of its own. For example, when slot 0 fouls with
                                // Players[1].Potted at 2, that becomes 3 and Pots[2] gets
                                // Players[1].ManColour.
                                if (CurrentPlayerActual == 0)
                                {
                                    Players[1].Potted++;
                                    Players[1].Pots[Players[1].Potted - 1] = Players[1].ManColour;
                                }
                                if (CurrentPlayerActual == 1)
                                {
                                    Players[0].Potted++;
                                    Players[0].Pots[Players[0].Potted - 1] = Players[0].ManColour;
                                }
                            }
                            
                            if (!Players[CurrentPlayer].IsAIPlayer && (Players[CurrentPlayer].NetGameStatus == 0))
                            {
                                MsgBox FoulBox = DefaultMsgBox;
                                FoulBox.Icon = Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
                                FoulBox.Title = "Foul!";
                                FoulBox.Type = 0;
                                FoulBox.DisplayPhase = 1;
                                FoulBox.Size = new Vector2(640, 256);
                                FoulBox.Message = "You mustn't pot your\nopponent's men.  You lose \ncontrol of the board.";
                                if (CurrentGame.Type == 3) { FoulBox.Message = "You mustn't pot your\nopponent's men."; }
                                FoulZoomer.Activate();
                                // Same two-call tutorial switch, to slide 7.
                                if ((TutorialSlides.CurrentSlide != 7) && (TutorialSlides.TransitionMode != 3) && (TutorialSlides.TransitionMode != 4)) { TutorialSlides.TransitionMode = 3; }
                                if ((TutorialSlides.CurrentSlide != 7) && (TutorialSlides.TransitionMode == 4))
                                {
                                    TutorialSlides.CurrentSlide = 7;
                                    TutorialSlides.TransitionMode = 1;
                                }
                            }
                            
                            Firework Tamblynazza = new Firework();
                            InvokeFireworks(BadMove, CarrumMen[x].Position, 1);
                            //  Network-user?  Send the game state!
                            if ((Players[CurrentPlayer].NetGameStatus != 5) & (Players[CurrentPlayer].NetGameStatus != 0))
                            {
                                SendGameState();
                            }
                            CarrumMen.RemoveAt(x);
                            x = 0;
                            // Pocketed is false after this foul, so the pot counter below does not
                            // advance for this piece.
                            Pocketed = false;

                            if (QueenPocketed) { QueenMissed = true; }
                            ManceCheckCompleted = true;

                            SoundBank1.PlayCue("Foul");
                            FoulZoomer.Activate();
                        }
                    }
                }

                // Only an own-colour man with a queen pending reaches the inner branch. Other
                // own-colour men were taken by the colour branches, and other-colour men by the
                // foul branch above.
                if (!ManceCheckCompleted)
                {
                    //  Men potted on the exact same check as queen covered?
                    if ((CarrumMen[x].Type == 2) || (CarrumMen[x].Type == 1))
                    {
                        if (!ManceCheckCompleted && QueenPocketed)
                        {
                            if (!Players[CurrentPlayer].IsAIPlayer && (Players[CurrentPlayer].NetGameStatus == 0))
                            {
                                MsgBox QNCBox = DefaultMsgBox;
                                QNCBox.Title = "Sweet!";
                                QNCBox.Type = 0;
                                QNCBox.DisplayPhase = 1;
                                QNCBox.Size = new Vector2(640, 256);
                                QNCBox.Icon = Content.Load<Texture2D>(@"Sprites\MasBox\QueenIcon");
                                QNCBox.Message = "You've covered the Queen!\nWin the frame for a\n3 point bonus!";
                                Messages.Add(QNCBox);
                            }

                            //  YES!  Display a firework!
                            InvokeFireworks(Queen, CarrumMen[x].Position, 1);
                                   
                            //  Store the queen
                            Players[CurrentPlayerActual].Potted++;
                            // The queen is stored before the covering man, so Potted rises by two.
                            // From 3, Pots[3] gets 0 and Pots[4] gets the man's type, leaving
                            // Potted at 5.
                            Players[CurrentPlayerActual].Pots[Players[CurrentPlayerActual].Potted - 1] = 0;
                            //  And the man we just potted
                            Players[CurrentPlayerActual].Potted++;
                            Players[CurrentPlayerActual].Pots[Players[CurrentPlayerActual].Potted - 1] = CarrumMen[x].Type;

                            //  Network-user?  Send the game state!
                            if ((Players[CurrentPlayer].NetGameStatus != 5) & (Players[CurrentPlayer].NetGameStatus != 0))
                            {
                                SendGameState();
                            }
                            
                            //  Sparklebit
                            InvokeSparklers(Vector3.Zero);
                            InvokeSparklers(CarrumMen[x].Position);

                            InvokeSparklers(Vector3.Zero);
                            InvokeSparklers(CarrumMen[x].Position);
                            CarrumMen.RemoveAt(x);
                            x = 0;
                            Pocketed = true;
                            // Clearing QueenPocketed ends the pending state, so the next
                            // own-colour man goes back through the ordinary colour branches.
                            QueenPocketed = false;
                            ManceCheckCompleted = true;
                            SoundBank1.PlayCue("QueenCovered");
                            InvokeScoreSparkle();

                        }
                    }
                }

                //  Any fireworks coming from that pot?
                for (int i = 0; i < Fireworks.Count; i++)
                {
                    // PottedIndex holds the piece's index from before removal. Fireworks tied to
                    // that index get FromMan -1, which matches no list index.
                    if (Fireworks[i].FromMan == PottedIndex) { Fireworks[i].FromMan = -1; }
                }




                // Pocketed is class state, as last set by a branch above: true for a counted pot,
                // false for a foul or missed queen. A queen in a game type outside 1 to 3 takes no
                // branch and leaves it unchanged.
                if (Pocketed)
                {
                    // PottedThisPlayer counts accepted pots for the zoomer. Values 1 to 10 load
                    // the matching sprite and play a cue; above 10 the last sprite stays, but
                    // PotZoomer still activates.
                    CurrentGame.PottedThisPlayer++;
                    if (CurrentGame.PottedThisPlayer == 1)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot1Zoomer");
                        SoundBank1.PlayCue("Pot1");
                    }
                    if (CurrentGame.PottedThisPlayer == 2)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot2Zoomer");
                        SoundBank1.PlayCue("Pot2");
                    }
                    if (CurrentGame.PottedThisPlayer == 3)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot3Zoomer");
                        SoundBank1.PlayCue("Pot3");
                    }
                    if (CurrentGame.PottedThisPlayer == 4)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot4Zoomer");
                        SoundBank1.PlayCue("Pot4");
                    }
                    if (CurrentGame.PottedThisPlayer == 5)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot5Zoomer");
                        SoundBank1.PlayCue("Pot5");
                    }
                    if (CurrentGame.PottedThisPlayer == 6)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot6Zoomer");
                        SoundBank1.PlayCue("Pot6");
                    }
                    if (CurrentGame.PottedThisPlayer == 7)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot7Zoomer");
                        SoundBank1.PlayCue("Pot3");
                    }
                    if (CurrentGame.PottedThisPlayer == 8)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot8Zoomer");
                        SoundBank1.PlayCue("Pot8");
                    }
                    if (CurrentGame.PottedThisPlayer == 9)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot9Zoomer");
                        SoundBank1.PlayCue("Pot9");
                    }
                    if (CurrentGame.PottedThisPlayer == 10)
                    {
                        PotZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\Pot10Zoomer");
                        SoundBank1.PlayCue("Pot10");
                    }
                    PotZoomer.Activate();
                }




                // The piece was removed and the rest moved down, so the pass starts again at
                // index 0 and the piece that took its place is not skipped.
                if (ManceCheckCompleted) { x = -1; }
            }
                
            }

            //  Any pots?
            if (Pocketed)
            {
                // Runs after the scan and reads Players[CurrentPlayer]. A player that is not AI
                // gets a tutorial slide for the exact Potted counts 1, 2, 6, 7 and 9. A count that
                // is jumped over, such as 1 to 3 when covering the queen, shows no slide for it.
                if (!Players[CurrentPlayer].IsAIPlayer)
                {
                    //  Any player goes for their very first pot!
                    if (Players[CurrentPlayer].Potted == 1)
                    {
                        if ((TutorialSlides.CurrentSlide != 9) && (TutorialSlides.TransitionMode != 3) && (TutorialSlides.TransitionMode != 4)) { TutorialSlides.TransitionMode = 3; }
                        if ((TutorialSlides.CurrentSlide != 9) && (TutorialSlides.TransitionMode == 4))
                        {
                            TutorialSlides.CurrentSlide = 9;
                            TutorialSlides.TransitionMode = 1;
                        }
                    }
                    //  The player goes for their second pot.
                    if (Players[CurrentPlayer].Potted == 2)
                    {
                        if ((TutorialSlides.CurrentSlide != 10) && (TutorialSlides.TransitionMode != 3) && (TutorialSlides.TransitionMode != 4)) { TutorialSlides.TransitionMode = 3; }
                        if ((TutorialSlides.CurrentSlide != 10) && (TutorialSlides.TransitionMode == 4))
                        {
                            TutorialSlides.CurrentSlide = 10;
                            TutorialSlides.TransitionMode = 1;
                        }
                    }
                    //  The player goes for their sixth pot
                    if ((Players[CurrentPlayer].Potted == 6) && !Players[CurrentPlayer].IsAIPlayer)
                    {
                        if ((TutorialSlides.CurrentSlide != 16) && (TutorialSlides.TransitionMode != 3) && (TutorialSlides.TransitionMode != 4)) { TutorialSlides.TransitionMode = 3; }
                        if ((TutorialSlides.CurrentSlide != 16) && (TutorialSlides.TransitionMode == 4))
                        {
                            TutorialSlides.CurrentSlide = 16;
                            TutorialSlides.TransitionMode = 1;
                        }
                    }
                    if ((Players[CurrentPlayer].Potted == 7) && !Players[CurrentPlayer].IsAIPlayer)
                    {
                        if ((TutorialSlides.CurrentSlide != 20) && (TutorialSlides.TransitionMode != 3) && (TutorialSlides.TransitionMode != 4)) { TutorialSlides.TransitionMode = 3; }
                        if ((TutorialSlides.CurrentSlide != 20) && (TutorialSlides.TransitionMode == 4))
                        {
                            TutorialSlides.CurrentSlide = 20;
                            TutorialSlides.TransitionMode = 1;
                        }
                    }
                    if (Players[CurrentPlayer].Potted == 9)
                    {
                        if ((TutorialSlides.CurrentSlide != 19) && (TutorialSlides.TransitionMode != 3) && (TutorialSlides.TransitionMode != 4)) { TutorialSlides.TransitionMode = 3; }
                        if ((TutorialSlides.CurrentSlide != 19) && (TutorialSlides.TransitionMode == 4))
                        {
                            TutorialSlides.CurrentSlide = 19;
                            TutorialSlides.TransitionMode = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replays pots with none of the rules. Each pocketed piece gets the flying-star firework
        /// and the pocket sound and is removed, with no scores, flags, messages or network sends.
        /// </summary>
        protected void HandleReplayPockets()
        {
            //  First loop through all carrums still on the board!
            for (int x = 0; x < CarrumMen.Count(); x++)	
            {
                //  Have we potted one?
                if (CarrumMen[x].PocketCheck())
                {
                    //  YES!  Display a firework!
                    InvokeFireworks(FlyingStar, CarrumMen[x].Position, 6);
                    // The firework reads Position before the piece is removed. The pass starts
                    // again at index 0 after the increment.
                    CarrumMen.RemoveAt(x);
                    x = -1;
                    SoundBank1.PlayCue("PocketMan");
                }
            }
        }

    }
}
