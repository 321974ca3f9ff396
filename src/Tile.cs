/// <summary>
/// Casella calpestabile della mappa.
/// </summary>
public class Tile
{
    public int X;
    public int Y;
    public Creature Creature;
    public Room Room;
    public bool Exit;
}
