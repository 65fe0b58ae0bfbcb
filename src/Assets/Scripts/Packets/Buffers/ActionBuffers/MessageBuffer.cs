/*
 * Server broadcast of a text message, written and read as one string; executing it only logs that
 * string.
 */
using UnityEngine.Networking;

public class MessageBuffer : ActionBuffer
{
    public string message;

    public override short getID()
    {
        return PacketCode.Message;
    }

    override public void sendToAllAndExecute()
    {
        sendToAll();
        Actions.writeMessage(this);
    }

    public override void Serialize(NetworkWriter writer) { writer.Write(this.message); }
    public override void Deserialize(NetworkReader reader) { this.message = reader.ReadString(); }
}
