/*
 * Player that acts once per StartTurn: Update takes a single w/a/s/d key on the player's turn,
 * attacks the creature on the next tile or moves onto it, activating a room it enters, then calls
 * Next_Turn. Walking into a wall costs no action.
 */
using Commands;
using UnityEngine;

/// <summary>
/// Personaggio del giocatore, mosso con w/a/s/d.
/// </summary>
public class Player : Creature
{
    private static readonly int[] stepX = { 0, -1, 0, 1 };
    private static readonly int[] stepY = { 1, 0, -1, 0 };

    private bool canAct;

    public void Init()
    {
        HP = MaxHP;
    }

    public void Revive()
    {
        HP = MaxHP;
    }

    public void StartTurn()
    {
        canAct = true;
    }

    public override void Damage(int amount)
    {
        base.Damage(amount);
        UIManager.Instance.HPBar.UpdateHP();
    }

    void Update()
    {
        GameManager game = GameManager.Instance;
        // 'a' gives 1, so the step is (-1, 0); longer input or any other key gives -1.
        int dir = Input.inputString.Length == 1 ? "wasd".IndexOf(Input.inputString[0]) : -1;
        if (!canAct || dir < 0 || game.CurrentGameState != GameManager.GameState.PlayerTurn)
        {
            return;
        }

        Tile from = game.Map.GetTile(X, Y);
        Tile to = game.Map.GetTile(X + stepX[dir], Y + stepY[dir]);
        if (to == null)
        {
            return;
        }

        canAct = false;
        if (to.Creature != null)
        {
            new AttackCommand(this, to.Creature).Execute();
        }
        else
        {
            new MoveCommand(this, to).Execute();
            if (to.Room != from.Room)
            {
                to.Room.ActivateRoom();
            }
        }

        game.Next_Turn();
        // to.Creature is this only after a real move, so attacking something on the exit does not
        // leave the level.
        if (to.Exit && to.Creature == this)
        {
            game.LoadNextLevel();
        }
    }
}
