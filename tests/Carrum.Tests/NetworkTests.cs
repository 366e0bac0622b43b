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
        public NetworkTests()
        {
            Environment.SetEnvironmentVariable("CARRUM_NET_PORTS", "31520-31527");
        }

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
                    Assert.True(game.Until(() => lobby.Rows.Count == 2 && lobby.Rows.Any(r => r.RowOptions.Any(o => o.EndsWith(" - WAITING"))), 60));
                    guest.LocalGamers[0].IsReady = true;
                    Assert.True(game.Until(() => lobby.Rows.Any(r => r.RowOptions.Any(o => o.EndsWith(" - READY"))), 60));

                    bool started = false;
                    guest.GameStarted += (sender, e) => started = true;
                    game.Press(VirtualPad.A);
                    Assert.True(game.CurrentGame.InProgress);
                    guest.Update();
                    Assert.True(started);
                    Assert.Equal(NetworkSessionState.Playing, guest.SessionState);

                    game.Shoot(5);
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
                    Assert.Equal(game.Men.Select(m => m.Position).Take(last.Count - 1), last.Take(last.Count - 1));
                }
                Assert.True(game.Until(() => game.Get<bool>("MainMenuMode"), 100));
                Assert.Contains(game.Get<List<MsgBox>>("Messages"), m => m.Message.Contains("left"));
            }
        }

        [Fact]
        public void JoinedGameFollowsTheBoardTheHostSends()
        {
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
                host.Update();
                game.Press(VirtualPad.A);
                host.Update();
                Assert.True(host.AllGamers[1].IsReady);
                host.StartGame();
                host.Update();
                Assert.True(game.Until(() => game.CurrentGame.InProgress, 60));
                Assert.Equal(5, game.Player(0).NetGameStatus);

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
    }
}
