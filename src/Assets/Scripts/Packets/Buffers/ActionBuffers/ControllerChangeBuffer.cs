/*
 * Server broadcast that moves playerID's control to module internalControllerID of gameObjectID,
 * or back to the player's body when internalControllerID is -1.
 */
using UnityEngine.Networking;

public class ControllerChangeBuffer : ActionBuffer
{
    public int playerID;
    public int gameObjectID;
    public int internalControllerID;

    public override short getID()
    {
        return PacketCode.ControllerChange;
    }

    public override void sendToAllAndExecute()
    {
        sendToAll();
        Actions.changeController(this);
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)(playerID));
        writer.WritePackedUInt32((uint)gameObjectID);
        // The uint cast writes -1 as 4294967295, and the int cast on read restores -1.
        writer.WritePackedUInt32((uint)(internalControllerID));
    }
    public override void Deserialize(NetworkReader reader)
    {
        playerID = (int)reader.ReadPackedUInt32();
        gameObjectID = (int)reader.ReadPackedUInt32();
        internalControllerID = (int)reader.ReadPackedUInt32();
    }
}
