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
        // MonoGame cannot bring OpenAL back once a game is disposed, so every game a test starts
        // stays alive, and all of them share the same virtual pads.
        static readonly System.Collections.Generic.List<Carrum> started = new System.Collections.Generic.List<Carrum>();
        static VirtualPad firstPad, secondPad;

        public readonly Carrum Game;
        public readonly VirtualPad Pad;
        public readonly string SaveFolder;
        readonly bool ownsSaveFolder;

        public GameDriver(bool trial = true, string saveFolder = null)
        {
            ownsSaveFolder = saveFolder == null;
            SaveFolder = saveFolder ?? NewSaveFolder();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            Guide.SimulateTrialMode = trial;
            Game = new Carrum();
            started.Add(Game);
            // The game seeds its random numbers from the clock; a fixed seed makes the CPU's play repeat.
            Set("Rnd1", new Random(7));
            if (firstPad == null) firstPad = new VirtualPad(1);
            Pad = firstPad;
            Pad.Reset();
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

        /// <summary>Main menu entry (0 1 Player ... 6 Quit), then A.</summary>
        public void MenuEntry(int index)
        {
            while (Get<int>("MainMenuIndex") != index)
                Press(VirtualPad.DPadDown);
            Press(VirtualPad.A);
        }

        /// <summary>The highlighted item of the open dialog, then A.</summary>
        public void Choose(int item)
        {
            var choice = Get<OptionList[]>("Choices")[Get<int>("CurrentChoiceIndex")];
            while (choice.CurrItem != item)
                Press(VirtualPad.DPadDown);
            Press(VirtualPad.A);
        }

        /// <summary>1 Player against the CPU with the given game type (0 single frame, 1 first to 3, 2 23-point, 3 Time Attack).</summary>
        public void StartOnePlayer(int gameType)
        {
            ToMainMenu();
            MenuEntry(0);
            Choose(gameType);
            while (Get<int>("CurrentChoiceIndex") > -1)
                Press(VirtualPad.A);
            Frames(3);
        }

        public Player Player(int index) => (Player)List("Players")[index];

        public System.Collections.Generic.List<CarrumMan> Men => Get<System.Collections.Generic.List<CarrumMan>>("CarrumMen");

        public GameMode CurrentGame => Get<GameMode>("CurrentGame");

        public GlobalOptions Options => Get<GlobalOptions>("GameOptions");

        /// <summary>
        /// Leaves on the board the striker, the queen if asked, one man of the first player's colour
        /// (1) at the given spot and three men of colour 2 out of the way.
        /// </summary>
        public void LayOut(Microsoft.Xna.Framework.Vector3 colourOneAt, bool keepQueen = false)
        {
            var men = Men;
            CarrumMan one = men.Find(m => m.Type == 1);
            var twos = men.FindAll(m => m.Type == 2).GetRange(0, 3);
            men.RemoveAll(m => m.Type != 3 && !(keepQueen && m.Type == 0) && m != one && !twos.Contains(m));
            one.Position = colourOneAt;
            for (int i = 0; i < twos.Count; i++)
                twos[i].Position = new Microsoft.Xna.Framework.Vector3(-60 + 40 * i, 0, -60);
            Call("ResetPlayer", Get<int>("CurrentPlayer"));
        }

        /// <summary>Just inside the (87, 0, 87) pocket.</summary>
        public static readonly Microsoft.Xna.Framework.Vector3 InPocket = new Microsoft.Xna.Framework.Vector3(86, 0, 86);

        /// <summary>A to close the message on top.</summary>
        public void AnswerMessage()
        {
            Until(() => List("Messages").Count > 0 && Get<System.Collections.Generic.List<MsgBox>>("Messages")[List("Messages").Count - 1].DisplayPhase == 2, 200);
            Press(VirtualPad.A);
            Frames(2);
        }

        /// <summary>
        /// Takes a shot for a human: A to aim, A held for the given frames, let go; runs the given
        /// step once the striker is away, then until the men stop.
        /// </summary>
        public void Shoot(int holdFrames = 20, Action whileMoving = null)
        {
            Press(VirtualPad.A);
            Pad.Set(VirtualPad.A, true);
            Frames(holdFrames);
            Pad.Set(VirtualPad.A, false);
            Until(() => Get<bool>("MenMoving"), 30);
            whileMoving?.Invoke();
            Until(() => !Get<bool>("MenMoving"), 1500);
            Frames(2);
        }

        /// <summary>Puts the first man of colour 1 just inside a pocket.</summary>
        public void PotColourOne() => Men.Find(m => m.Type == 1).Position = InPocket;

        public static string NewSaveFolder() => Path.Combine(Path.GetTempPath(), "carrum-tests-" + Guid.NewGuid().ToString("N"));

        public string ConfigFile => Path.Combine(SaveFolder, "SavedGames", "Carrum", "Config.CFG");

        /// <summary>A second controller, seen by the game as PlayerIndex.Two.</summary>
        public VirtualPad SecondPad()
        {
            if (secondPad == null)
            {
                secondPad = new VirtualPad(2);
                Frames(2);
            }
            secondPad.Reset();
            return secondPad;
        }

        public void Dispose()
        {
            Get<Microsoft.Xna.Framework.Net.NetworkSession>("GameSession")?.Dispose();
            Pad.Reset();
            secondPad?.Reset();
            Guide.SimulateTrialMode = true;
            if (ownsSaveFolder && Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
        }
    }
}
