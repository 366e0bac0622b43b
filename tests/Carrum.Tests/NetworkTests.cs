/*
 * Drives the game's network play against sessions the tests create themselves, checking the lobby,
 * the start and end of games, and the packets that carry the board. The first two tests pair a
 * GameDriver with a NetworkSession. In one the game hosts and a test session joins; in the other
 * the test session hosts and the game joins. The last two tests use sessions alone. They show that
 * GamerJoined, GameStarted and data arrive only when Update is called, so every wait pumps Update
 * on each session involved. Both sides use the same packet layout: a man count, then per man three
 * Vector3s, two floats and an int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace Carrum.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this constructor sets
        /// CARRUM_NET_PORTS before every test opens a session.
        /// </summary>
        public NetworkTests()
        {
            Environment.SetEnvironmentVariable("CARRUM_NET_PORTS", "31520-31527");
        }

        /// <summary>
        /// Builds session properties with slot 0 set to the player count. The first test shows Find
        /// matching on it: a search for 2 finds the hosted game and a search for 4 finds nothing.
        /// </summary>
        static NetworkSessionProperties Players(int count)
        {
            var properties = new NetworkSessionProperties();
            properties[0] = count;
            return properties;
        }

        [Fact]
        public void HostedGameTakesAGuestThroughTheLobbyAndSendsEveryShot()
        {
            using (var game = new GameDriver(trial: false))
            {
                // Menu entry 3 with the first choice three times leaves the game hosting a lobby.
                // The two frames give it time to advertise before Find runs.
                game.ToMainMenu();
                game.MenuEntry(3);
                game.Choose(0);
                game.Choose(0);
                game.Choose(0);
                Assert.True(game.CurrentGame.LobbyMode);
                game.Frames(2);

                var found = NetworkSession.Find(NetworkSessionType.SystemLink, 1, Players(2));
                Assert.Single(found);
                Assert.Empty(NetworkSession.Find(NetworkSessionType.SystemLink, 1, Players(4)));
                using (var guest = NetworkSession.Join(found[0]))
                {
                    var lobby = game.Get<OptionScreen>("Lobby");
                    // The lobby must show exactly two rows, one ending " - WAITING", before the
                    // guest is marked ready. The wait allows up to 60 frames.
                    Assert.True(game.Until(() => lobby.Rows.Count == 2 && lobby.Rows.Any(r => r.RowOptions.Any(o => o.EndsWith(" - WAITING"))), 60));
                    guest.LocalGamers[0].IsReady = true;
                    Assert.True(game.Until(() => lobby.Rows.Any(r => r.RowOptions.Any(o => o.EndsWith(" - READY"))), 60));

                    bool started = false;
                    guest.GameStarted += (sender, e) => started = true;
                    // Pressing A on the host starts the game at once. The guest's GameStarted
                    // handler only runs inside guest.Update, so started is false until the next
                    // line.
                    game.Press(VirtualPad.A);
                    Assert.True(game.CurrentGame.InProgress);
                    guest.Update();
                    Assert.True(started);
                    Assert.Equal(NetworkSessionState.Playing, guest.SessionState);

                    bool ended = false;
                    guest.GameEnded += (sender, e) => ended = true;
                    // The shot is fired after the layout, and all host packets queued by then are
                    // drained. Each loop pass replaces last, so only the final packet's positions
                    // are kept. The other fields of each man are read and discarded so the reader
                    // stays aligned with the next man.
                    game.LayOut(new Vector3(-70, 0, 20));
                    game.Shoot(5, game.PotColourOne);
                    var reader = new PacketReader();
                    List<Vector3> last = null;
                    guest.Update();
                    while (guest.LocalGamers[0].IsDataAvailable)
                    {
                        guest.LocalGamers[0].ReceiveData(reader, out NetworkGamer sender);
                        Assert.True(sender.IsHost);
                        int count = reader.ReadInt32();
                        last = new List<Vector3>();
                        for (int i = 0; i < count; i++)
                        {
                            last.Add(reader.ReadVector3());
                            reader.ReadVector3();
                            reader.ReadVector3();
                            reader.ReadSingle();
                            reader.ReadSingle();
                            reader.ReadInt32();
                        }
                    }
                    // The striker goes back to its spot after the last packet; the men agree.
                    Assert.Equal(game.Men.Where(m => m.Type != 3).Select(m => m.Position), last.Take(last.Count - 1));

                    // After the shot the host goes back to the lobby within 100 frames, and the
                    // net scoreboard counts one game played. The guest sees GameEnded and the
                    // Lobby state only after its next Update.
                    Assert.True(game.Until(() => game.CurrentGame.LobbyMode, 100));
                    Assert.False(game.CurrentGame.InProgress);
                    Assert.Equal(1, game.Get<NetGameScoreBoard>("NetScores").Played);
                    guest.Update();
                    Assert.True(ended);
                    Assert.Equal(NetworkSessionState.Lobby, guest.SessionState);
                }
                // Leaving the using block disposes the guest, and the host's lobby drops back to
                // its own single row.
                var rows = game.Get<OptionScreen>("Lobby").Rows;
                Assert.True(game.Until(() => rows.Count == 1, 100));
            }
        }

        [Fact]
        public void JoinedGameFollowsTheBoardTheHostSends()
        {
            // The roles are reversed here: the test hosts, and the game finds and joins it through
            // menu entry 3 with choice 1 in the second dialog.
            using (var host = NetworkSession.Create(NetworkSessionType.SystemLink, 1, 2, 0, Players(2)))
            using (var game = new GameDriver(trial: false))
            {
                game.ToMainMenu();
                game.MenuEntry(3);
                game.Choose(0);
                game.Choose(1);
                game.Choose(0);
                Assert.True(game.CurrentGame.ChoosingGame);
                game.Press(VirtualPad.A);
                Assert.True(game.CurrentGame.LobbyMode);
                Assert.True(game.Until(() => game.List("Players").Count == 2, 60));
                // Each host.Update lets the host see the guest join and then the ready flag the
                // game set when A was pressed. StartGame takes effect at the following Update.
                host.Update();
                game.Press(VirtualPad.A);
                host.Update();
                Assert.True(host.AllGamers[1].IsReady);
                host.StartGame();
                host.Update();
                Assert.True(game.Until(() => game.CurrentGame.InProgress, 60));
                Assert.Equal(5, game.Player(0).NetGameStatus);

                // Sends a board built from the game's own men, with every position shifted by +1
                // on X and the same fields the first test reads. A fixed tail of values follows.
                // Because every man moves, a match at index 0 together with an equal count shows
                // the game applied the packet.
                var writer = new PacketWriter();
                var board = game.Men.ToList();
                writer.Write(board.Count);
                foreach (var man in board)
                {
                    writer.Write(man.Position + new Vector3(1, 0, 0));
                    writer.Write(Vector3.Zero);
                    writer.Write(man.Direction);
                    writer.Write(man.Rotation);
                    writer.Write(man.Radius);
                    writer.Write(man.Type);
                }
                writer.Write(Vector3.Zero);
                writer.Write(1);
                writer.Write(Vector3.Forward);
                writer.Write(Vector3.Zero);
                writer.Write(0);
                for (int i = 0; i < 10; i++) writer.Write(0);
                writer.Write(false);
                host.LocalGamers[0].SendData(writer, SendDataOptions.ReliableInOrder);
                host.Update();
                Assert.True(game.Until(() => game.Men.Count == board.Count && game.Men[0].Position == board[0].Position + new Vector3(1, 0, 0), 60));
            }
        }
    
        /// <summary>
        /// Repeats Update on every given session with a 20 ms pause until the condition holds,
        /// stopping after 100 rounds (about two seconds). The condition is checked once more at the
        /// end, so a state reached on the last round still counts.
        /// </summary>
        static bool Pump(System.Func<bool> condition, params NetworkSession[] sessions)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                foreach (var session in sessions) session.Update();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        [Fact]
        public void SessionEventsComeFromUpdateAndEveryGamerSeesTheSameSession()
        {
            using (var host = NetworkSession.Create(NetworkSessionType.SystemLink, 1, 2, 0, Players(2)))
            {
                var hostJoined = new List<NetworkGamer>();
                host.GamerJoined += (sender, e) => hostJoined.Add(e.Gamer);
                Assert.Empty(hostJoined);
                // GamerJoined has fired nothing yet; the host's own join is raised by the first
                // Update. The empty PlayerMatch search shows Find filters by session type.
                host.Update();
                Assert.True(hostJoined.Single().IsLocal && hostJoined.Single().IsHost);
                Assert.Empty(NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, null));

                var guest = NetworkSession.Join(NetworkSession.Find(NetworkSessionType.SystemLink, 1, null)[0]);
                var guestJoined = new List<NetworkGamer>();
                guest.GamerJoined += (sender, e) => guestJoined.Add(e.Gamer);
                // The joining side sees the host first and itself second.
                guest.Update();
                Assert.Equal(new[] { true, false }, guestJoined.Select(g => g.IsHost));
                Assert.True(guestJoined[1].IsLocal);
                // The host learns of the remote gamer only through pumped updates.
                Assert.True(Pump(() => host.AllGamers.Count == 2, host));
                Assert.False(host.AllGamers[1].IsLocal);

                guest.LocalGamers[0].IsReady = true;
                host.LocalGamers[0].IsReady = true;
                Assert.True(Pump(() => host.IsEveryoneReady && guest.IsEveryoneReady, host, guest));

                int started = 0;
                host.GameStarted += (sender, e) => started++;
                guest.GameStarted += (sender, e) => started++;
                host.StartGame();
                Assert.True(Pump(() => started == 2, host, guest));
                Assert.Equal(NetworkSessionState.Playing, guest.SessionState);

                var writer = new PacketWriter();
                writer.Write(42);
                // SendData empties the writer, leaving its stream length 0, so the writer can be
                // reused. The packet reaches the host and also comes back to the guest's own
                // gamer, marked as sent by a local gamer.
                guest.LocalGamers[0].SendData(writer, SendDataOptions.ReliableInOrder);
                Assert.Equal(0, writer.BaseStream.Length);
                Assert.True(Pump(() => host.LocalGamers[0].IsDataAvailable && guest.LocalGamers[0].IsDataAvailable, host, guest));
                var reader = new PacketReader();
                host.LocalGamers[0].ReceiveData(reader, out NetworkGamer from);
                Assert.Equal(42, reader.ReadInt32());
                Assert.False(from.IsLocal);
                guest.LocalGamers[0].ReceiveData(reader, out from);
                Assert.True(from.IsLocal);

                NetworkGamer left = null;
                host.GamerLeft += (sender, e) => left = e.Gamer;
                // The second Dispose must not throw. The host sees GamerLeft and is left with one
                // gamer.
                guest.Dispose();
                guest.Dispose();
                Assert.True(Pump(() => left != null, host));
                Assert.Single(host.AllGamers);
            }
        }

        [Fact]
        public void HostLeavingEndsTheSessionOrHandsItOn()
        {
            // These sessions are not in using blocks, so each is disposed by hand before the next
            // pair is created.
            var host = NetworkSession.Create(NetworkSessionType.SystemLink, 1, 2, 0, Players(2));
            var guest = NetworkSession.Join(NetworkSession.Find(NetworkSessionType.SystemLink, 1, null)[0]);
            bool ended = false;
            guest.SessionEnded += (sender, e) => ended = true;
            Pump(() => guest.AllGamers.Count == 2, host, guest);
            // With host migration off, losing the host raises SessionEnded on the guest.
            host.Dispose();
            Assert.True(Pump(() => ended, guest));
            guest.Dispose();

            host = NetworkSession.Create(NetworkSessionType.SystemLink, 1, 2, 0, Players(2));
            host.AllowHostMigration = true;
            guest = NetworkSession.Join(NetworkSession.Find(NetworkSessionType.SystemLink, 1, null)[0]);
            HostChangedEventArgs changed = null;
            guest.HostChanged += (sender, e) => changed = e;
            Pump(() => guest.AllGamers.Count == 2, host, guest);
            // With AllowHostMigration on, the guest becomes the new host. The one session Find
            // still returns is then the guest's.
            host.Dispose();
            Assert.True(Pump(() => changed != null, guest));
            Assert.True(changed.NewHost.IsLocal);
            Assert.True(guest.IsHost);
            Assert.Single(NetworkSession.Find(NetworkSessionType.SystemLink, 1, null));
            guest.Dispose();
        }
    }
}
