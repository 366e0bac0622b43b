/*
 * Drives the game through a virtual controller and checks the title, main menu, How To Play,
 * options, trial and quit behaviour, reading game fields by name through the driver. Each test
 * builds its own GameDriver in a using block and leaves the title for the main menu before
 * pressing buttons, running frames and asserting on state. The assembly attribute runs the tests
 * one at a time, because they share process-wide state such as MediaPlayer.Volume and
 * Guide.IsTrialMode.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Carrum.Tests
{
    public class TitleAndMenuTests
    {
        [Fact]
        public void TitleTakesAOnAnyPadAndOpensTheMainMenu()
        {
            using (var game = new GameDriver())
            {
                Assert.True(game.Get<bool>("TitleMode"));
                game.ToMainMenu();
                // After the title is left, PlayerIndex.One is recorded as the active controller,
                // the first menu entry is highlighted, and -1 shows that no choice is selected
                // yet.
                Assert.Equal(PlayerIndex.One, game.Get<PlayerIndex>("ActiveController"));
                Assert.Equal(0, game.Get<int>("MainMenuIndex"));
                Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                // Bloom is switched on for the menu; the last test checks that it is hidden on the
                // title.
                Assert.True(game.Get<BloomComponent>("bloom").Visible);
            }
        }

        [Fact]
        public void MainMenuMovesWithDPadAndStickAndWraps()
        {
            using (var game = new GameDriver())
            {
                game.ToMainMenu();
                game.Press(VirtualPad.DPadUp);
                // Up from the first entry wraps to the last, index 6, so the menu has seven
                // entries; Down then wraps back to 0.
                Assert.Equal(6, game.Get<int>("MainMenuIndex"));
                game.Press(VirtualPad.DPadDown);
                Assert.Equal(0, game.Get<int>("MainMenuIndex"));
                // Half deflection, 16383, on the left stick's Y axis; a positive SDL value points
                // down, so the highlight should reach entry 1, and Until allows up to 60 frames
                // for that.
                game.Pad.Axis(VirtualPad.LeftY, short.MaxValue / 2);
                Assert.True(game.Until(() => game.Get<int>("MainMenuIndex") == 1, 60));
                // Recentring the stick stops any further menu movement.
                game.Pad.Axis(VirtualPad.LeftY, 0);
            }
        }

        [Fact]
        public void HowToPlayTurnsTenPagesWithAAndLeavesWithB()
        {
            using (var game = new GameDriver())
            {
                game.ToMainMenu();
                // Entry 4 opens How To Play on page 0.
                game.MenuEntry(4);
                Assert.True(game.Get<bool>("HowToPlay"));
                // Pages are numbered 0 to 9, and each A advances one page, so nine presses reach
                // page 9, the tenth page.
                for (int page = 1; page < 10; page++)
                {
                    game.Press(VirtualPad.A);
                    Assert.True(game.Until(() => game.Get<int>("CurrentHowToPlayScreen") == page, 60));
                }
                // A on the last page leaves How To Play and returns to the main menu.
                game.Press(VirtualPad.A);
                Assert.True(game.Until(() => game.Get<bool>("MainMenuMode") && !game.Get<bool>("HowToPlay"), 60));

                game.MenuEntry(4);
                game.Press(VirtualPad.A);
                // B leaves from page 1 and resets the page counter to 0, so reopening starts again
                // at the first page.
                game.Press(VirtualPad.B);
                Assert.False(game.Get<bool>("HowToPlay"));
                Assert.Equal(0, game.Get<int>("CurrentHowToPlayScreen"));
            }
        }

        [Fact]
        public void OptionsChangeWithLeftRightKeepWithAAndCancelWithB()
        {
            using (var game = new GameDriver())
            {
                game.ToMainMenu();
                // Entry 5 opens the options screen, whose first OptionScreen holds eight rows.
                game.MenuEntry(5);
                Assert.True(game.Get<bool>("OptsScreen"));
                var screen = game.Get<System.Collections.Generic.List<OptionScreen>>("OptionsScreen")[0];
                Assert.Equal(8, screen.Rows.Count);
                // The cursor may not start on row 0, so Up is pressed until it is there.
                while (screen.CurrentRow != 0)
                    game.Press(VirtualPad.DPadUp);
                int music = screen.Rows[0].OptionSetting;
                game.Press(VirtualPad.DPadRight);
                Assert.Equal(music + 1, screen.Rows[0].OptionSetting);
                // Row 0 is music volume in steps of 0.2, so raising a setting of 3 to 4 previews a
                // MediaPlayer.Volume of 0.8 before anything is kept.
                Assert.Equal((music + 1) * 0.2f, MediaPlayer.Volume, 3);
                // B cancels and puts the player volume back to the stored MusicVolume.
                game.Press(VirtualPad.B);
                Assert.False(game.Get<bool>("OptsScreen"));
                Assert.Equal(game.Options.MusicVolume, MediaPlayer.Volume, 3);

                game.MenuEntry(5);
                while (screen.CurrentRow != 3)
                    game.Press(VirtualPad.DPadDown);
                // Two steps right on row 3 give a camera restriction of Pi once A keeps the
                // change.
                game.Press(VirtualPad.DPadRight);
                game.Press(VirtualPad.DPadRight);
                game.Press(VirtualPad.A);
                Assert.False(game.Get<bool>("OptsScreen"));
                Assert.Equal(MathHelper.Pi, game.Options.RestrictCameraAngle, 3);
                // A few frames pass, and the default trial driver still writes no config file.
                game.Frames(3);
                Assert.False(File.Exists(game.ConfigFile));
            }
        }

        [Fact]
        public void SettingsAreSavedByOptionsAndLoadedOnLeavingTheTitle()
        {
            // Both drivers use this fresh folder, so the second can load what the first saved;
            // finally removes it even when an assertion fails.
            string folder = GameDriver.NewSaveFolder();
            try
            {
                using (var game = new GameDriver(trial: false, saveFolder: folder))
                {
                    game.ToMainMenu();
                    game.MenuEntry(5);
                    var screen = game.Get<System.Collections.Generic.List<OptionScreen>>("OptionsScreen")[0];
                    while (screen.CurrentRow != 4)
                        game.Press(VirtualPad.DPadDown);
                    // One step right on row 4 sets that row to 1, which the reload shows as MenSet
                    // 2.
                    game.Press(VirtualPad.DPadRight);
                    // The PotAll values are set straight on Options, and pressing A saves them
                    // together with the row change.
                    game.Options.PotAllSetBy = "Recorder";
                    game.Options.PotAllMins = 2;
                    game.Options.PotAllSecs = 5;
                    game.Press(VirtualPad.A);
                    game.Frames(3);
                    Assert.True(File.Exists(game.ConfigFile));
                }
                // A second game on the same folder reads the settings back once it leaves the
                // title.
                using (var game = new GameDriver(trial: false, saveFolder: folder))
                {
                    game.ToMainMenu();
                    game.Frames(3);
                    Assert.Equal(2, game.Options.MenSet);
                    Assert.Equal("Recorder", game.Options.PotAllSetBy);
                    // PotAllMins 2 and PotAllSecs 5 come back as a timer of 2 minutes 5 seconds.
                    Assert.Equal(new System.TimeSpan(0, 0, 2, 5, 0), game.Options.PotAllTimer);
                    // The options row is rebuilt from the loaded value instead of staying at its
                    // default.
                    Assert.Equal(1, game.Get<System.Collections.Generic.List<OptionScreen>>("OptionsScreen")[0].Rows[4].OptionSetting);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TrialSendsMultiplayerToTheMarketplaceAndNeverSaves()
        {
            using (var game = new GameDriver())
            {
                game.ToMainMenu();
                // Entries 1 to 3 are checked in trial mode: each leaves no players, no selected
                // choice and no message, and the main menu stays open.
                foreach (int entry in new[] { 1, 2, 3 })
                {
                    game.MenuEntry(entry);
                    Assert.Empty(game.List("Players"));
                    Assert.Equal(-1, game.Get<int>("CurrentChoiceIndex"));
                    Assert.Empty(game.List("Messages"));
                    Assert.True(game.Get<bool>("MainMenuMode"));
                }
                // Entry 6 quits, but in trial mode no config file is written.
                game.MenuEntry(6);
                game.Frames(3);
                Assert.False(File.Exists(game.ConfigFile));
                Assert.True(Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode);
            }
        }

        [Fact]
        public void QuitSavesTheSettingsAndExits()
        {
            using (var game = new GameDriver(trial: false))
            {
                bool exited = false;
                // The handler sets a flag, so the test can check that quitting raised the game's
                // Exiting event.
                game.Game.Exiting += (sender, e) => exited = true;
                game.ToMainMenu();
                game.MenuEntry(6);
                game.Frames(3);
                Assert.True(File.Exists(game.ConfigFile));
                Assert.True(exited);
            }
        }
    
        [Fact]
        public void FromTheMenuOnTheFrameIsDrawnThroughTheBloomAndItsTextGlows()
        {
            using (var game = new GameDriver())
            {
                // On the title the bloom stays hidden even after frames are drawn.
                game.Frames(3);
                var bloom = game.Get<BloomComponent>("bloom");
                Assert.False(bloom.Visible);
                game.ToMainMenu();
                game.Frames(3);
                // The blurred glow target is a private field of BloomComponent, so it is read by
                // reflection after the menu has drawn a few frames.
                var glow = (Microsoft.Xna.Framework.Graphics.RenderTarget2D)typeof(BloomComponent)
                    .GetField("blurTarget2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(bloom);
                var pixels = new Color[glow.Width * glow.Height];
                glow.GetData(pixels);
                // Red pixels above 32 show that menu text reaches the glow, and pure black pixels
                // show that the glow does not cover the whole target.
                Assert.Contains(pixels, p => p.R > 32);
                Assert.Contains(pixels, p => p.R == 0);
            }
        }
    }
}
