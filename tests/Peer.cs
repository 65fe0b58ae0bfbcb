using System;
using System.Collections;
using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// The other end of a connection to the test's server: the stand-in's NetworkTransport loaded again in a context
// of its own, so that its events stay apart from the server's, as in a client process. It sends and reads the
// project's own buffers; while it waits, the server runs its frames.
class Peer
{
    readonly Type transport;
    readonly int host;
    readonly int connection;

    public Peer()
    {
        // Calling World first runs its static constructor, so the scene and the server exist
        // before this end connects.
        World.frames(1);
        // A new load context gives a second copy of the assembly and its statics, so this
        // transport's hosts and events stay apart from the server's.
        Assembly unity = new AssemblyLoadContext(null).LoadFromAssemblyPath(typeof(Engine).Assembly.Location);
        transport = unity.GetType("UnityEngine.Networking.NetworkTransport");
        object config = Activator.CreateInstance(unity.GetType("UnityEngine.Networking.ConnectionConfig"));
        object topology = Activator.CreateInstance(unity.GetType("UnityEngine.Networking.HostTopology"), config, 1);
        host = (int)transport.GetMethod("AddHost").Invoke(null, new object[] { topology, 16822 });
        // The server listens on 16823, and this peer binds 16822 for itself.
        connection = (int)transport.GetMethod("Connect").Invoke(null, new object[] { host, "127.0.0.1", 16823, 0, null });
        Assert.Equal("ConnectEvent", next(new byte[1024]));
    }

    public void send(Buffer buffer)
    {
        var writer = new NetworkWriter();
        // The id leads the body; receive and join read it back as an Int16 before the rest.
        writer.Write(buffer.getID());
        buffer.Serialize(writer);
        byte[] packet = writer.AsArray();
        Assert.True((bool)transport.GetMethod("Send").Invoke(null, new object[] { host, connection, 0, packet, packet.Length, null }));
    }

    // Closes this end, as a client that quits does; the server's frames don't run meanwhile.
    public void leave()
    {
        // The copy's types aren't the test's own, so the connection map and its TcpClient are
        // reached through reflection.
        var connections = (IDictionary)transport.GetField("connections", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        object open = connections[connection];
        ((TcpClient)open.GetType().GetField("client").GetValue(open)).Client.Shutdown(SocketShutdown.Both);
    }

    // Returns when the server has run all that this peer sent before.
    public void sync()
    {
        send(new RequestMessageBuffer { message = "sync" });
        Assert.Equal("sync", receive<MessageBuffer>().message);
    }

    public T receive<T>() where T : Buffer, new()
    {
        var data = new byte[1024];
        Assert.Equal("DataEvent", next(data));
        var reader = new NetworkReader(data);
        // The next packet must be a T; any other packet arriving first fails the test.
        Assert.Equal(new T().getID(), reader.ReadInt16());
        return reader.ReadMessage<T>();
    }

    // Reads what the server sends a newcomer, up to its own NewPlayerBuffer.
    public NewPlayerBuffer join()
    {
        var data = new byte[1024];
        while (true)
        {
            Assert.Equal("DataEvent", next(data));
            var reader = new NetworkReader(data);
            // Other packets, and NewPlayerBuffers for other players, are skipped.
            if (reader.ReadInt16() == PacketCode.NewPlayer)
            {
                var buffer = reader.ReadMessage<NewPlayerBuffer>();
                if (buffer.isSelf)
                    return buffer;
            }
        }
    }

    string next(byte[] data)
    {
        object[] arguments = { 0, 0, 0, data, data.Length, 0, null };
        Stopwatch waited = Stopwatch.StartNew();
        while (waited.ElapsedMilliseconds < 5000)
        {
            // Each empty poll runs one server frame, so the server advances while this end waits;
            // after 5000 ms the result is "Nothing", which fails the caller's assertion.
            string type = transport.GetMethod("Receive").Invoke(null, arguments).ToString();
            if (type != "Nothing")
                return type;
            World.frames(1);
            Thread.Sleep(1);
        }
        return "Nothing";
    }
}
