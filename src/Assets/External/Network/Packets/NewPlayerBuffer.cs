/*
 * A packet telling a peer that a player with a given ID now owns a character, and whether that
 * player is the receiver itself.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NewPlayerBuffer : ActionBuffer {
	public int playerID;
	public int characterID;
	public bool isSelf;

	public NewPlayerBuffer() {}

	public override short getID() {
		return PacketCode.NewPlayer;
	}

	public override void sendToAllAndExecute() {
		sendToAll();
		Actions.newPlayer(this);
	}

	/// <summary>
	/// Sends to every client except connectionID, then applies the new player locally.
	/// </summary>
	public void sendToNonNewAndExecute(int connectionID) {
		NetworkManager.toClients(this, connectionID);
		Actions.newPlayer(this);
	}

	public override void Serialize(NetworkWriter writer) {
		writer.WritePackedUInt32((uint) playerID);
		writer.WritePackedUInt32((uint) characterID);
		writer.Write(isSelf);
	}

	public override void Deserialize(NetworkReader reader) {
		playerID = (int)reader.ReadPackedUInt32();
		characterID = (int)reader.ReadPackedUInt32();
		isSelf = reader.ReadBoolean();
	}
}
