/// <summary>
/// Livello della lista in LevelOrder.xml.
/// </summary>
public class Level
{
    public string File;
    public string Name;
    public string Tip;
    public bool Checkpoint;
}
