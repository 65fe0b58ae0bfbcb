/*
 * Server broadcast that creates one object under network id from a template type and index, at a
 * position and angle, optionally inside a large ship.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SpawnBuffer : ActionBuffer
{
    public ObjectType type;
    public int index;
    public Vector2 position;
    public float rotation;

    public int id;
    public int parentSpaceShipID;

    public override short getID()
    {
        return PacketCode.Spawn;
    }

    override public void sendToAllAndExecute()
    {
        sendToAll();
        Actions.spawn(this);
    }

    public override void Serialize(NetworkWriter writer)
    {
        // type is written as a plain Int32 while the other integers are packed. A
        // parentSpaceShipID of -1 survives the uint round trip.
        writer.Write((int)type);
        writer.WritePackedUInt32((uint)index);
        writer.Write(position);
        writer.Write(rotation);
        writer.WritePackedUInt32((uint)id);
        writer.WritePackedUInt32((uint)parentSpaceShipID);
    }
    public override void Deserialize(NetworkReader reader)
    {
        type = (ObjectType)reader.ReadInt32();
        index = (int)reader.ReadPackedUInt32();
        position = reader.ReadVector2();
        rotation = reader.ReadSingle();
        id = (int)reader.ReadPackedUInt32();
        parentSpaceShipID = (int)reader.ReadPackedUInt32();
    }
}
