/*
 * Runs the Unity low-level transport for one process, which acts as the server unless it was
 * launched with -client, and moves game packets between server and clients. initConnection must
 * run first: it opens the host socket and fills the packet-code handler table, then either
 * connects to the local server or starts the game. manageNetworkInputs is polled to pull transport
 * events one at a time, and it routes data through decode to the registered handlers. Outgoing
 * buffers from toServer, toClient and toClients share one queue, which tryToSend drains in order.
 * registerNewPlayer sends a joining client the current world before it gets a character.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public delegate void NetworkReaderDelegate(NetworkReader reader);

public abstract class NetworkManager {
	/// <summary>
	/// True unless the command line contains the exact argument -client; the value is read once,
	/// when the class is first used.
	/// </summary>
	private static bool isAServer = System.Array.IndexOf(System.Environment.GetCommandLineArgs(), "-client") < 0;
	private static bool connectedToServer = false;

	private static int reliableChannelID;
	private static int hostID;
	private static int serverID;
	/// <summary>
	/// Pending sends as (connection ID, buffer) pairs; an entry stays here only while the transport
	/// reports NoResources for it.
	/// </summary>
	private static List<Tuple<int, Buffer>> toSend = new List<Tuple<int, Buffer>>();
	/// <summary>
	/// Client connections that have been sent the world snapshot; toClients sends only to these.
	/// </summary>
	private static List<int> clientIDs = new List<int>();
	/// <summary>
	/// Maps the 16-bit packet code written at the start of every packet to the method that reads
	/// the rest of it.
	/// </summary>
	private static Dictionary<short, NetworkReaderDelegate> handlers = new Dictionary<short, NetworkReaderDelegate>();

	protected NetworkManager() {}

	public static void initConnection() {
		var config = new GlobalConfig();
		// Allows up to 10000 received and 10000 sent messages in the transport's queues.
		config.ReactorMaximumReceivedMessages = 10000;
		config.ReactorMaximumSentMessages = 10000;
		config.ReactorModel = ReactorModel.SelectReactor;
		NetworkTransport.Init(config);

		var connConfig = new ConnectionConfig();
		// Every packet goes over this single reliable, sequenced channel, so handlers see messages
		// in the order they were sent.
		reliableChannelID = connConfig.AddChannel(QosType.ReliableSequenced);
		// This host accepts up to 64 connections.
		var topology = new HostTopology(connConfig, 64);
		//The client and server are on the same machine, need different ports
		if(isAServer)
			hostID = NetworkTransport.AddHost(topology, 16823);
		else
			hostID = NetworkTransport.AddHost(topology, 16822);

		// The handlers must be in place before any connect event or data can arrive.
		registerHandlers();

		if(!isAServer) {
			byte error;
			NetworkTransport.Connect(hostID, "127.0.0.1", 16823, 0, out error);
		}
		else
			GameController.initGame();

		Log.append("Started");
	}

	public static bool manageNetworkInputs() {
		int channelID;
		int connectionID;
		int hostID;
		// Each received packet has to fit in these 1024 bytes.
		byte[] dataStore = new byte[1024];
		int dataStoreLength = dataStore.Length;
		int dataSize;
		byte error;
		// Pulls at most one event per call; the caller keeps polling while the result is true to
		// drain pending events.
		NetworkEventType rec = NetworkTransport.Receive(out hostID, out connectionID, out channelID, dataStore, dataStoreLength, out dataSize, out error);
		switch(error) {
			case (byte)NetworkError.Ok:
			case (byte)NetworkError.Timeout:
				break;
			default:
				Debug.LogError("Network error : " + error);
				break;
		}

		switch(rec) {
			case NetworkEventType.Nothing:
				return false;

			case NetworkEventType.ConnectEvent:
				onConnected(connectionID);
				break;

			case NetworkEventType.DisconnectEvent:
				onDisconnected(connectionID);
				break;

			case NetworkEventType.DataEvent:
				decode(dataStore, connectionID);
				break;

			default:
				return true;
		}
		return true;
	}

	public static void onConnected(int connectionID) {
		if(isAServer) {
			Log.append("Client connected");
			Debug.Log("Client Connected");
			registerNewPlayer(connectionID);
		}
		else {
			serverID = connectionID;
			connectedToServer = true;
			Log.append("Client connected");
			Debug.Log("Connected");
		}
	}

	public static void onDisconnected(int connectionID) {
		if(isAServer) {
			Log.append("Client disconnected");
			Debug.Log("Client Disconnected");
			clientIDs.Remove(connectionID);
		}
		else {
			Debug.Assert(false);
			connectedToServer = false;
			Log.append("Client disconnected");
			Debug.Log("Disconnected from server");
		}
	}

	public static bool isServer() {
		return isAServer;
	}

	public static bool isConnectedToServer() {
		return connectedToServer;
	}

	private static void registerHandlers() {
		//Actions
		registerHandler(PacketCode.Message, Actions.writeMessage);
		registerHandler(PacketCode.Move, Actions.move);
		registerHandler(PacketCode.EVA, Actions.EVA);
		registerHandler(PacketCode.Spawn, Actions.spawn);
		registerHandler(PacketCode.ControllerChange, Actions.changeController);
		registerHandler(PacketCode.NewPlayer, Actions.newPlayer);
		registerHandler(PacketCode.TakeOff, Actions.takeOff);

		//Requests
		registerHandler(PacketCode.RequestMessage, Requests.sendMessage);
		//movement is handled in a special way (parent detection by server)
		registerHandler(PacketCode.RequestEVA, Requests.EVA);
		registerHandler(PacketCode.RequestControllerChange, Requests.changeController);
		registerHandler(PacketCode.RequestTakeOff, Requests.takeOff);
	}

	private static void registerHandler(short messageType, NetworkReaderDelegate lambda) {
		handlers.Add(messageType, lambda);
	}

	/// <summary>
	/// Reads the 2-byte code that encode wrote first and leaves the reader at the payload; a code
	/// that is not in the table throws KeyNotFoundException.
	/// </summary>
	private static void decode(byte[] array, int connectionID) {
		var reader = new NetworkReader(array);
		short messageType = reader.ReadInt16();
		if(messageType == PacketCode.RequestMove) { //This is special because server needs to check the parent of the originator of the message
			Requests.move(reader, connectionID);
		}
		else
			handlers[messageType](reader);
	}

	/// <summary>
	/// A packet is laid out as the buffer's short code followed by its own Serialize output, which
	/// is what decode expects to read.
	/// </summary>
	private static byte[] encode(Buffer buffer) {
		var writer = new NetworkWriter();
		writer.Write(buffer.getID());
		buffer.Serialize(writer);

		return writer.AsArray();
	}

	public static void toServer(Buffer buffer) {
		toSend.Add(new Tuple<int, Buffer>(serverID, buffer));
		tryToSend();
	}

	/// <summary>
	/// The default exceptConnectionID of -1 matches no connection, so the buffer is queued for
	/// every registered client.
	/// </summary>
	public static void toClients(Buffer buffer, int exceptConnectionID = -1) {
		foreach(int id in clientIDs)
			if(id != exceptConnectionID)
				toSend.Add(new Tuple<int, Buffer>(id, buffer));
		
		tryToSend();
	}

	public static void toClient(Buffer buffer, int clientID) {
		toSend.Add(new Tuple<int, Buffer>(clientID, buffer));

		tryToSend();
	}

	/// <summary>
	/// Sends queued entries in order and stops at the first NoResources, leaving that entry and
	/// every later one for the next call so the order is kept; an entry that fails with any other
	/// error is still removed.
	/// </summary>
	public static void tryToSend() {
		// Removal waits until after the loop because a List cannot be modified while foreach
		// enumerates it.
		var remove = new List<Tuple<int, Buffer>>();
		foreach(var tuple in toSend) {
			byte error;
			var packet = encode(tuple._2);
			NetworkTransport.Send(hostID, tuple._1, reliableChannelID, packet, packet.Length, out error);
			if(error == (byte)NetworkError.NoResources) {
				break;
			}
			remove.Add(tuple);
		}

		foreach(var tuple in remove) {
			toSend.Remove(tuple);
		}
	}
		
	private static void registerNewPlayer(int connectionID) {
		//tell new user about non-player objects
		foreach(GameObject obj in GameController.listSharedGameObjects) {
			var spawnBuffer = new SpawnBuffer();
			spawnBuffer.type = obj.GetComponent<SharedGameObject>().type;
			spawnBuffer.index = obj.GetComponent<SharedGameObject>().index;
			// For a large ship, the first child's transform is sent instead of the root's.
			if(spawnBuffer.type == ObjectType.LargeSpaceShip) {
				spawnBuffer.position = obj.transform.GetChild(0).position;
				// Only the z Euler angle is sent.
				spawnBuffer.rotation = obj.transform.GetChild(0).rotation.eulerAngles.z;
			}
			else {
				spawnBuffer.position = obj.transform.position;
				spawnBuffer.rotation = obj.transform.rotation.eulerAngles.z;
			}
			spawnBuffer.id = obj.GetComponent<SharedGameObject>().id;
			if(spawnBuffer.type == ObjectType.Character)
				spawnBuffer.parentSpaceShipID = obj.GetComponent<CharController>().largeSpaceShipID;
			else if(spawnBuffer.type == ObjectType.SmallSpaceShip)
				spawnBuffer.parentSpaceShipID = obj.GetComponent<SmallSpaceShip>().largeSpaceShipID;
			else
				spawnBuffer.parentSpaceShipID = -1;

			spawnBuffer.sendToClient(connectionID);
		}

		//tell users about non-self players
		foreach(var player in GameController.players.Values) {
			var newPlayerBuffer = new NewPlayerBuffer();
			newPlayerBuffer.characterID = player.characterController.gameObject.GetComponent<SharedGameObject>().id;
			newPlayerBuffer.playerID = player.id;
			newPlayerBuffer.isSelf = false;

			newPlayerBuffer.sendToClient(connectionID);
		}

		// The connection is added only after the snapshot, so broadcasts made through toClients
		// from here on include it.
		clientIDs.Add(connectionID);

		//This has to be done after all others, because of amount of process on the client side
		//tell all about nex user and user about itself
		int charID = Requests.spawn(ObjectType.Character, 0, new Vector2(1f, 0.5f), 0f, 0);
		Requests.newPlayer(charID, connectionID);
	}
}
