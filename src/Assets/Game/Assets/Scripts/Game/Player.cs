/// <summary>
/// One player: its id, the controller in use, and its own body's controller.
/// </summary>
public class Player
{
    public static int nextID = 0;
    public int id;
    public Controller currentController;
    public Controller characterController;
}
