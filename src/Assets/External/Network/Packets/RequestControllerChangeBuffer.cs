using UnityEngine;
using UnityEngine.Networking;

public class RequestControllerChangeBuffer : RequestBuffer {
	public int playerID;
	public int gameObjectID;
	public int internalControllerID;

	public RequestControllerChangeBuffer() {}

	public override short getID() {
		return 303;
	}

	public override void Serialize(NetworkWriter writer) {
		writer.WritePackedUInt32((uint) playerID);
		writer.WritePackedUInt32((uint) gameObjectID);
		writer.WritePackedUInt32((uint) internalControllerID);
	}

	public override void Deserialize(NetworkReader reader) {
		playerID = (int)reader.ReadPackedUInt32();
		gameObjectID = (int)reader.ReadPackedUInt32();
		internalControllerID = (int)reader.ReadPackedUInt32();
	}
}
