// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the Xbox LIVE sign-in service, the
// Guide and the marketplace), which MonoGame does not have. One gamer is signed in on
// PlayerIndex.One; the gamertag comes from the CARRUM_GAMERTAG setting (default: the login name).
// The game is always in trial (unpaid): only a test's own call to Guide.SimulateTrialMode changes
// that. The marketplace, sign-in, gamer card and invite screens open nothing and unlock nothing;
// the storage selector completes at once with a connected device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        internal static Game CurrentGame;

        public GamerServicesComponent(Game game) : base(game)
        {
            CurrentGame = game;
        }
    }

    public enum GamerPresenceMode
    {
        None, AtMenu, CoOpStage, LocalCoOp, LocalVersus, MainMenu, Paused, StoryMode, VersusComputer, WaitingInLobby
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class GamerPrivileges
    {
        public bool AllowOnlineSessions => true;
        public bool AllowPurchaseContent => true;
    }

    public enum GamerZone { Unknown, Recreation, Pro, Family, Underground }

    public class GamerProfile
    {
        Texture2D gamerPicture;

        public string Motto => "";
        public GamerZone GamerZone => GamerZone.Unknown;

        /// <summary>A blank 64 x 64 picture.</summary>
        public Texture2D GamerPicture
        {
            get
            {
                if (gamerPicture == null)
                    gamerPicture = new Texture2D(GamerServicesComponent.CurrentGame.GraphicsDevice, 64, 64);
                return gamerPicture;
            }
        }
    }

    public class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();
        GamerProfile profile;

        internal Gamer(string gamertag) { Gamertag = gamertag; }

        public string Gamertag { get; }

        public static SignedInGamerCollection SignedInGamers => signedInGamers;

        public GamerProfile GetProfile()
        {
            if (profile == null)
                profile = new GamerProfile();
            return profile;
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex playerIndex) : base(gamertag) { PlayerIndex = playerIndex; }

        public PlayerIndex PlayerIndex { get; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
        public GamerPresence Presence { get; } = new GamerPresence();
    }

    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        readonly List<SignedInGamer> gamers = new List<SignedInGamer>();

        internal SignedInGamerCollection()
        {
            string tag = Environment.GetEnvironmentVariable("CARRUM_GAMERTAG");
            gamers.Add(new SignedInGamer(string.IsNullOrEmpty(tag) ? Environment.UserName : tag, PlayerIndex.One));
        }

        public int Count => gamers.Count;
        public SignedInGamer this[int index] => gamers[index];
        public IEnumerator<SignedInGamer> GetEnumerator() => gamers.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => gamers.GetEnumerator();
    }

    public static class Guide
    {
        /// <summary>True (unpaid) unless a test sets it otherwise; the game never sets it.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode => SimulateTrialMode;

        public static bool IsVisible => false;

        public static void ShowMarketplace(PlayerIndex player) { }

        public static void ShowSignIn(int paneCount, bool onlineOnly) { }

        public static void ShowGamerCard(PlayerIndex player, Gamer gamer) { }

        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients) { }

        /// <summary>Completes at once; EndShowStorageDeviceSelector gives the connected device.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state) => Task.CompletedTask;

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result) => new StorageDevice();
    }
}
