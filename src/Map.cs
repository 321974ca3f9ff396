/*
 * Builds the level's tiles from an XML resource: each room element gives an origin x, y and rows
 * of characters, and every non-space character becomes a Tile keyed by its coordinates and tied to
 * that room's new Room. Enemies and props are created as game objects on their tiles and listed in
 * the room, and the 'S' tile sets Start and Entrance. A later room overwrites an earlier tile at
 * the same coordinates, and a second LoadFromXml adds to the same dictionary without clearing it.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Mappa del livello: stanze di caselle lette da un file xml.
/// </summary>
public class Map : MonoBehaviour
{
    [HideInInspector]
    public Tile Start;

    [HideInInspector]
    public Room Entrance;

    private readonly Dictionary<(int, int), Tile> tiles = new Dictionary<(int, int), Tile>();

    // null per un muro.
    public Tile GetTile(int x, int y)
    {
        tiles.TryGetValue((x, y), out Tile tile);
        return tile;
    }

    // La riga i di una stanza sta a y - i, il suo carattere j a x + j:
    // '.' pavimento, 'S' partenza, 'E' uscita, 'e' nemico, 'p' prop, spazio muro.
    public void LoadFromXml(string file)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml((Resources.Load(file) as TextAsset).text);
        foreach (XmlElement r in doc.DocumentElement.SelectNodes("room"))
        {
            Room room = new Room();
            // E.g. a room at x 0, y 2: row 1, character 3 lands at (0 + 3, 2 - 1) = (3, 1).
            int x = int.Parse(r.GetAttribute("x"));
            int y = int.Parse(r.GetAttribute("y"));
            XmlNodeList rows = r.SelectNodes("row");
            for (int i = 0; i < rows.Count; i++)
            {
                string row = rows[i].InnerText;
                for (int j = 0; j < row.Length; j++)
                {
                    if (row[j] == ' ')
                    {
                        continue;
                    }
                    Tile tile = new Tile { X = x + j, Y = y - i, Room = room, Exit = row[j] == 'E' };
                    tiles[(tile.X, tile.Y)] = tile;
                    if (row[j] == 'S')
                    {
                        Start = tile;
                        Entrance = room;
                    }
                    else if (row[j] == 'e')
                    {
                        Enemy enemy = Place<Enemy>(tile);
                        enemy.X = tile.X;
                        enemy.Y = tile.Y;
                        // Only enemies occupy their tile; props leave Tile.Creature empty, so
                        // creatures can stand on them.
                        tile.Creature = enemy;
                        room.Enemies.Add(enemy);
                    }
                    else if (row[j] == 'p')
                    {
                        Prop prop = Place<Prop>(tile);
                        prop.Tile = tile;
                        room.Props.Add(prop);
                    }
                }
            }
        }
    }

    private static T Place<T>(Tile tile) where T : Component
    {
        T component = new GameObject().AddComponent<T>();
        component.transform.position = new Vector2(tile.X, tile.Y);
        return component;
    }
}
