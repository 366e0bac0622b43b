/*
 * Checks that music plays through MediaPlayer and that sound cues play. The game's music must
 * start by itself at the option volume and restart on its own once stopped. Each song asset loads
 * and plays, each listed cue plays, and a 3D cue plays. Setting the options menu's effects row to
 * zero must reach both the game's options and the effects AudioCategory.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Carrum.Tests
{
    public class SoundTests
    {
        [Fact]
        public void SongsPlayThroughTheMediaPlayerAndEveryCuePlaysAtTheOptionVolumes()
        {
            using (var game = new GameDriver(trial: false))
            {
                game.ToMainMenu();
                game.Frames(3);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.True(game.Get<bool>("NewSong"));
                Assert.Equal(game.Options.MusicVolume, MediaPlayer.Volume, 3);

                // Once stopped, the game starts another song within three frames. NextSong must be
                // between 1 and 12 and equal LastSong.
                MediaPlayer.Stop();
                game.Frames(3);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                int song = game.Get<int>("NextSong");
                Assert.InRange(song, 1, 12);
                Assert.Equal(song, game.Get<int>("LastSong"));

                foreach (string name in new[] { "RollingGreen", "Chalk Dust Short", "Theme One", "I Love Fishing", "Somewhere In Time", "Supa Sniper", "ThisIsTheOne", "Glide", "Flow", "The Cat", "Sand", "Isolar" })
                {
                    MediaPlayer.Play(game.Game.Content.Load<Song>(@"Audio\" + name));
                    Assert.Equal(MediaState.Playing, MediaPlayer.State);
                }

                var sounds = game.Get<SoundBank>("SoundBank1");
                foreach (string cue in new[] { "ManHit", "PocketMan", "QueenCovered", "Foul", "Win", "ReRack", "Pot1", "Pot2", "Pot3", "Pot4", "Pot5", "Pot6", "Pot8", "Pot9", "Pot10" })
                    sounds.PlayCue(cue);
                Cue hit = sounds.GetCue("ManHit");
                // The cue is placed 50 units along X from the surround listener before it plays.
                hit.Apply3D(game.Get<AudioListener>("SurroundListener"), new AudioEmitter { Position = new Vector3(50, 0, 0) });
                hit.Play();
                Assert.True(hit.IsPlaying);

                game.MenuEntry(5);
                var screen = game.Get<System.Collections.Generic.List<OptionScreen>>("OptionsScreen")[0];
                // Row 1 of the first options screen is stepped down to setting 0 and confirmed
                // with A. The category's private _volume array is read by reflection to check that
                // the zero reached it.
                while (screen.CurrentRow != 1)
                    game.Press(VirtualPad.DPadUp);
                while (screen.Rows[1].OptionSetting > 0)
                    game.Press(VirtualPad.DPadLeft);
                game.Press(VirtualPad.A);
                Assert.Equal(0f, game.Options.FXVolume);
                var fx = game.Get<AudioCategory>("FXCategory");
                Assert.Equal(0f, ((float[])typeof(AudioCategory).GetField("_volume", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(fx))[0]);
            }
        }
    }
}
