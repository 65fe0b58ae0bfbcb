/*
 * Server broadcast of one object's position, velocity, rotation and angular velocity, applied by
 * Actions.move.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MoveBuffer : ActionBuffer
{
    public int id;
    public Vector2 position;
    public Vector2 speed;
    public float rotation;
    public float rotationSpeed;

    public override short getID()
    {
        return PacketCode.Move;
    }

    public override void sendToAllAndExecute()
    {
        sendToAll();
        Actions.move(this);
    }

    /// <summary>
    /// Passes connectionID to toClients where sendToAll passes -1, then applies the move locally.
    /// </summary>
    public void sendToNonOwnerAndExecute(int connectionID)
    {
        NetworkManager.toClients(this, connectionID);
        Actions.move(this);
    }


    /// <summary>
    /// Field order must match Deserialize exactly. id is packed, and the vectors and floats are
    /// written at fixed size.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)id);
        writer.Write(position);
        writer.Write(speed);
        writer.Write(rotation);
        writer.Write(rotationSpeed);
    }
    public override void Deserialize(NetworkReader reader)
    {
        id = (int)reader.ReadPackedUInt32();
        position = reader.ReadVector2();
        speed = reader.ReadVector2();
        rotation = reader.ReadSingle();
        rotationSpeed = reader.ReadSingle();
    }
}
