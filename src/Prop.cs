using UnityEngine;

/// <summary>
/// Trappola: a ogni turno dei nemici ferisce chi le sta sopra.
/// </summary>
public class Prop : MonoBehaviour
{
    public Tile Tile;

    public void StartTurn()
    {
        if (Tile.Creature != null)
        {
            Tile.Creature.Damage(1);
        }
    }
}
