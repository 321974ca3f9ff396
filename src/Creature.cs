/*
 * Keeps a creature's grid cell and hit points; SetPosition updates X and Y at once and queues a
 * MoveAnimation, so the transform catches up over later frames.
 */
using UnityEngine;
using Utils;

/// <summary>
/// Creatura sulla mappa: base di player e nemici.
/// </summary>
public class Creature : MonoBehaviour
{
    public int X;
    public int Y;
    public int HP;
    public int MaxHP = 10;
    public int Attack = 1;

    public void SetPosition(int x, int y)
    {
        X = x;
        Y = y;
        AnimationManager.Add(new MoveAnimation(transform, new Vector2(x, y)));
    }

    public bool isDead()
    {
        return HP <= 0;
    }

    public virtual void Damage(int amount)
    {
        // HP is not clamped, so 1 minus 3 gives -2, which isDead still treats as dead.
        HP -= amount;
    }
}
