// Stands in for Unity's old low-level networking (UnityEngine.Networking): messages, their writer and reader,
// and NetworkTransport over TCP on 127.0.0.1, each Send arriving as one DataEvent.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    public class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer)
        {
        }

        public virtual void Deserialize(NetworkReader reader)
        {
        }
    }

    public class NetworkWriter
    {
        readonly MemoryStream stream = new MemoryStream();
        readonly BinaryWriter writer;

        public NetworkWriter()
        {
            writer = new BinaryWriter(stream);
        }

        public void Write(short value) => writer.Write(value);
        public void Write(int value) => writer.Write(value);
        public void Write(bool value) => writer.Write(value);
        public void Write(float value) => writer.Write(value);
        public void Write(string value) => writer.Write(value);

        public void Write(Vector2 value)
        {
            writer.Write(value.x);
            writer.Write(value.y);
        }

        public void WritePackedUInt32(uint value) => writer.Write7BitEncodedInt((int)value);

        public byte[] AsArray()
        {
            writer.Flush();
            return stream.ToArray();
        }
    }

    public class NetworkReader
    {
        readonly BinaryReader reader;

        public NetworkReader(byte[] buffer)
        {
            reader = new BinaryReader(new MemoryStream(buffer));
        }

        public short ReadInt16() => reader.ReadInt16();
        public int ReadInt32() => reader.ReadInt32();
        public uint ReadPackedUInt32() => (uint)reader.Read7BitEncodedInt();
        public bool ReadBoolean() => reader.ReadBoolean();
        public float ReadSingle() => reader.ReadSingle();
        public string ReadString() => reader.ReadString();
        public Vector2 ReadVector2() => new Vector2(reader.ReadSingle(), reader.ReadSingle());

        public T ReadMessage<T>() where T : MessageBase, new()
        {
            var message = new T();
            message.Deserialize(this);
            return message;
        }
    }

    public enum ReactorModel
    {
        SelectReactor
    }

    public class GlobalConfig
    {
        public ushort ReactorMaximumReceivedMessages;
        public ushort ReactorMaximumSentMessages;
        public ReactorModel ReactorModel;
    }

    public enum QosType
    {
        ReliableSequenced
    }

    public class ConnectionConfig
    {
        byte channels;

        public byte AddChannel(QosType value)
        {
            return channels++;
        }
    }

    public class HostTopology
    {
        /// <summary>
        /// Both arguments are ignored here, so no limit on connections is kept.
        /// </summary>
        public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections)
        {
        }
    }

    public enum NetworkEventType
    {
        DataEvent,
        ConnectEvent,
        DisconnectEvent,
        Nothing
    }

    public enum NetworkError
    {
        Ok,
        WrongConnection,
        NoResources,
        Timeout
    }

    public static class NetworkTransport
    {
        class Connection
        {
            public int host;
            public TcpClient client;
            public NetworkStream stream;
        }

        static readonly ConcurrentQueue<(NetworkEventType type, int host, int connection, byte[] data)> events = new ConcurrentQueue<(NetworkEventType, int, int, byte[])>();
        static readonly ConcurrentDictionary<int, Connection> connections = new ConcurrentDictionary<int, Connection>();
        static int hosts;
        static int lastConnection;

        /// <summary>
        /// The settings are ignored here, where Unity applies them to its transport.
        /// </summary>
        public static void Init(GlobalConfig config)
        {
        }

        // A host whose port is taken can still connect out.
        public static int AddHost(HostTopology topology, int port)
        {
            // The topology is ignored and the host listens over TCP on loopback only, where
            // Unity's hosts use UDP sockets.
            int host = hosts++;
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException)
            {
                return host;
            }
            background(() => {
                while (true)
                    opened(Interlocked.Increment(ref lastConnection), new Connection { host = host, client = listener.AcceptTcpClient() });
            });
            return host;
        }

        /// <summary>
        /// exceptionConnectionId is ignored and error is always Ok at once; a failed connect shows
        /// up later only as a DisconnectEvent for the returned id.
        /// </summary>
        public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error)
        {
            int id = Interlocked.Increment(ref lastConnection);
            var connection = new Connection { host = hostId, client = new TcpClient() };
            connections[id] = connection;
            connection.client.ConnectAsync(address, port).ContinueWith(task => {
                if (task.IsFaulted)
                    events.Enqueue((NetworkEventType.DisconnectEvent, hostId, id, null));
                else
                    opened(id, connection);
            });
            error = (byte)NetworkError.Ok;
            return id;
        }

        static void opened(int id, Connection connection)
        {
            connection.stream = connection.client.GetStream();
            connections[id] = connection;
            events.Enqueue((NetworkEventType.ConnectEvent, connection.host, id, null));
            background(() => {
                var reader = new BinaryReader(connection.stream);
                try
                {
                    while (true)
                        events.Enqueue((NetworkEventType.DataEvent, connection.host, id, reader.ReadBytes(reader.ReadInt32())));
                }
                catch (IOException)
                {
                }
                connections.TryRemove(id, out _);
                events.Enqueue((NetworkEventType.DisconnectEvent, connection.host, id, null));
            });
        }

        static void background(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }

        /// <summary>
        /// channelId is always 0 and bufferSize is not consulted, so data longer than buffer makes
        /// Array.Copy throw, where Unity returns an error code instead.
        /// </summary>
        public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            hostId = connectionId = channelId = receivedSize = 0;
            error = (byte)NetworkError.Ok;
            if (!events.TryDequeue(out var e))
                return NetworkEventType.Nothing;
            hostId = e.host;
            connectionId = e.connection;
            if (e.data != null)
            {
                receivedSize = e.data.Length;
                Array.Copy(e.data, buffer, receivedSize);
            }
            return e.type;
        }

        // A connection not yet up refuses; one whose peer has gone drops the data, its DisconnectEvent being on the way.
        public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
        {
            error = (byte)NetworkError.Ok;
            if (!connections.TryGetValue(connectionId, out Connection connection) || connection.stream == null)
            {
                error = (byte)NetworkError.WrongConnection;
                return false;
            }
            try
            {
                var frame = new byte[4 + size];
                BitConverter.GetBytes(size).CopyTo(frame, 0);
                Array.Copy(buffer, 0, frame, 4, size);
                connection.stream.Write(frame, 0, frame.Length);
            }
            catch (IOException)
            {
            }
            return true;
        }
    }
}
