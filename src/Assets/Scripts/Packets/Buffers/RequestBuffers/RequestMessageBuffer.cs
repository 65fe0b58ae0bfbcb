/*
 * Client request carrying a text message as a single string, sent under PacketCode.RequestMessage.
 */
using UnityEngine.Networking;

public class RequestMessageBuffer : RequestBuffer
{
    public string message;

    public override short getID()
    {
        return PacketCode.RequestMessage;
    }

    public override void Serialize(NetworkWriter writer) { writer.Write(this.message); }
    public override void Deserialize(NetworkReader reader) { this.message = reader.ReadString(); }
}
