/*
 * Entry points for game actions whose behavior depends on the role. On the server, each one builds
 * the action buffer, broadcasts it and applies it; on a client, it sends the matching request
 * buffer to the server instead. The overloads that take a NetworkReader are the registered packet
 * handlers: they deserialize the request and call the typed overload, so a request arriving at the
 * server takes the server branch. spawn and newPlayer work only on the server.
 */
using UnityEngine;
using UnityEngine.Networking;

//the effect of requests should occur when the server says it did instead of after the request is sent
public abstract class Requests {
	protected Requests() {}

	public static void sendMessage(NetworkReader message) {
		// ReadMessage deserializes the payload that follows the packet code decode already
		// consumed.
		var messageBuffer = message.ReadMessage<RequestMessageBuffer>();
		sendMessage(messageBuffer.message);
	}

	public static void sendMessage(string message) {
		if(NetworkManager.isServer()) {
			var messageBuffer = new MessageBuffer();
			messageBuffer.message = message;
			messageBuffer.sendToAllAndExecute();
		}
		else {
			var messageBuffer = new RequestMessageBuffer();
			messageBuffer.message = message;
			messageBuffer.sendToServer();
		}
	}

	public static void move(NetworkReader message, int connectionID) {
		var buffer = message.ReadMessage<RequestMoveBuffer>();
		move(buffer.id, buffer.position, buffer.speed, buffer.rotation, buffer.rotationSpeed, connectionID);
	}

	public static void move(GameObject obj) {
		// Uses the object's local position and the first Rigidbody2D found on it or its children;
		// connectionID stays -1, which marks a locally started move.
		move(obj.GetComponent<SharedGameObject>().id, new Vector2(obj.transform.localPosition.x, obj.transform.localPosition.y), obj.GetComponentInChildren<Rigidbody2D>().velocity, obj.GetComponentInChildren<Rigidbody2D>().rotation, obj.GetComponentInChildren<Rigidbody2D>().angularVelocity);
	}

	/// <summary>
	/// connectionID is the sender's connection and is passed on to sendToNonOwnerAndExecute; it is
	/// -1 when the move starts locally.
	/// </summary>
	private static void move(int id, Vector2 position, Vector2 speed, float rotation, float rotationSpeed, int connectionID = -1) {
		var buffer = new MoveBuffer();
		buffer.id = id;
		buffer.position = position;
		buffer.speed = speed;
		buffer.rotation = rotation;
		buffer.rotationSpeed = rotationSpeed;

		if(NetworkManager.isServer()) {
			buffer.sendToNonOwnerAndExecute(connectionID);
		}
		else {
			var requestBuffer = new RequestMoveBuffer();
			requestBuffer.id = id;
			requestBuffer.position = position;
			requestBuffer.speed = speed;
			requestBuffer.rotation = rotation;
			requestBuffer.rotationSpeed = rotationSpeed;
			requestBuffer.sendToServer();
			// A client applies its own move right away instead of waiting for the server's answer.
			Actions.move(buffer, true);
		}
	}


	public static void EVA(NetworkReader message) {
		var buffer = message.ReadMessage<RequestEVABuffer>();
		EVA(buffer.playerID, buffer.largeSpaceShipID);
	}

	public static void EVA(int playerID, int largeSpaceShipID = -1) {
		// A call within 0.2 s of the last accepted one is dropped on either side; for example, a
		// call at 10.0 s is accepted, one at 10.15 s is ignored and one at 10.25 s is accepted.
		if(Time.realtimeSinceStartup - GameController.timeChangedEVA < 0.2f)
			return;
		GameController.timeChangedEVA = Time.realtimeSinceStartup;
			
		if(NetworkManager.isServer()) {
			var buffer = new EVABuffer();
			buffer.playerID = playerID;
			buffer.largeSpaceShipID = largeSpaceShipID;
			buffer.sendToAllAndExecute();
		}
		else {
			var buffer = new RequestEVABuffer();
			buffer.playerID = playerID;
			buffer.largeSpaceShipID = largeSpaceShipID;
			buffer.sendToServer();
		}
	}

