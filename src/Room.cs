using System.Collections.Generic;

/// <summary>
/// Stanza della mappa con i suoi nemici e props.
/// </summary>
public class Room
{
    public List<Enemy> Enemies = new List<Enemy>();
    public List<Prop> Props = new List<Prop>();

    public void ActivateRoom()
    {
        foreach (Enemy e in Enemies)
        {
            if (!e.isDead())
            {
                GameManager.Instance.AddEnemy(e);
            }
        }
        foreach (Prop p in Props)
        {
            GameManager.Instance.AddProp(p);
        }
    }
}
