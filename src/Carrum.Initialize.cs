/*
 * Sets up the game's starting state, called once by the framework before the first update. It
 * starts every mode flag, timer and replay flag in a known state, builds the audio objects, and
 * fills the default options. It then loads the textures, fonts and models used by the message box,
 * the striker choice list, the seven main-menu tiles, the board and the options screen. It also
 * works out the starting positions of the board's men and sets the blend and depth states. Most
 * steps depend on fields already created on this class and on the content manager and graphics
 * device already being usable.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Security.Permissions;
#endregion

namespace Carrum
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Starts with no replay stored and replay playback off, so nothing tries to play back
            // a game that has not happened yet.
            ReplayAvailable = false;
            InReplayMode = false;
            SongFlag = true;

            // The stored copy of the previous game's settings exists from the start but is marked
            // inactive, so code that reads it can test Active before trusting its contents.
            PreviousGameConfig = new StoredGameSettings();
            PreviousGameConfig.Active = false;

            // A fixed reference time for the title screen's timing, not the current clock.
            TitleTransitionTimer = new DateTime(2000, 01, 01, 12, 0, 0);
            HTPBlend = 0.0f;
            BlendHTP = 1;

            // A 30 ms target step means about 33.3 updates per second when the game runs on a
            // fixed time step, instead of the framework's default of about 60.
            TargetElapsedTime = new TimeSpan(0,0,0,0,30);

            // One writer and one reader are created here and kept for the whole session, for
            // outgoing and incoming network packets.
            NetPacketOUT = new PacketWriter();
            NetPacketIN = new PacketReader();

            Lobby = new OptionScreen();

            ShowEnvironment = true;
            TimeAttackActive = false;

            Lobby = new OptionScreen();

            //Load Music and SFX:
            SoundEngine = new AudioEngine(@"Content\Audio\CarrumAudio.xgs");
            // The sound and wave banks both take the audio engine in their constructors, so the
            // engine must be created first. The FX category and the ManHit cue can only be looked
            // up once the engine and sound bank exist.
            SoundBank1 = new SoundBank(SoundEngine, @"Content\Audio\Effects.xsb");
            WaveBank1 = new WaveBank(SoundEngine, @"Content\Audio\Sound Effects.xwb");
            FXCategory = SoundEngine.GetCategory("FX");
            ManHitCue = SoundBank1.GetCue("ManHit");

            //Initilise settings:
            GameOptions = new GlobalOptions();
            // Default option values used until the player changes them. The camera limit is pi/4
            // radians, which is 45 degrees.
            GameOptions.Friction = 1.0f;
            GameOptions.RestrictCameraAngle = (float)(Math.PI / 4.0);
            GameOptions.MusicVolume = 0.6f;
            GameOptions.FXVolume = 0.8f;
            GameOptions.MenSet = 1;
            GameOptions.GamePadRumble = true;
            GameOptions.DisplayFX = true;
            // The timer, minute, second and millisecond fields are each set on their own here.
            // None of them is worked out from another.
            GameOptions.PotAllTimer = new TimeSpan(0, 4, 30);
            GameOptions.PotAllMins = 3;
            GameOptions.PotAllSecs = 45;
            GameOptions.PotAllMillisecs = 0;
            GameOptions.PotAllSetBy = "TuneSmith";
            GameOptions.ShowTutorials = true;

            TutorialSlides = new TutSlides();
            TutorialSlides.ShowCurrentSlide = true;

            // Each entry holds a track title and its credit line, split by a newline so the two
            // can be drawn on separate lines. Indices 0 to 11 are filled, so SongInfo must hold at
            // least 12 entries.
            SongInfo[0] = "ROLLING GREEN\nTuneSmith";
            SongInfo[1] = "CHALKDUST\nTuneSmith";
            SongInfo[2] = "GRAND SWING\nTuneSmith";
            SongInfo[3] = "I LOVE FISHING\nbeatmaker (Blonde Album)";
            SongInfo[4] = "SOMEWHERE IN TIME\nbeatmaker (Blonde Album)";
            SongInfo[5] = "SUPA SNIPER\nbeatmaker (Blonde Album)";
            SongInfo[6] = "THISISTHEONE\nbeatmaker (Blonde Album)";
            SongInfo[7] = "GLIDE\nTuneSmith";
            SongInfo[8] = "FLOW\nTuneSmith";
            SongInfo[9] = "THE CAT\nArr. TuneSmith";
            SongInfo[10] = "EYELESS\nTuneSmith";
            SongInfo[11] = "ISOLAR\nTuneSmith";

            CurrentGame = new GameMode();

            // No choices are counted yet. An index of -1 falls outside any valid zero-based
            // position.
            ChoiceCount = 0;
            CurrentChoiceIndex = -1;

            // The message box is drawn from a frame made of four corner and four edge textures
            // around a background. Corners go top-left, top-right, bottom-left, bottom-right, and
            // edges go left, right, top, bottom, in the order of the texture paths.
            DefaultMsgBox = new MsgBox();
            DefaultMsgBox.DisplayPhase = 1;
            DefaultMsgBox.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            DefaultMsgBox.Button = Content.Load<Texture2D>(@"Sprites\MasBox\ButtonOKOnly");
            DefaultMsgBox.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            DefaultMsgBox.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            DefaultMsgBox.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            DefaultMsgBox.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            DefaultMsgBox.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            DefaultMsgBox.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            DefaultMsgBox.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            DefaultMsgBox.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            DefaultMsgBox.Icon = Content.Load<Texture2D>(@"Sprites\MasBox\WinIcon");
            DefaultMsgBox.Title = "Welcome!";
            // The "\n" breaks the welcome message onto two lines in the box.
            DefaultMsgBox.Message = "Press A to start the default \n 2-player game!";
            DefaultMsgBox.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            DefaultMsgBox.ScreenPos = new Vector2(128, 128);
            DefaultMsgBox.Size = new Vector2(640, 256);

            // The striker choice list reuses the message box frame textures but loads the plain
            // button instead of the OK-only one. It adds six striker icons at indices 0 to 5.
            StrikerIconChoice = new OptionList();
            StrikerIconChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            StrikerIconChoice.Button = Content.Load<Texture2D>(@"Sprites\MasBox\Button");
            StrikerIconChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            StrikerIconChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            StrikerIconChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            StrikerIconChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            StrikerIconChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            StrikerIconChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            StrikerIconChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            StrikerIconChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            StrikerIconChoice.ChoicesIcons[0] = Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str1");
            StrikerIconChoice.ChoicesIcons[1] = Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str2");
            StrikerIconChoice.ChoicesIcons[2] = Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str3");
            StrikerIconChoice.ChoicesIcons[3] = Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str4");
            StrikerIconChoice.ChoicesIcons[4] = Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str5");
            StrikerIconChoice.ChoicesIcons[5] = Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str6");
            StrikerIconChoice.ListLength = 5;
            StrikerIconChoice.Title = "Choose your Striker";
            StrikerIconChoice.Message = "Change selection with L-Stick";
            StrikerIconChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            StrikerIconChoice.ScreenPos = new Vector2(128, 128);
            StrikerIconChoice.Size = new Vector2(640, 256);

            #region Set Up Main Menu
            // Each main-menu entry is built in turn and then added to MainMenu, so the list order
            // is the order of the menu. The same variable is reused for each new Menu.
            Menu NextMenu;
            NextMenu = new Menu();
            // Both positions passed in are the same. Tiles sit 347 pixels left of the title-safe
            // area's right edge, so they line up in a right-hand column. For example, with the
            // safe area at X=64 and width 1152, X is 64 + 1152 - 347 = 869.
            NextMenu.Initialize("1 Player", "Start a game against a computer\nopponent", Content.Load<Texture2D>(@"Sprites\ActiveMenuTile"),
                Content.Load<Texture2D>(@"Sprites\InactiveMenuTitle"), Content.Load<Texture2D>(@"Sprites\MasBox\WinIcon"),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 30),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 30),
                Content.Load<Texture2D>(@"Sprites\OnePlayer"));
            MainMenu.Add(NextMenu);

            NextMenu = new Menu();
            // Each later tile moves down by about 64 pixels from the one before, at 30, 95, 159,
            // 223, 287 and 351 below the safe area's top.
            NextMenu.Initialize("2 Player", "Play against another human player\nwith 1 or 2 controllers", Content.Load<Texture2D>(@"Sprites\ActiveMenuTile"),
                Content.Load<Texture2D>(@"Sprites\InactiveMenuTitle"), Content.Load<Texture2D>(@"Sprites\MasBox\WinIcon"),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 95),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 95),
                Content.Load<Texture2D>(@"Sprites\TwoPlayer"));
            MainMenu.Add(NextMenu);

            NextMenu = new Menu();
            NextMenu.Initialize("4 Player", "Play with 4 players, with as many\ncontrollers as are available.", Content.Load<Texture2D>(@"Sprites\ActiveMenuTile"),
                Content.Load<Texture2D>(@"Sprites\InactiveMenuTitle"), Content.Load<Texture2D>(@"Sprites\MasBox\WinIcon"),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 159),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 159),
                Content.Load<Texture2D>(@"Sprites\FourPlayer"));
            MainMenu.Add(NextMenu);

            NextMenu = new Menu();
            NextMenu.Initialize("Network Game", "Play with 2 or 4 players, over your\nLAN or XBox LIVE!", Content.Load<Texture2D>(@"Sprites\ActiveMenuTile"),
                Content.Load<Texture2D>(@"Sprites\InactiveMenuTitle"), Content.Load<Texture2D>(@"Sprites\MasBox\WinIcon"),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 223),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 223),
                Content.Load<Texture2D>(@"Sprites\NetPlay"));
            MainMenu.Add(NextMenu);

            NextMenu = new Menu();
            NextMenu.Initialize("How to Play", "See the rules and how to play\nCarrum.", Content.Load<Texture2D>(@"Sprites\ActiveMenuTile"),
                Content.Load<Texture2D>(@"Sprites\InactiveMenuTitle"), Content.Load<Texture2D>(@"Sprites\MasBox\WinIcon"),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 287),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 287),
                Content.Load<Texture2D>(@"Sprites\How_to_icon"));
            MainMenu.Add(NextMenu);

            NextMenu = new Menu();
            NextMenu.Initialize("Options", "Set your game options.", Content.Load<Texture2D>(@"Sprites\ActiveMenuTile"),
                Content.Load<Texture2D>(@"Sprites\InactiveMenuTitle"), Content.Load<Texture2D>(@"Sprites\MasBox\WinIcon"),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 351),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + 351),
                Content.Load<Texture2D>(@"Sprites\Options"));
            MainMenu.Add(NextMenu);

            NextMenu = new Menu();
            // Quit is placed from the bottom of the title-safe area, 96 pixels up, rather than on
            // the same step as the tiles above. This keeps it at the bottom whatever the screen
            // height.
            NextMenu.Initialize("Quit", "Exit the game and\nreturn to the dashboard", Content.Load<Texture2D>(@"Sprites\ActiveMenuTile"),
                Content.Load<Texture2D>(@"Sprites\InactiveMenuTitle"), Content.Load<Texture2D>(@"Sprites\MasBox\WinIcon"),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + GraphicsDevice.Viewport.TitleSafeArea.Height - 96),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - 347, GraphicsDevice.Viewport.TitleSafeArea.Y + GraphicsDevice.Viewport.TitleSafeArea.Height - 96),
                Content.Load<Texture2D>(@"Sprites\Exit"));
            MainMenu.Add(NextMenu);
            #endregion

            Player MainPlayerTest = new Player();

            // There are three counter textures, indexed 0 red, 1 white and 2 black, as the paths
            // show.
            Counters = new Texture2D[3];
            Counters[0] = Content.Load<Texture2D>(@"Sprites\Red Counter");
            Counters[1] = Content.Load<Texture2D>(@"Sprites\White Counter");
            Counters[2] = Content.Load<Texture2D>(@"Sprites\Black Counter");

            // The table's own Initialize runs before its position and models are set, so those
            // values are not overwritten afterwards.
            GameTable.Initialize();
            GameTable.Position = new Vector3(0.0f, 6, 0.0f);
            GameTable.Board = Content.Load<Model>(@"Models\Board");
            // ShowEnvironment was set true earlier in this method, so here the frame model is
            // always loaded.
            if (ShowEnvironment)
            {
                GameTable.Frame = Content.Load<Model>(@"Models\Frame");
            }

            // Index 0 is the board centre. Indices 1 to 6 make an inner ring of radius
            // 15.8/ScaleFactor at 60-degree steps, starting at angle 0. Because x uses sin and z
            // uses cos, angle 0 lies along +Z. Index 1 is (0, 0, 15.8/ScaleFactor), and index 2 is
            // at 60 degrees.
            BoardSetup[0] = Vector3.Zero;
            float tempangle = 0;
            for (int counter = 1; counter < 7; counter++)
            {
                BoardSetup[counter] = new Vector3((float)(15.8f / ScaleFactor * Math.Sin(tempangle)), 0, (float)(15.8f / ScaleFactor * Math.Cos(tempangle)));
                tempangle = tempangle + (float)(Math.PI / 3.0);
            }
            tempangle = 0;
            float temp;
            float tempradius;
            // Indices 7 to 18 make an outer ring of 12 positions at 30-degree steps, again
            // starting at angle 0. The integer-division test alternates the radius. For counter 7,
            // (int)3.5 = 3 is not 3.5, so the radius stays 32.6. For counter 8, 4 equals 4.0, so
            // the radius drops to 28.6. Odd indices sit further out and even ones further in.
            for (int counter = 7; counter < 19; counter++)
            {
                tempradius = 32.6f;
                // The cast truncates counter/2, and comparing it with the exact half is true only
                // for even counters.
                temp = (int)((float)counter / 2.0f);
                if (temp == ((float)counter / 2.0f))
                {
                    tempradius -= 4;
                }
                BoardSetup[counter] = new Vector3((float)(tempradius / ScaleFactor * Math.Sin(tempangle)), 0, (float)(tempradius / ScaleFactor * Math.Cos(tempangle)));
                tempangle = tempangle + (float)(Math.PI / 6.0);

            }

            // The on-screen prompt anchors are measured from the title-safe area. The A and B
            // prompts sit 72 pixels above its bottom edge, at its left edge and 300 pixels left of
            // its right edge. The stick prompts use the same X values at the bottom edge itself.
            Rectangle TSafe = GraphicsDevice.Viewport.TitleSafeArea;
            AButtonScreenPos = new Vector2((float)TSafe.X, (float)(TSafe.Y + TSafe.Height - 72));
            BButtonScreenPos = new Vector2((float)(TSafe.X + TSafe.Width - 300), (float)(TSafe.Y + TSafe.Height - 72));
            LStickScreenPos = new Vector2((float)TSafe.X, (float)(TSafe.Y + TSafe.Height));
            RStickScreenPos = new Vector2((float)(TSafe.X + TSafe.Width - 300), (float)(TSafe.Y + TSafe.Height));

            OptionScreen NextScreen = new OptionScreen();
            NextScreen.Title = "GAME OPTIONS";
            // The options box fills the whole title-safe area.
            NextScreen.Box = new Rectangle(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y, GraphicsDevice.Viewport.TitleSafeArea.Width, GraphicsDevice.Viewport.TitleSafeArea.Height);
            NextScreen.Background = Content.Load<Texture2D>(@"Sprites\OptionsBox\Background");
            NextScreen.ButtonStrip = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextScreen.Corners[0] = Content.Load<Texture2D>(@"Sprites\OptionsBox\TopLeftCorn");
            NextScreen.Corners[1] = Content.Load<Texture2D>(@"Sprites\OptionsBox\TopRightCorn");
            NextScreen.Corners[2] = Content.Load<Texture2D>(@"Sprites\OptionsBox\BottomLeftCorn");
            NextScreen.Corners[3] = Content.Load<Texture2D>(@"Sprites\OptionsBox\BottomRightCorn");
            NextScreen.Edges[0] = Content.Load<Texture2D>(@"Sprites\OptionsBox\VLEdge");
            NextScreen.Edges[1] = Content.Load<Texture2D>(@"Sprites\OptionsBox\VREdge");
            NextScreen.Edges[2] = Content.Load<Texture2D>(@"Sprites\OptionsBox\HTEdge");
            NextScreen.Edges[3] = Content.Load<Texture2D>(@"Sprites\OptionsBox\HBEdge");
            NextScreen.RowBackdrop = Content.Load<Texture2D>(@"Sprites\OptionsBox\ActiveRow");
            NextScreen.DisplayType = 1;

            // Each option row is a list of labels with an index into it. OptionDefault and
            // OptionSetting both start on the same index, so the row opens on its default. The
            // arrows in each label show which way the setting can still move. The first label has
            // only ">" and the last only "<".
            OptionRow NextRow = new OptionRow();
            NextRow.RowTitle = "Music Volume";
            List<string> TempList = new List<string>();
            TempList.Add("OFF  >");
            TempList.Add("<  1  >");
            TempList.Add("<  2  >");
            TempList.Add("<  3  >");
            TempList.Add("<  4  >");
            TempList.Add("<  5  >");
            TempList.Add("<  6  >");
            TempList.Add("<  7  >");
            TempList.Add("<  MAX");
            NextRow.RowOptions = TempList;
            // Index 3 in this nine-entry list (0 to 8) is the label "<  3  >".
            NextRow.OptionDefault = 3;
            NextRow.OptionSetting = 3;
            NextRow.RowDescription = "Select the volume level for in-game music";
            NextRow.OptionSpacing = 125;
            NextScreen.Rows.Add(NextRow);

            NextRow = new OptionRow();
            NextRow.RowTitle = "FX Volume";
            TempList = new List<string>();
            TempList.Add("OFF  >");
            TempList.Add("<  1  >");
            TempList.Add("<  2  >");
            TempList.Add("<  3  >");
            TempList.Add("<  4  >");
            TempList.Add("<  5  >");
            TempList.Add("<  6  >");
            TempList.Add("<  7  >");
            TempList.Add("<  MAX");
            NextRow.RowOptions = TempList;
            NextRow.OptionDefault = 3;
            NextRow.OptionSetting = 3;
            NextRow.RowDescription = "Select the volume level for in-game effects";
            NextRow.OptionSpacing = 125;
            NextScreen.Rows.Add(NextRow);

            NextRow = new OptionRow();
            NextRow.RowTitle = "Table Friction";
            TempList = new List<string>();
            TempList.Add("Super-fast  >");
            TempList.Add("<  Air-Hockey  >");
            TempList.Add("<  Simulation  >");
            TempList.Add("<  Unpolished  >");
            TempList.Add("<  Super-Slow");
            NextRow.RowOptions = TempList;
            // Index 2 of the five friction labels is "Simulation".
            NextRow.OptionDefault = 2;
            NextRow.OptionSetting = 2;
            NextRow.RowDescription = "Select the level of friction simulated by the game.\nSimulation is closest to a real table.";
            NextRow.OptionSpacing = 250;
            NextScreen.Rows.Add(NextRow);

            NextRow = new OptionRow();
            NextRow.RowTitle = "Camera Angle";
            TempList = new List<string>();
            TempList.Add("Player's Baseline  >");
            TempList.Add("<  Player's half  >");
            TempList.Add("<  Unrestricted");
            NextRow.RowOptions = TempList;
            NextRow.OptionDefault = 0;
            NextRow.OptionSetting = 0;
            NextRow.RowDescription = "Set how freely the camera can move.  In the real game, you\ncan only view the table from behind your\nown baseline.";
            // The longer labels in this row get a wider OptionSpacing of 350, compared with 125
            // for the short volume labels.
            NextRow.OptionSpacing = 350;
            NextScreen.Rows.Add(NextRow);
            // RowSpacing is set to the same 45 after several rows. The value it holds when the
            // screen is used is 45.
            NextScreen.RowSpacing = 45;

            NextRow = new OptionRow();
            NextRow.RowTitle = "Men Design";
            TempList = new List<string>();
            TempList.Add("Traditional  >");
            TempList.Add("<  Modern  >");
            TempList.Add("<  Pool");
            NextRow.RowOptions = TempList;
            NextRow.OptionDefault = 0;
            NextRow.OptionSetting = 0;
            NextRow.RowDescription = "Select the set of men to play with, from traditional\nwodden men, modern acrylic ones, or\nspots and stripes.";
            NextRow.OptionSpacing = 350;
            NextScreen.Rows.Add(NextRow);
            NextScreen.RowSpacing = 45;

            NextRow = new OptionRow();
            NextRow.RowTitle = "Visual effects";
            TempList = new List<string>();
            TempList.Add("OFF  >");
            TempList.Add("<  ON");
            NextRow.RowOptions = TempList;
            NextRow.OptionDefault = 1;
            NextRow.OptionSetting = 1;
            NextRow.RowDescription = "Control the display of visual effects within the game.\n";
            NextRow.OptionSpacing = 350;
            NextScreen.Rows.Add(NextRow);
            NextScreen.RowSpacing = 45;

            NextRow = new OptionRow();
            NextRow.RowTitle = "Gamepad Rumble";
            TempList = new List<string>();
            TempList.Add("OFF  >");
            TempList.Add("<  ON");
            NextRow.RowOptions = TempList;
            NextRow.OptionDefault = 1;
            NextRow.OptionSetting = 1;
            NextRow.RowDescription = "Turn on or off the gamepad vibrate alerts in the game.";
            NextRow.OptionSpacing = 350;
            NextScreen.Rows.Add(NextRow);
            NextScreen.RowSpacing = 45;

            NextRow = new OptionRow();
            NextRow.RowTitle = "In-game Hints";
            TempList = new List<string>();
            TempList.Add("OFF  >");
            TempList.Add("<  ON");
            NextRow.RowOptions = TempList;
            NextRow.OptionDefault = 1;
            NextRow.OptionSetting = 1;
            NextRow.RowDescription = "Turn the hints and tips on or off.  Clicking the RIGHT\nthumbstick during the game also turns them off.";
            NextRow.OptionSpacing = 350;
            NextScreen.Rows.Add(NextRow);
            NextScreen.RowSpacing = 45;

            // The options screen is added to OptionsScreen only after all its rows are in place,
            // so it is complete when added.
            NextScreen.MoveOption = 1.0f;
            NextScreen.MoveRow = 3.5f;
            OptionsScreen.Add(NextScreen);


            // The game opens on the title screen, with the main menu, choice prompt and options
            // screen all off and the menu cursor on the first tile.
            MainMenuIndex = 0;
            MainMenuMode = false;
            TitleMode = true;
            GettingChoice = false;
            OptsScreen = false;

            // Alpha blending is turned on. The colour becomes source × source alpha plus
            // destination × (1 − source alpha). The alpha channel is worked out as source × 1 plus
            // destination × (1 − source alpha). Depth testing is turned on for the 3D board.
            graphics.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            graphics.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphics.GraphicsDevice.RenderState.AlphaSourceBlend = Blend.One;
            graphics.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            graphics.GraphicsDevice.RenderState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            graphics.GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;

            TitleMenAdded = false;
            // The base call comes last, after all fields are set. Calling base.Initialize will
            // enumerate through any components and initialize them as well.
            base.Initialize();
        }
    }
}
