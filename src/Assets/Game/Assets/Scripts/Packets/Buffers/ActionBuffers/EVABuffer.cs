/*
 * Server broadcast of an EVA switch for playerID; largeSpaceShipID is read only when boarding.
 */
using UnityEngine.Networking;

public class EVABuffer : ActionBuffer
{
    public int playerID;
    public int largeSpaceShipID;

    public override short getID()
    {
        return PacketCode.EVA;
    }

    override public void sendToAllAndExecute()
    {
        sendToAll();
        Actions.EVA(this);
    }

    public override void Serialize(NetworkWriter writer)
    {
        // Values pass through uint, so -1 is written as 4294967295 and the int cast on read
        // restores -1.
        writer.WritePackedUInt32((uint)playerID);
        writer.WritePackedUInt32((uint)largeSpaceShipID);
    }
    public override void Deserialize(NetworkReader reader)
    {
        playerID = (int)reader.ReadPackedUInt32();
        largeSpaceShipID = (int)reader.ReadPackedUInt32();
    }
}
