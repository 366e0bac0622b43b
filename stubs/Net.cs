// Replacement for XNA's Microsoft.Xna.Framework.Net, which MonoGame does not have: network
// sessions between game processes over TCP. A host listens on the first free port of the
// CARRUM_NET_PORTS range (default 31400-31407) at the CARRUM_NET_ADDRESS setting (default
// 127.0.0.1, this machine); Find asks every port of that range and Join connects. The host keeps
// the session: the gamer list (host first, then join order), ready flags and the game state, and
// it relays every packet. As in XNA, events are raised from Update() on the game's thread,
// GamerJoined fires for every gamer (local ones too), SendData reaches every gamer (the sender
// too) and the host leaving ends the session or, with AllowHostMigration, hands it to the next
// gamer. PlayerMatch (LIVE matchmaking) sessions run on the same transport and are found only by
// Find(PlayerMatch, ...). Game invites belong to the sign-in service: InviteAccepted never fires.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// A hosting process keeps the member list under a lock, answers searches and joins on
    /// background threads, and relays every packet to the other gamers over TCP. A joined process
    /// mirrors that list from the host's roster frames. Reader threads only queue their work;
    /// Update, called on the game's thread, applies it, rebuilds AllGamers and raises the events.
    /// </summary>
    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }

    public enum NetworkSessionState { Lobby, Playing, Ended }

    public enum NetworkSessionEndReason { ClientSignedOut, HostEndedSession, RemovedByHost, Disconnected }

    public enum SendDataOptions { None, Reliable, InOrder, ReliableInOrder }

    public class NetworkSessionProperties
    {
        internal readonly int?[] Values = new int?[8];

        public int? this[int index] { get => Values[index]; set => Values[index] = value; }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        public void Write(Vector3 value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
        }

        internal byte[] TakeData()
        {
            var stream = (MemoryStream)BaseStream;
            byte[] data = stream.ToArray();
            stream.SetLength(0);
            return data;
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }

        public Vector3 ReadVector3() => new Vector3(ReadSingle(), ReadSingle(), ReadSingle());

        internal void Load(byte[] data)
        {
            var stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : NetworkGamer
    {
        internal GamerCollection(IList<T> list) : base(list) { }
    }

    public class NetworkGamer : Gamer
    {
        internal readonly NetworkSession Session;
        internal readonly byte Id;
        internal bool Ready;

        internal NetworkGamer(NetworkSession session, byte id, string gamertag) : base(gamertag)
        {
            Session = session;
            Id = id;
        }

        public bool IsHost => Session.HostId == Id;
        public bool IsLocal => this is LocalNetworkGamer;
        public bool IsReady => Ready;
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        internal readonly Queue<(byte sender, byte[] data)> Inbox = new Queue<(byte, byte[])>();

        internal LocalNetworkGamer(NetworkSession session, byte id, string gamertag) : base(session, id, gamertag) { }

        public new bool IsReady
        {
            get => Ready;
            set
            {
                Ready = value;
                Session.SetReady(this, value);
            }
        }

        public bool IsDataAvailable => Inbox.Count > 0;

        /// <summary>Sends the writer's data to every gamer in the session, this one too, and empties the writer.</summary>
        public void SendData(PacketWriter data, SendDataOptions options) => Session.Send(this, data.TakeData());

        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            var (from, bytes) = Inbox.Dequeue();
            sender = Session.AllGamers.FirstOrDefault(g => g.Id == from) ?? new NetworkGamer(Session, from, "");
            data.Load(bytes);
            return bytes.Length;
        }
    }

    public class AvailableNetworkSession
    {
        internal Guid SessionId;
        internal NetworkSessionType Type;
        internal int Port;

        public string HostGamertag { get; internal set; }
        public int CurrentGamerCount { get; internal set; }
        public int OpenPublicGamerSlots { get; internal set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list) : base(list) { }

        public void Dispose() { }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; }
    }

    public class GameStartedEventArgs : EventArgs { }

    public class GameEndedEventArgs : EventArgs { }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason reason) { EndReason = reason; }
        public NetworkSessionEndReason EndReason { get; }
    }

    public class HostChangedEventArgs : EventArgs
    {
        public HostChangedEventArgs(NetworkGamer oldHost, NetworkGamer newHost) { OldHost = oldHost; NewHost = newHost; }
        public NetworkGamer OldHost { get; }
        public NetworkGamer NewHost { get; }
    }

    public class InviteAcceptedEventArgs : EventArgs { }

    public sealed class NetworkSession : IDisposable
    {
        // Message kinds, each the first byte of a frame.
        const byte Query = 1, Info = 2, JoinRequest = 3, Rejoin = 4, Welcome = 5, Refused = 6, Roster = 7, Ready = 8, Start = 9, End = 10, Data = 11;

        class Member { public byte Id; public string Tag; public bool Ready; public Peer Peer; }

        class Peer
        {
            public TcpClient Client;
            public BinaryWriter Writer;
            public BinaryReader Reader;
            public byte Id;

            public Peer(TcpClient client)
            {
                Client = client;
                Client.NoDelay = true;
                Writer = new BinaryWriter(client.GetStream());
                Reader = new BinaryReader(client.GetStream());
            }

            public void Send(byte[] frame)
            {
                lock (Writer)
                {
                    try { Writer.Write(frame.Length); Writer.Write(frame); Writer.Flush(); }
                    catch (Exception) { Client.Close(); }
                }
            }

            public byte[] Receive() => Reader.ReadBytes(Reader.ReadInt32());
        }

        readonly object sync = new object();
        readonly List<Member> members = new List<Member>();          // the session as the host keeps it (under sync)
        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();   // what the game sees, changed in Update
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        // Waiting work in arrival order; data (true) is handed to the local gamers, the rest changes the session.
        readonly ConcurrentQueue<(bool data, Action action)> pending = new ConcurrentQueue<(bool, Action)>();
        readonly NetworkSessionType type;
        readonly NetworkSessionProperties properties;
        Guid sessionId;
        byte rosterHostId, nextId = 1;
        bool isHostMachine, allowHostMigration;
        TcpListener listener;
        Peer hostPeer;

        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<GameStartedEventArgs> GameStarted;
        public event EventHandler<GameEndedEventArgs> GameEnded;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;
        public event EventHandler<HostChangedEventArgs> HostChanged;

        NetworkSession(NetworkSessionType type, int maxGamers, NetworkSessionProperties properties)
        {
            this.type = type;
            MaxGamers = maxGamers;
            this.properties = properties ?? new NetworkSessionProperties();
            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
        }

        static IPAddress Address => IPAddress.Parse(Setting("CARRUM_NET_ADDRESS", "127.0.0.1"));

        static IEnumerable<int> Ports
        {
            get
            {
                string[] range = Setting("CARRUM_NET_PORTS", "31400-31407").Split('-');
                int first = int.Parse(range[0]), last = int.Parse(range[range.Length - 1]);
                return Enumerable.Range(first, last - first + 1);
            }
        }

        static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        static string LocalTag => Gamer.SignedInGamers[0].Gamertag;

        public GamerCollection<NetworkGamer> AllGamers { get; }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get; }
        public int MaxGamers { get; private set; }
        public NetworkSessionState SessionState { get; private set; }
        public bool AllowJoinInProgress { get; set; }
        public bool IsDisposed { get; private set; }
        internal byte HostId { get; private set; }

        public bool AllowHostMigration
        {
            get => allowHostMigration;
            set
            {
                allowHostMigration = value;
                if (isHostMachine) BroadcastRoster();
            }
        }

        public bool IsHost => isHostMachine;
        public NetworkGamer Host => allGamers.FirstOrDefault(g => g.IsHost);
        public bool IsEveryoneReady => allGamers.All(g => g.IsReady);

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers) =>
            Create(sessionType, maxLocalGamers, maxGamers, 0, null);

        /// <summary>
        /// maxLocalGamers and privateGamerSlots are ignored: the session always holds a single
        /// local gamer, the first signed-in one, and has no private slots, whereas XNA can hold up
        /// to maxLocalGamers local gamers and reserve private slots.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            var session = new NetworkSession(sessionType, maxGamers, sessionProperties) { sessionId = Guid.NewGuid() };
            session.members.Add(new Member { Id = 0, Tag = LocalTag });
            session.Listen();
            return session;
        }

        /// <summary>Asks every port of the range for a session of this type whose properties match the search.</summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            var found = new List<AvailableNetworkSession>();
            foreach (int port in Ports)
            {
                try
                {
                    using (var client = Connect(port))
                    {
                        var peer = new Peer(client);
                        peer.Send(new[] { Query });
                        var reader = new BinaryReader(new MemoryStream(peer.Receive()));
                        if (reader.ReadByte() != Info) continue;
                        var session = new AvailableNetworkSession { SessionId = new Guid(reader.ReadBytes(16)), Port = port };
                        session.Type = (NetworkSessionType)reader.ReadInt32();
                        session.HostGamertag = reader.ReadString();
                        session.CurrentGamerCount = reader.ReadInt32();
                        session.OpenPublicGamerSlots = reader.ReadInt32();
                        bool matches = session.Type == sessionType && session.OpenPublicGamerSlots > 0;
                        for (int i = 0; i < 8; i++)
                        {
                            int? value = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
                            if (searchProperties != null && searchProperties[i].HasValue && searchProperties[i] != value) matches = false;
                        }
                        if (matches) found.Add(session);
                    }
                }
                catch (Exception) { }
            }
            return new AvailableNetworkSessionCollection(found);
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            var session = new NetworkSession(availableSession.Type, 0, null) { sessionId = availableSession.SessionId };
            var peer = new Peer(Connect(availableSession.Port));
            using (var frame = new MemoryStream())
            using (var writer = new BinaryWriter(frame))
            {
                writer.Write(JoinRequest);
                writer.Write(LocalTag);
                peer.Send(frame.ToArray());
            }
            peer.Client.ReceiveTimeout = 5000;
            byte[] reply = peer.Receive();
            if (reply[0] != Welcome)
            {
                peer.Client.Close();
                // A full or closed session throws InvalidOperationException here, where XNA throws
                // NetworkSessionJoinException.
                throw new InvalidOperationException("The session is full or no longer accepts gamers.");
            }
            session.localGamers.Add(new LocalNetworkGamer(session, reply[1], LocalTag));
            session.ReadRoster(peer.Receive());
            peer.Client.ReceiveTimeout = 0;
            session.hostPeer = peer;
            session.StartReading(peer);
            return session;
        }

        public static NetworkSession JoinInvited(IEnumerable<SignedInGamer> localGamers) =>
            throw new InvalidOperationException("No game invite has been accepted.");

        static TcpClient Connect(int port)
        {
            var client = new TcpClient();
            if (!client.ConnectAsync(Address, port).Wait(1000) || !client.Connected)
            {
                client.Close();
                throw new SocketException((int)SocketError.TimedOut);
            }
            client.ReceiveTimeout = 2000;
            return client;
        }

        void Listen()
        {
            foreach (int candidate in Ports)
            {
                try
                {
                    listener = new TcpListener(Address, candidate);
                    listener.Start();
                    break;
                }
                catch (SocketException) { listener = null; }
            }
            if (listener == null)
                throw new InvalidOperationException("No free port in CARRUM_NET_PORTS to host a session.");
            isHostMachine = true;
            rosterHostId = members[0].Id;
            if (localGamers.Count == 0)
                localGamers.Add(new LocalNetworkGamer(this, members[0].Id, members[0].Tag));
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        void AcceptLoop()
        {
            TcpListener current = listener;
            while (!IsDisposed)
            {
                TcpClient client;
                try { client = current.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => TakeIn(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>Answers a search, or takes a gamer in and tells everyone.</summary>
        void TakeIn(TcpClient client)
        {
            var peer = new Peer(client);
            try
            {
                var request = new BinaryReader(new MemoryStream(peer.Receive()));
                byte kind = request.ReadByte();
                if (kind == Query)
                {
                    peer.Send(InfoFrame());
                    client.Close();
                    return;
                }
                client.ReceiveTimeout = 0;
                lock (sync)
                {
                    Member member = null;
                    if (kind == Rejoin && new Guid(request.ReadBytes(16)) == sessionId)
                    {
                        byte id = request.ReadByte();
                        member = members.FirstOrDefault(m => m.Id == id);
                    }
                    else if (kind == JoinRequest && members.Count < MaxGamers && (SessionState == NetworkSessionState.Lobby || AllowJoinInProgress))
                        members.Add(member = new Member { Id = nextId++, Tag = request.ReadString() });
                    if (member == null)
                    {
                        peer.Send(new[] { Refused });
                        client.Close();
                        return;
                    }
                    member.Peer = peer;
                    peer.Id = member.Id;
                    peer.Send(new[] { Welcome, member.Id });
                    BroadcastRoster();
                }
                StartReading(peer);
            }
            catch (Exception) { client.Close(); }
        }

        byte[] InfoFrame()
        {
            lock (sync)
            {
                using (var frame = new MemoryStream())
                using (var writer = new BinaryWriter(frame))
                {
                    writer.Write(Info);
                    writer.Write(sessionId.ToByteArray());
                    writer.Write((int)type);
                    writer.Write(members.First(m => m.Id == rosterHostId).Tag);
                    writer.Write(members.Count);
                    bool open = SessionState == NetworkSessionState.Lobby || AllowJoinInProgress;
                    writer.Write(open ? MaxGamers - members.Count : 0);
                    foreach (int? value in properties.Values)
                    {
                        writer.Write(value.HasValue);
                        if (value.HasValue) writer.Write(value.Value);
                    }
                    writer.Flush();
                    return frame.ToArray();
                }
            }
        }

        void BroadcastRoster()
        {
            lock (sync)
            {
                using (var frame = new MemoryStream())
                using (var writer = new BinaryWriter(frame))
                {
                    writer.Write(Roster);
                    writer.Write(MaxGamers);
                    writer.Write(rosterHostId);
                    writer.Write(allowHostMigration);
                    writer.Write(members.Count);
                    foreach (Member m in members)
                    {
                        writer.Write(m.Id);
                        writer.Write(m.Tag);
                        writer.Write(m.Ready);
                    }
                    writer.Flush();
                    byte[] bytes = frame.ToArray();
                    foreach (Member m in members)
                        m.Peer?.Send(bytes);
                }
            }
        }

        void ReadRoster(byte[] frame)
        {
            var reader = new BinaryReader(new MemoryStream(frame, 1, frame.Length - 1));
            lock (sync)
            {
                MaxGamers = reader.ReadInt32();
                rosterHostId = reader.ReadByte();
                allowHostMigration = reader.ReadBoolean();
                members.Clear();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    members.Add(new Member { Id = reader.ReadByte(), Tag = reader.ReadString(), Ready = reader.ReadBoolean() });
            }
        }

        void StartReading(Peer peer)
        {
            new Thread(() =>
            {
                while (true)
                {
                    byte[] frame;
                    try { frame = peer.Receive(); }
                    catch (Exception) { break; }
                    if (isHostMachine) HostReceived(peer, frame);
                    else ClientReceived(frame);
                }
                if (!IsDisposed) Disconnected(peer);
            }) { IsBackground = true }.Start();
        }

        void HostReceived(Peer peer, byte[] frame)
        {
            if (frame[0] == Ready)
            {
                lock (sync)
                {
                    Member member = members.FirstOrDefault(m => m.Id == peer.Id);
                    if (member != null) member.Ready = frame[1] != 0;
                }
                BroadcastRoster();
            }
            if (frame[0] == Data)
            {
                byte[] payload = frame.Skip(1).ToArray();
                Relay(peer.Id, payload, peer);
                pending.Enqueue((true, () => Deliver(peer.Id, payload)));
            }
        }

        void ClientReceived(byte[] frame)
        {
            switch (frame[0])
            {
                case Roster:
                    ReadRoster(frame);
                    break;
                case Start:
                    pending.Enqueue((false, () => ChangeState(NetworkSessionState.Playing)));
                    break;
                case End:
                    pending.Enqueue((false, () => ChangeState(NetworkSessionState.Lobby)));
                    break;
                case Data:
                    byte[] payload = frame.Skip(2).ToArray();
                    pending.Enqueue((true, () => Deliver(frame[1], payload)));
                    break;
            }
        }

        void Disconnected(Peer peer)
        {
            if (isHostMachine && peer != hostPeer)
            {
                lock (sync)
                    members.RemoveAll(m => m.Peer == peer);
                BroadcastRoster();
            }
            else if (peer == hostPeer)
            {
                pending.Enqueue((false, HostLost));
            }
        }

        /// <summary>Sends data from a host's or client's local gamer to every gamer, the sender included.</summary>
        internal void Send(LocalNetworkGamer sender, byte[] payload)
        {
            pending.Enqueue((true, () => Deliver(sender.Id, payload)));
            if (isHostMachine)
                Relay(sender.Id, payload, null);
            else
                hostPeer?.Send(new[] { Data }.Concat(payload).ToArray());
        }

        void Relay(byte senderId, byte[] payload, Peer except)
        {
            byte[] frame = new[] { Data, senderId }.Concat(payload).ToArray();
            List<Peer> peers;
            lock (sync)
                peers = members.Where(m => m.Peer != null && m.Peer != except).Select(m => m.Peer).ToList();
            foreach (Peer peer in peers)
                peer.Send(frame);
        }

        void Deliver(byte senderId, byte[] payload)
        {
            foreach (LocalNetworkGamer gamer in localGamers)
                gamer.Inbox.Enqueue((senderId, payload));
        }

        internal void SetReady(LocalNetworkGamer gamer, bool ready)
        {
            if (isHostMachine)
            {
                lock (sync)
                    members.First(m => m.Id == gamer.Id).Ready = ready;
                BroadcastRoster();
            }
            else
            {
                hostPeer?.Send(new[] { Ready, (byte)(ready ? 1 : 0) });
            }
        }

        public void StartGame() => HostChangesState(Start, NetworkSessionState.Playing);

        public void EndGame() => HostChangesState(End, NetworkSessionState.Lobby);

        /// <summary>
        /// This checks only that the caller is the host; the current SessionState is not checked,
        /// so starting a game that is already Playing or ending one still in the Lobby re-sends the
        /// frame and raises GameStarted or GameEnded again.
        /// </summary>
        void HostChangesState(byte kind, NetworkSessionState state)
        {
            if (!isHostMachine) throw new InvalidOperationException("Only the host can start or end the game.");
            List<Peer> peers;
            lock (sync)
                peers = members.Where(m => m.Peer != null).Select(m => m.Peer).ToList();
            foreach (Peer peer in peers)
                peer.Send(new[] { kind });
            pending.Enqueue((false, () => ChangeState(state)));
        }

        void ChangeState(NetworkSessionState state)
        {
            SessionState = state;
            if (state == NetworkSessionState.Playing) GameStarted?.Invoke(this, new GameStartedEventArgs());
            else GameEnded?.Invoke(this, new GameEndedEventArgs());
        }

        /// <summary>Brings the gamer list up to the session's and raises the events that were waiting.</summary>
        public void Update()
        {
            if (IsDisposed) return;
            SyncGamers();
            // A change of the session that came after data waits one Update, so the game reads
            // that data first, as it arrived.
            bool delivered = false;
            while (!IsDisposed && pending.TryPeek(out var next) && !(delivered && !next.data))
            {
                pending.TryDequeue(out next);
                delivered |= next.data;
                next.action();
                if (!IsDisposed) SyncGamers();
            }
        }

        void SyncGamers()
        {
            List<Member> snapshot;
            byte hostId;
            lock (sync)
            {
                snapshot = members.Select(m => new Member { Id = m.Id, Tag = m.Tag, Ready = m.Ready }).ToList();
                hostId = rosterHostId;
            }
            foreach (NetworkGamer gone in allGamers.Where(g => snapshot.All(m => m.Id != g.Id)).ToList())
            {
                allGamers.Remove(gone);
                GamerLeft?.Invoke(this, new GamerLeftEventArgs(gone));
                if (IsDisposed) return;
            }
            HostId = hostId;
            foreach (Member m in snapshot)
            {
                NetworkGamer gamer = allGamers.FirstOrDefault(g => g.Id == m.Id);
                if (gamer == null)
                {
                    gamer = localGamers.FirstOrDefault(g => g.Id == m.Id) ?? new NetworkGamer(this, m.Id, m.Tag);
                    allGamers.Insert(snapshot.IndexOf(m), gamer);
                    gamer.Ready = m.Ready;
                    GamerJoined?.Invoke(this, new GamerJoinedEventArgs(gamer));
                    if (IsDisposed) return;
                }
                if (!gamer.IsLocal || isHostMachine) gamer.Ready = m.Ready;
            }
        }

        /// <summary>
        /// The host's connection is gone: without host migration the session ends; with it, the
        /// first gamer after the host takes the session over and the others reconnect to it.
        /// </summary>
        void HostLost()
        {
            NetworkGamer oldHost = Host;
            var remaining = allGamers.Where(g => g != oldHost).ToList();
            if (!allowHostMigration || remaining.Count == 0)
            {
                SessionState = NetworkSessionState.Ended;
                SessionEnded?.Invoke(this, new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession));
                return;
            }
            NetworkGamer newHost = remaining[0];
            lock (sync)
            {
                members.RemoveAll(m => m.Id == oldHost.Id);
                rosterHostId = newHost.Id;
                nextId = (byte)(members.Max(m => m.Id) + 1);
            }
            hostPeer = null;
            if (newHost.IsLocal)
                Listen();
            else
                new Thread(Reconnect) { IsBackground = true }.Start();
            allGamers.Remove(oldHost);
            GamerLeft?.Invoke(this, new GamerLeftEventArgs(oldHost));
            HostId = newHost.Id;
            if (!IsDisposed)
                HostChanged?.Invoke(this, new HostChangedEventArgs(oldHost, newHost));
        }

        void Reconnect()
        {
            DateTime giveUp = DateTime.Now.AddSeconds(5);
            while (!IsDisposed && DateTime.Now < giveUp)
            {
                foreach (int candidate in Ports)
                {
                    try
                    {
                        var peer = new Peer(Connect(candidate));
                        peer.Send(new[] { Rejoin }.Concat(sessionId.ToByteArray()).Append(localGamers[0].Id).ToArray());
                        byte[] reply = peer.Receive();
                        if (reply[0] != Welcome) { peer.Client.Close(); continue; }
                        ReadRoster(peer.Receive());
                        peer.Client.ReceiveTimeout = 0;
                        hostPeer = peer;
                        StartReading(peer);
                        return;
                    }
                    catch (Exception) { }
                }
                Thread.Sleep(200);
            }
            pending.Enqueue((false, () =>
            {
                SessionState = NetworkSessionState.Ended;
                SessionEnded?.Invoke(this, new NetworkSessionEndedEventArgs(NetworkSessionEndReason.Disconnected));
            }));
        }

        /// <summary>Leaves the session; the host's leaving closes it for everyone. May be called twice.</summary>
        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            listener?.Stop();
            hostPeer?.Client.Close();
            lock (sync)
                foreach (Member m in members)
                    m.Peer?.Client.Close();
        }
    }
}
