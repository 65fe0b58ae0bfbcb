/// <summary>
/// Base for server-to-client actions: sendToAll passes -1 to NetworkManager.toClients, while
/// sendToClient targets a single connection.
/// </summary>
public abstract class ActionBuffer : Buffer
{
    public abstract void sendToAllAndExecute();
    public void sendToAll()
    {
        NetworkManager.toClients(this, -1);
    }
    public void sendToClient(int connectionID)
    {
        NetworkManager.toClient(this, connectionID);
    }
}
