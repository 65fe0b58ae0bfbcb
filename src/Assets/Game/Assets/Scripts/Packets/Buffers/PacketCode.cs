/// <summary>
/// Message type codes: 100 and the 2xx range belong to server action buffers, and the 3xx range to
/// client request buffers.
/// </summary>
public class PacketCode
{
    public const short Message = 100;
    public const short Move = 200;
    public const short EVA = 201;
    public const short Spawn = 202;
    public const short ControllerChange = 203;
    public const short NewPlayer = 204;
    public const short TakeOff = 205;
    public const short RequestMessage = 300;
    public const short RequestMove = 301;
    public const short RequestEVA = 302;
    public const short RequestControllerChange = 303;
    public const short RequestTakeOff = 304;
}
