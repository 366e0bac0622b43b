/*
 * xUnit tests that play the real game through GameDriver. Each test starts a one-player match
 * through the menus with the virtual pad, rearranges the board by editing the game's fields by
 * name, shoots, and asserts on fields such as CurrentPlayer, RunningScore, Messages and
 * GameOptions. Every driver sits in a using block, so Dispose resets the shared pads and trial
 * mode and deletes the temporary save folder, while the game object itself stays alive.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Carrum.Tests
{
    public class MatchTests
    {
        [Fact]
        public void OnePlayerShotPassesToTheCpuAndThePotWinsTheFrameAndMatch()
        {
            using (var game = new GameDriver())
            {
                game.StartOnePlayer(0);
                // A fresh single-frame match holds 20 men in CarrumMen; the pause test's restart
                // expects the same count.
                Assert.Equal(20, game.Men.Count);
                // An empty hint slot is one blank texture, not a new one every frame.
                var blank = game.Get<Microsoft.Xna.Framework.Graphics.Texture2D>("BButton");
                // Assert.Same compares references, so building a new blank texture on each frame
                // would fail here.
                game.Frame();
                Assert.Same(blank, game.Get<Microsoft.Xna.Framework.Graphics.Texture2D>("BButton"));
                // The CPU has no man of its colour to pot, so its turn always passes back.
                game.LayOut(new Vector3(-70, 0, 20), keepQueen: true);
                // After LayOut this also drops the three colour-2 men, leaving the striker, the
                // queen and the colour-one man at (-70, 0, 20).
                game.Men.RemoveAll(m => m.Type == 2);
                Assert.Equal(1, game.Player(0).PlayerStatus);
                // A three-frame hold is a weak shot that pots nothing, so the turn is expected to
                // pass to player 1, the CPU.
                game.Shoot(3);
                Assert.Equal(1, game.Get<int>("CurrentPlayer"));
                // Up to 900 frames for the CPU's turn to end and the men to stop, back at player
                // 0.
                Assert.True(game.Until(() => game.Get<int>("CurrentPlayer") == 0 && !game.Get<bool>("MenMoving"), 900));

                game.Men.RemoveAll(m => m.Type == 0 || m.Type == 1);
                game.Call("ReplaceMan", 1);
                game.Call("ReplaceMan", 2);
                // PotColourOne calls Men.Find for type 1 and sets its Position, so it needs a
                // colour-one man on the board; a null from Find would throw.
                game.PotColourOne();
                game.Frames(2);
                game.Shoot(3);
                var messages = game.Get<System.Collections.Generic.List<MsgBox>>("Messages");
                // In a single-frame game, winning the one frame is expected to win the match:
                // score 1 and WinningPlayer 0.
                Assert.Contains(messages, m => m.Title.EndsWith("Wins!") && m.Type == 1);
                Assert.Equal(1, game.Player(0).RunningScore);
                Assert.Equal(0, game.CurrentGame.WinningPlayer);
                // Answering the win message ends the match: back at the main menu with Players
                // emptied.
                game.AnswerMessage();
                Assert.True(game.Get<bool>("MainMenuMode"));
                Assert.Empty(game.List("Players"));
            }
        }

        [Fact]
        public void TwentyThreePointGameAddsTheTallyAndIsWonPastTwentyTwo()
        {
            using (var game = new GameDriver())
            {
                // Game type 2 is the 23-point game in GameDriver's list.
                game.StartOnePlayer(2);
                Assert.Equal(2, game.CurrentGame.Type);
                game.LayOut(GameDriver.InPocket);
                game.Frames(2);
                game.Shoot(3);
                // One own-colour man potted is expected to add 3 to the tally.
                Assert.Equal(3, game.Player(0).RunningScore);
                // LayOut left at most four men besides the striker, so 19 means the next frame's
                // board has been laid out again.
                Assert.Equal(19, game.Men.Count(m => m.Type != 3));
                game.AnswerMessage();

                // The CPU breaks the second frame; the player takes this shot instead, so no random
                // CPU pot can change the tally.
                game.Until(() => game.List("Messages").Count == 0, 200);
                // 20 plus the 3 from the coming pot makes 23, past 22, which should win.
                game.Player(0).RunningScore = 20;
                // Taking the turn back from the CPU keeps its random play out of the tally.
                game.Set("CurrentPlayer", 0);
                game.LayOut(GameDriver.InPocket);
                game.Frames(2);
                game.Shoot(3);
                Assert.Equal(23, game.Player(0).RunningScore);
                Assert.Contains(game.Get<System.Collections.Generic.List<MsgBox>>("Messages"), m => m.Title.EndsWith("Wins!"));
            }
        }

        [Fact]
        public void TimeAttackClocksTheClearanceAndSetsTheRecordAndMedal()
        {
            using (var game = new GameDriver())
            {
                // Time Attack has one player and its clock is expected to run from the start.
                game.StartOnePlayer(3);
                Assert.Equal(3, game.CurrentGame.Type);
                Assert.Single(game.List("Players"));
                Assert.True(game.Get<bool>("TimeAttackActive"));
                // Potting the last man of the other colour is a foul; the clock runs on through
                // the next shot, as only the player's own colour ends the frame.
                game.LayOut(new Vector3(-70, 0, 20));
                // Only the last colour-2 man is kept and placed in the pocket, so the first shot
                // pots the last man of the other colour.
                var white = game.Men.FindLast(m => m.Type == 2);
                game.Men.RemoveAll(m => m.Type == 2 && m != white);
                white.Position = GameDriver.InPocket;
                game.Frames(2);
                game.Shoot(3);
                // Closes the foul message; the second shot pots nothing, and the clock must still
                // be running with no gold medal yet.
                game.AnswerMessage();
                game.Shoot(3);
                Assert.True(game.Get<bool>("TimeAttackActive"));
                Assert.False(game.Options.TimeGold);

                // Potting the player's own last man ends the frame: the clock stops, the gold
                // medal and record holder are set, and the time is under 2:30.
                game.PotColourOne();
                game.Frames(2);
                game.Shoot(3);
                Assert.False(game.Get<bool>("TimeAttackActive"));
                Assert.True(game.Options.TimeGold);
                Assert.Equal(game.Player(0).Tag, game.Options.PotAllSetBy);
                Assert.True(game.Options.PotAllTimer < new System.TimeSpan(0, 2, 30));
                Assert.Contains(game.Get<System.Collections.Generic.List<MsgBox>>("Messages"), m => m.Title == "GOLD RECORD!");
            }
        }

        [Fact]
        public void PauseReturnsRestartsAndExitsToTheMenu()
        {
            using (var game = new GameDriver())
            {
                game.StartOnePlayer(0);
                // Start opens the pause dialog as choice 0; item 0 closes it and play goes on.
                game.Press(VirtualPad.Start);
                Assert.Equal(0, game.Get<int>("CurrentChoiceIndex"));
                Assert.Equal("Game Paused", game.Get<OptionList[]>("Choices")[0].Title);
                game.Choose(0);
                Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                Assert.False(game.Get<bool>("MainMenuMode"));

                // Removing the colour-one men makes the restart visible: item 1 must bring back
                // all 20 men with player 0 to shoot.
                game.Men.RemoveAll(m => m.Type == 1);
                game.Press(VirtualPad.Start);
                game.Choose(1);
                Assert.Equal(20, game.Men.Count);
                Assert.Equal(0, game.Get<int>("CurrentPlayer"));

                game.Press(VirtualPad.Start);
                // Item 2 leaves to the main menu and clears the players.
                game.Choose(2);
                Assert.True(game.Get<bool>("MainMenuMode"));
                Assert.Empty(game.List("Players"));

                bool exited = false;
                game.Game.Exiting += (sender, e) => exited = true;
                // Already at the main menu, so this repeats StartOnePlayer without ToMainMenu;
                // pause item 3 must then raise Exiting.
                game.MenuEntry(0);
                game.Choose(0);
                while (game.Get<int>("CurrentChoiceIndex") > -1)
                    game.Press(VirtualPad.A);
                game.Press(VirtualPad.Start);
                game.Choose(3);
                Assert.True(exited);
            }
        }

        [Fact]
        public void ReplayPlaysTheLastShotAgainThenPutsTheBoardBack()
        {
            using (var game = new GameDriver())
            {
                game.StartOnePlayer(0);
                // The man is placed in the pocket while the striker is moving, so the pot counts,
                // the player keeps the turn and a replay is stored.
                game.Shoot(8, game.PotColourOne);
                Assert.Equal(0, game.Get<int>("CurrentPlayer"));
                Assert.True(game.Get<bool>("ReplayAvailable"));
                // Positions taken before pressing Y; after the replay they must match exactly,
                // showing the board was put back.
                var before = game.Men.Select(m => m.Position).ToList();
                game.Press(VirtualPad.Y);
                Assert.True(game.Get<bool>("InReplayMode"));
                Assert.True(game.Until(() => !game.Get<bool>("InReplayMode"), 900));
                var after = game.Men.Select(m => m.Position).ToList();
                Assert.Equal(before, after);
                Assert.Equal(1, game.Player(0).PlayerStatus);
            }
        }

        [Fact]
        public void TriggersZoomRightStickOrbitsWithinTheAngleAndStickClicksDriveHints()
        {
            using (var game = new GameDriver())
            {
                game.StartOnePlayer(0);
                var camera = game.Get<ChaseCamera>("Camera");
                float zoom = game.Get<float>("Zoom");
                // Full right trigger for 10 frames must raise Zoom but not past 300.
                game.Pad.Axis(VirtualPad.RightTrigger, short.MaxValue);
                game.Frames(10);
                game.Pad.Axis(VirtualPad.RightTrigger, 0);
                Assert.True(game.Get<float>("Zoom") > zoom);
                Assert.True(game.Get<float>("Zoom") <= 300);
                Matrix view = camera.View;
                // Holding the right stick for 40 frames is expected to reach the limit; rotation X
                // must sit exactly (to 3 places) at the default plus RestrictCameraAngle, not
                // beyond.
                game.Pad.Axis(VirtualPad.RightX, short.MaxValue);
                game.Frames(40);
                game.Pad.Axis(VirtualPad.RightX, 0);
                game.Frames(10);
                float limit = game.Player(0).DefaultCamRotation + game.Options.RestrictCameraAngle;
                Assert.Equal(limit, game.Get<Vector2>("CameraRotation").X, 3);
                Assert.NotEqual(view, camera.View);

                // A left-stick click starts a tutorial slide transition; a right-stick click turns
                // tutorials off, and row 7 of the first options screen must show 0 to match.
                game.Press(VirtualPad.LeftStick);
                Assert.NotEqual(0, game.Get<TutSlides>("TutorialSlides").TransitionMode);
                game.Press(VirtualPad.RightStick);
                Assert.False(game.Options.ShowTutorials);
                Assert.Equal(0, game.Get<System.Collections.Generic.List<OptionScreen>>("OptionsScreen")[0].Rows[7].OptionSetting);
            }
        }

        [Fact]
        public void PotFromTheBreakUnlocksAStrikerAndShowsTheBanner()
        {
            using (var game = new GameDriver())
            {
                game.StartOnePlayer(0);
                // Potting on the very first shot sets PotFromBreak and shows an "ACE!" banner that
                // fades within 20 frames.
                game.Shoot(3, game.PotColourOne);
                Assert.True(game.Options.PotFromBreak);
                var banner = game.Get<System.Collections.Generic.List<BonusItem>>("BonusList")[0];
                Assert.StartsWith("ACE!", banner.BonusMessage);
                game.Frames(20);
                Assert.True(banner.DisplayColour.A < 255);

                // The unlock is checked in the next match setup: after the game-type choice, the
                // dialog then open must have ListLength 5 and map entry 5 to 6.
                game.Press(VirtualPad.Start);
                game.Choose(2);
                game.MenuEntry(0);
                game.Choose(0);
                var picker = game.Get<OptionList[]>("Choices")[game.Get<int>("CurrentChoiceIndex")];
                Assert.Equal(5, picker.ListLength);
                Assert.Equal(6, picker.ChoicesExtIndex[5]);
            }
        }
    
        [Fact]
        public void SpriteBatchesLeaveTheGamesOwnStateForThe3DPass()
        {
            using (var game = new GameDriver())
            {
                // The device is read after whole frames, so what is checked is the state left once
                // all sprite batches have drawn: depth testing on, a source-alpha blend and no
                // render target bound.
                game.StartOnePlayer(0);
                game.Frames(2);
                var device = game.Game.GraphicsDevice;
                Assert.True(device.DepthStencilState.DepthBufferEnable);
                Assert.Equal(Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha, device.BlendState.ColorSourceBlend);
                Assert.Equal(Microsoft.Xna.Framework.Graphics.Blend.InverseSourceAlpha, device.BlendState.ColorDestinationBlend);
                Assert.Empty(device.GetRenderTargets());
            }
        }
    }
}
