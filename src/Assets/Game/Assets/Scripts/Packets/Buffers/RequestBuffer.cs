/// <summary>
/// Base for client-to-server requests, sent through NetworkManager.toServer.
/// </summary>
public abstract class RequestBuffer : Buffer
{
    public void sendToServer()
    {
        NetworkManager.toServer(this);
    }
}
