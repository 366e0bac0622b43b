using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;

namespace Carrum.Tests
{
    /// <summary>
    /// Runs the program's own Carrum game frame by frame with a virtual pad plugged in, and reads or
    /// sets its fields by name.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        public readonly Carrum Game;
        public readonly VirtualPad Pad;
        public readonly string SaveFolder;

        public GameDriver(bool trial = true)
        {
            SaveFolder = Path.Combine(Path.GetTempPath(), "carrum-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            Guide.SimulateTrialMode = trial;
            Game = new Carrum();
            Pad = new VirtualPad();
            Frames(2);
        }

        /// <summary>One pass of MonoGame's own SDL loop (events, pads), then one update and draw, as Game.Run does.</summary>
        public void Frame()
        {
            object platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(platform, null);
            Game.RunOneFrame();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>Runs frames until the condition holds; false if it never did.</summary>
        public bool Until(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>Presses a button for two frames and lets it go for two.</summary>
        public void Press(int button)
        {
            Pad.Set(button, true);
            Frames(2);
            Pad.Set(button, false);
            Frames(2);
        }

        public T Get<T>(string field) => (T)Field(field).GetValue(Game);

        public void Set(string field, object value) => Field(field).SetValue(Game, value);

        public object Call(string method, params object[] args) =>
            typeof(Carrum).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Game, args);

        public static T Get<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

        public IList List(string field) => Get<IList>(field);

        static FieldInfo Field(string name) =>
            typeof(Carrum).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingFieldException(nameof(Carrum), name);

        /// <summary>From the title, A once the pieces are in: the main menu.</summary>
        public void ToMainMenu()
        {
            if (!Until(() => Get<bool>("TitleMenAdded"), 400)) throw new TimeoutException("The title never took input.");
            Press(VirtualPad.A);
            if (!Until(() => Get<bool>("MainMenuMode") && !Get<bool>("TitleMode"), 60)) throw new TimeoutException("No main menu.");
        }

        public void Dispose()
        {
            Game.Dispose();
            Guide.SimulateTrialMode = true;
            try { Directory.Delete(SaveFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
