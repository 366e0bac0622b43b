/*
 * Walks the setup dialogs for one, two and four players through GameDriver's pad presses, then
 * inspects private fields by name. Open returns the dialog that is currently showing. A
 * CurrentChoiceIndex of -1 means no dialog is open and setup is finished. Each test also leaves
 * through the pause menu and comes back through Previous settings, checking that the stored setup
 * is restored with it.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Carrum.Tests
{
    public class SetupTests
    {
        /// <summary>
        /// Indexes the Choices array with CurrentChoiceIndex, so it fails with an index error when
        /// no dialog is open (index -1).
        /// </summary>
        OptionList Open(GameDriver game) => game.Get<OptionList[]>("Choices")[game.Get<int>("CurrentChoiceIndex")];

        [Fact]
        public void SetupDialogsGoBackWithBAndOfferTimeAttackAndPreviousSettings()
        {
            using (var game = new GameDriver())
            {
                game.ToMainMenu();
                game.MenuEntry(0);
                Assert.Equal(new[] { "Single Frame", "First to 3 Frames", "23-point game", "Time Attack" }, Open(game).Choices.Take(4));
                // ListLength is the last index, not the count: it is 3 for the four types shown.
                Assert.Equal(3, Open(game).ListLength);
                // B on the first dialog returns to the main menu and sets up no players.
                game.Press(VirtualPad.B);
                Assert.True(game.Get<bool>("MainMenuMode"));
                Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                Assert.Empty(game.List("Players"));

                game.MenuEntry(0);
                game.Choose(1);
                Assert.Equal("Player 1 - Choose your\nStriker design.", Open(game).Message);
                game.Press(VirtualPad.B);
                Assert.Equal("Select Game", Open(game).Title);
                // After the game type and striker, the last two choices complete setup. "First to
                // 3 Frames" sets TotalFrames to 5, and index 1 selects Strikers[1] and Tables[1].
                game.Choose(1);
                game.Choose(1);
                game.Choose(0);
                game.Choose(1);
                Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                var strikers = game.Get<Microsoft.Xna.Framework.Graphics.Model[]>("Strikers");
                Assert.Same(strikers[1], game.Player(0).Striker);
                Assert.Equal(5, game.CurrentGame.TotalFrames);
                Assert.Same(game.Get<Microsoft.Xna.Framework.Graphics.Model[]>("Tables")[1], game.Get<Table>("GameTable").Board);

                // Start then choice 2 returns to the main menu, where a fifth entry, Previous
                // settings, now appears.
                game.Press(VirtualPad.Start);
                game.Choose(2);
                game.MenuEntry(0);
                Assert.Equal("Previous settings", Open(game).Choices[4]);
                game.Choose(4);
                Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                Assert.False(game.Get<bool>("MainMenuMode"));
                Assert.Equal(5, game.CurrentGame.TotalFrames);
                Assert.Same(strikers[1], game.Player(0).Striker);
                Assert.True(game.Player(1).IsAIPlayer);
            }
        }

        [Fact]
        public void TwoPlayersClaimSeatsWithTheirOwnPadsAndEachDrivesItsTurn()
        {
            using (var game = new GameDriver(trial: false))
            {
                var second = game.SecondPad();
                game.ToMainMenu();
                game.MenuEntry(1);
                game.Choose(0);
                game.Choose(0);
                Assert.False(Open(game).ControllerKnown);
                // Pad Two holds A for two frames and then releases it for two, which claims seat 1
                // for that pad.
                second.Set(VirtualPad.A, true);
                game.Frames(2);
                second.Set(VirtualPad.A, false);
                game.Frames(2);
                Assert.Equal(PlayerIndex.Two, game.Player(1).Controller);
                game.Choose(0);
                Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                Assert.Equal(PlayerIndex.One, game.Player(0).Controller);

                // The kept setup is offered after the three game types, and gives back both seats.
                game.Press(VirtualPad.Start);
                game.Choose(2);
                game.MenuEntry(1);
                // The two-player list has no Time Attack entry, so Previous settings is at index
                // 3.
                Assert.Equal(new[] { "Single Frame", "First to 3 Frames", "23-point game", "Previous settings" }, Open(game).Choices.Take(Open(game).ListLength + 1));
                game.Choose(3);
                Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                Assert.Equal(new[] { PlayerIndex.One, PlayerIndex.Two }, Enumerable.Range(0, 2).Select(i => game.Player(i).Controller));
                Assert.False(game.Player(1).IsAIPlayer);

                game.LayOut(new Vector3(-70, 0, 20));
                game.Shoot(3);
                Assert.Equal(1, game.Get<int>("CurrentPlayer"));
                Assert.Equal(PlayerIndex.Two, game.Get<PlayerIndex>("ActiveController"));
                // On player 1's turn a press on pad One leaves PlayerStatus at 1. Only pad Two's
                // press moves it to 2.
                game.Press(VirtualPad.A);
                Assert.Equal(1, game.Player(1).PlayerStatus);
                second.Set(VirtualPad.A, true);
                game.Frames(2);
                second.Set(VirtualPad.A, false);
                game.Frames(2);
                Assert.Equal(2, game.Player(1).PlayerStatus);
            }
        }

        [Fact]
        public void FourPlayersSitInTwoTeamsAndAnySeatCanBeTheCpu()
        {
            using (var game = new GameDriver(trial: false))
            {
                game.ToMainMenu();
                game.MenuEntry(2);
                game.Choose(0);
                game.Choose(0);
                // For each of seats 1 to 3, DPadUp moves the choice to item 5 and A confirms it,
                // which makes that seat a CPU.
                for (int seat = 1; seat < 4; seat++)
                {
                    Assert.Equal(seat, Open(game).ForPlayer);
                    game.Press(VirtualPad.DPadUp);
                    Assert.Equal(5, Open(game).CurrItem);
                    game.Press(VirtualPad.A);
                }
                game.Choose(0);
                Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                Assert.Equal(new[] { false, true, true, true }, Enumerable.Range(0, 4).Select(i => game.Player(i).IsAIPlayer));
                // Seats alternate between teams 0 and 1, with man colours 1 and 2.
                Assert.Equal(new[] { 0, 1, 0, 1 }, Enumerable.Range(0, 4).Select(i => game.Player(i).TeamStatus));
                Assert.Equal(new[] { 1, 2, 1, 2 }, Enumerable.Range(0, 4).Select(i => game.Player(i).ManColour));

                // Pad One claimed every seat; Previous settings gives the seats back to it, not to pads Two to Four.
                game.Press(VirtualPad.Start);
                game.Choose(2);
                game.MenuEntry(2);
                game.Choose(3);
                Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(PlayerIndex.One, game.Player(i).Controller));
                Assert.Equal(new[] { false, true, true, true }, Enumerable.Range(0, 4).Select(i => game.Player(i).IsAIPlayer));

                // The CPU of team 1 has no man of its colour left to pot, so its turn always passes on.
                game.LayOut(new Vector3(-70, 0, 20), keepQueen: true);
                // Removing every Type 2 man leaves the CPU in seat 1 with nothing to pot. Play
                // must still reach seat 2 within 900 frames.
                game.Men.RemoveAll(m => m.Type == 2);
                game.Shoot(3);
                Assert.Equal(1, game.Get<int>("CurrentPlayer"));
                Assert.True(game.Until(() => game.Get<int>("CurrentPlayer") == 2, 900));
            }
        }
    }
}