	public static int spawn(ObjectType type, int index, Vector2 position, float rotation, int parentSpaceShipID = -1) {
		if(NetworkManager.isServer()) {
			var buffer = new SpawnBuffer();
			buffer.type = type;
			buffer.index = index;
			buffer.position = position;
			buffer.rotation = rotation;
			// The ID is taken from SharedGameObject.nextID, which is then incremented.
			buffer.id = SharedGameObject.nextID++;
			buffer.parentSpaceShipID = parentSpaceShipID;
			buffer.sendToAllAndExecute();
			return buffer.id;
		}
		else {
			// Only the server creates objects; on a client the call returns -1.
			Debug.Assert(false);
			return -1;
		}
	}

	public static void changeController(NetworkReader message) {
		var buffer = message.ReadMessage<RequestControllerChangeBuffer>();
		changeController(buffer.gameObjectID, buffer.internalControllerID, buffer.playerID);
	}

	public static void changeController(int gameObjectID, int internalControllerID = -1, int playerID = -1) {
		if(playerID == -1)
			playerID = GameController.player.id;

		if(NetworkManager.isServer()) {
			var buffer = new ControllerChangeBuffer();
			buffer.gameObjectID = gameObjectID;
			buffer.internalControllerID = internalControllerID;
			buffer.playerID = playerID;
			buffer.sendToAllAndExecute();
		}
		else {
			var buffer = new RequestControllerChangeBuffer();
			buffer.gameObjectID = gameObjectID;
			buffer.internalControllerID = internalControllerID;
			buffer.playerID = playerID;
			buffer.sendToServer();
		}
	}


	//This is special because the client has to wait for the server's answer before the request is execute
	public static void newPlayer(int characterID, int connectionID) {
		if(NetworkManager.isServer()) {
			var newPlayerBuffer = new NewPlayerBuffer();
			// Player IDs are assigned from Player.nextID on the server.
			newPlayerBuffer.playerID = Player.nextID++;
			newPlayerBuffer.characterID = characterID; //the server asks that player ends up owning that character
			newPlayerBuffer.isSelf = false;
			// -1 marks the server's own player: clients learn of it with isSelf false, and then
			// the server applies it with isSelf true.
			if(connectionID == -1) { //local
				newPlayerBuffer.sendToAll();
				newPlayerBuffer.isSelf = true;
				Actions.newPlayer(newPlayerBuffer);
			}
			else {
				// Other clients and the server apply the player with isSelf false; after that,
				// only the joining connection receives it with isSelf true.
				newPlayerBuffer.sendToNonNewAndExecute(connectionID);
				newPlayerBuffer.isSelf = true;
				newPlayerBuffer.sendToClient(connectionID);
			}
		}
		else {
			Debug.Assert(false);
		}
	}

	public static void takeOff(NetworkReader message) {
		var buffer = message.ReadMessage<RequestTakeOffBuffer>();
		takeOff(buffer.smallSpaceShipID, buffer.isTakeOff, buffer.largeSpaceShipID);
	}

	public static void takeOff(int smallSpaceShipID, bool isTakeOff, int largeSpaceShipID = -1) {
		if(NetworkManager.isServer()) {
			var buffer = new TakeOffBuffer();
			buffer.smallSpaceShipID = smallSpaceShipID;
			buffer.isTakeOff = isTakeOff;
			buffer.largeSpaceShipID = largeSpaceShipID;
			buffer.sendToAllAndExecute();
		}
		else {
			var buffer = new RequestTakeOffBuffer();
			buffer.smallSpaceShipID = smallSpaceShipID;
			buffer.isTakeOff = isTakeOff;
			buffer.largeSpaceShipID = largeSpaceShipID;
			buffer.sendToServer();
		}
	}
}
