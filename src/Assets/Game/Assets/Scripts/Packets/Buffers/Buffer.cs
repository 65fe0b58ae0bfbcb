/*
 * Base for all network messages; getID gives the PacketCode used to route each one.
 */
using UnityEngine.Networking;

public abstract class Buffer : MessageBase
{
    public abstract short getID();
}
