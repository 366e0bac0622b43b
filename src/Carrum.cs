/*
 * Declares the shared state of the main game class and, in its constructor, sets up the graphics
 * device, chase camera and bloom post-processing before the game starts running. The fields hold
 * game-wide data: turn-phase constants, players and pieces, menus and option screens, textures and
 * models, audio, and network session objects. The constructor needs a fixed order: the device
 * manager exists before its settings are changed, the sample-count handler is attached before
 * ApplyChanges runs, and the bloom component is registered before its settings are assigned.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Linq.Expressions;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Carrum
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Carrum : Game
    {
        // States
        public const int Inactive = -1;
        /// <summary>
        /// The phase values run consecutively from 0 to 5, with Inactive at -1 below them all, so
        /// the phases can be compared and ordered as plain integers.
        /// </summary>
        public const int WaitForMen = 0;
        public const int PositioningStriker = 1;
        public const int Aiming = 2;
        public const int SettingPower = 3;
        public const int HittingStriker = 4;
        public const int Away = 5;

        // Helper Classes
        TutSlides TutorialSlides;
        ImageZoomIn FoulZoomer;
        ImageZoomIn PotZoomer;
        BloomComponent bloom;
        Song ThisSong;
        StoredGameSettings PreviousGameConfig;
        StorageDevice device;
        IAsyncResult result;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont Text1;
        SpriteFont Text2;

        GlobalOptions GameOptions;
        /// <summary>
        /// The array is created with ten slots, but each slot stays null until an OptionList is
        /// assigned to it.
        /// </summary>
        OptionList[] Choices = new OptionList[10];
        OptionScreen NetHosts, Lobby;

        Table GameTable;
        ChaseCamera Camera = new ChaseCamera();
        int CurrentChoiceIndex = 0, CurrentHowToPlayScreen = 0, ChoiceCount = 0;
        /// <summary>
        /// All nineteen positions start as zero vectors until something writes real coordinates
        /// into them.
        /// </summary>
        Vector3[] BoardSetup = new Vector3[19];
        Vector3 Position = Vector3.One;

        DateTime LastControlInput, LastTrueControlInput;

        float Zoom = 200.0f;
        float ScaleFactor = 2.0f;
        /// <summary>
        /// The seed is the millisecond part of the current time, which is 0 to 999, so only 1000
        /// different random sequences are possible.
        /// </summary>
        Random Rnd1 = new Random(DateTime.UtcNow.Millisecond);
        float Power, PowerMeter;
        float MoveMenu, MoveChoice;

        GamePadState lastGamePadState, C1, C2, C3, C4, currentGamePadState, L1, L2, L3, L4;
        int PlayerStrikerIndex, CurrentPlayer, MainMenuIndex, NextSong, LastSong;

        List<CarrumMan> CarrumMen = new List<CarrumMan>();
        List<CarrumMan> ReplayMen = new List<CarrumMan>();
        List<CarrumMan> ReplaceMen = new List<CarrumMan>();

        List<Firework> Fireworks = new List<Firework>();
        List<Firework2D> Fireworks2D = new List<Firework2D>();
        List<Player> Players = new List<Player>();
        List<MsgBox> Messages = new List<MsgBox>();
        List<Menu> MainMenu = new List<Menu>();
        List<BonusItem> BonusList = new List<BonusItem>();
        List<OptionScreen> OptionsScreen = new List<OptionScreen>();
        List<Texture2D> StrikerIcons = new List<Texture2D>();
        List<RomanCandle> Sparklers = new List<RomanCandle>();
        List<Man2d> TitleAnimMen = new List<Man2d>();
        List<int> PottedThisTurn = new List<int>();

        Texture2D[] HowToPlayScreens = new Texture2D[10];
        Model AimAid, ManShadow, StrikerShadow;
        Model[] Strikers = new Model[13];
        Model[] Tables = new Model[8];

        Vector3 CameraPos, ReplayVelocity;
        Vector2 CameraRotation;
        DateTime StartPower, SongTimer, TitleTransitionTimer;
        
        TimeSpan PowerTime;

        Texture2D AButton, BButton, LStick, RStick, Mainmenu, ImpactStars, PlaceHolder,
            TitleScreen, PowerBar, FlyingStar, Queen, BadMove, PBarEmpty, PBarFull, AIPlayer, MusicIcon,
            ScoreBoard, BonusBar, Filter, NagButton,YButton,BigWhite, BlankTexture;

        string[] SongInfo = new string[13];
        float HTPBlend = 0.0f;
        int BlendHTP = 0;

        Vector2 AButtonScreenPos;
        Vector2 BButtonScreenPos;
        Vector2 LStickScreenPos;
        Vector2 RStickScreenPos;

        // Boolean States
        bool Pocketed, MainMenuMode, InfoWindow = false, QueenMissed = false,
            HowToPlay = false, GettingChoice = false, TitleMode = false, QueenPocketed = false, 
            MenMoving = false, NewSong = false, OptsScreen = false, ShowEnvironment = false, SongFlag = false,
            InReplayMode = false, ReplayAvailable = false, TimeAttackActive = false, TitleMenAdded = false,
            SecondRun = false;

        Texture2D[] Counters;
        MsgBox DefaultMsgBox;

        PlayerIndex ActiveController;
        OptionList StrikerIconChoice;
        GameMode CurrentGame;

        AudioEngine SoundEngine;
        SoundBank SoundBank1;
        WaveBank WaveBank1;
        AudioCategory FXCategory;

        //Variables for AI Thinking
        DateTime AIWaitUntil;

        //Network
        PacketWriter NetPacketOUT;
        PacketReader NetPacketIN;
        NetworkSession GameSession;
        NetworkSessionProperties NetSessionProperties;
        AvailableNetworkSessionCollection AvailableSessions;

        //surround Sound Stuff
        AudioEmitter SurroundEmitter = new AudioEmitter();
        /// <summary>
        /// The emitter and listener are built once here and reused, so 3D sound positioning can
        /// update these instances in place instead of allocating new ones.
        /// </summary>
        AudioListener SurroundListener = new AudioListener();

        Cue ManHitCue;

        //Gamescoreboard for Net play
        NetGameScoreBoard NetScores = new NetGameScoreBoard();

        public Carrum()
        {
            graphics = new GraphicsDeviceManager(this);
            // The gamer services component is added first because the networking and
            // gamer-services types used by the fields need it running.
            Components.Add(new GamerServicesComponent(this));
            Content.RootDirectory = "Content";

            // This asks for a 1280 by 1200 back buffer in a window, not full screen.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 1200;
            graphics.IsFullScreen = false;
            graphics.PreferMultiSampling = true;
            // MonoGame asks for its highest sample count, which drivers refuse; 4 samples are widely available.
            graphics.PreparingDeviceSettings += (sender, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
            graphics.ApplyChanges();

            GameTable = new Table();
            // An offset of 400 on each axis puts the camera about 693 units from its target (400
            // times the square root of 3), well inside the 4000-unit far plane.
            Camera.DesiredPositionOffset = new Vector3(400f, 400f, 400f);
            Camera.LookAtOffset = new Vector3(0f, 0f, 0.0f);
            // A near plane of 1 and a far plane of 4000 give a 4000:1 depth range.
            Camera.NearPlaneDistance = 1f;
            Camera.FarPlaneDistance = 4000;
            Camera.Stiffness = 1000;

            bloom = new BloomComponent(this);
            // The component is added to Components so the game drives it. Its settings are then
            // set to the first preset, and Visible is false so it starts out not drawing.
            Components.Add(bloom);
            bloom.Settings = BloomSettings.PresetSettings[0];
            bloom.Visible = false;
        }
    }
}
