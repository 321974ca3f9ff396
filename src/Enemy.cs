/*
 * Enemy with 2 HP that picks its action in StartTurn from where the player is and carries it out
 * in ExecuteTurn; without a fresh StartTurn, ExecuteTurn repeats the previous plan.
 */
using System;
using Commands;

/// <summary>
/// Nemico: ogni turno si avvicina al player e, se gli è accanto, lo attacca.
/// </summary>
public class Enemy : Creature
{
    public bool JustActivated;

    public int TurnOrder;

    private Command nextCommand;

    void Awake()
    {
        HP = MaxHP = 2;
    }

    public void StartTurn()
    {
        Player player = GameManager.Instance.Player;
        int dx = player.X - X;
        int dy = player.Y - Y;
        // Manhattan distance: dx 2, dy -1 gives 3; at 1 the player is adjacent and gets attacked.
        TurnOrder = Math.Abs(dx) + Math.Abs(dy);

        if (TurnOrder == 1)
        {
            nextCommand = new AttackCommand(this, player);
            return;
        }

        // Steps one tile along the longer axis, x on ties; a wall there leaves no command.
        Tile tile = Math.Abs(dx) >= Math.Abs(dy)
            ? GameManager.Instance.Map.GetTile(X + Math.Sign(dx), Y)
            : GameManager.Instance.Map.GetTile(X, Y + Math.Sign(dy));
        nextCommand = tile == null ? null : new MoveCommand(this, tile);
    }

    public void ExecuteTurn()
    {
        nextCommand?.Execute();
    }

    public override void Damage(int amount)
    {
        base.Damage(amount);
        if (isDead())
        {
            GameManager.Instance.Map.GetTile(X, Y).Creature = null;
            GameManager.Instance.RemoveCreature(this);
            Destroy(gameObject);
        }
    }
}
