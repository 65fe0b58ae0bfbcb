/*
 * A client request asking the server to take off or land a small ship relative to a large ship.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RequestTakeOffBuffer : RequestBuffer {
	public int smallSpaceShipID;
	public bool isTakeOff;
	public int largeSpaceShipID;

	public RequestTakeOffBuffer() {}

	public override short getID() {
		return PacketCode.RequestTakeOff;
	}

	public override void Serialize(NetworkWriter writer) {
		writer.WritePackedUInt32((uint) smallSpaceShipID);
		writer.Write(isTakeOff);
		// A largeSpaceShipID of -1 becomes 4294967295 as uint, packs into five bytes and casts
		// back to -1 when read.
		writer.WritePackedUInt32((uint) largeSpaceShipID);
	}

	public override void Deserialize(NetworkReader reader) {
		smallSpaceShipID = (int)reader.ReadPackedUInt32();
		isTakeOff = reader.ReadBoolean();
		largeSpaceShipID = (int)reader.ReadPackedUInt32();
	}
}
