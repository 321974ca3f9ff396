using System;
using System.Threading;
using UnityEngine.SceneManagement;

// Un frame ogni 50 ms con il tasto premuto; a ogni turno del player la mappa: @ player, e nemico, E uscita.
Host.Start();
bool drawn = false;
while (SceneManager.GetActiveScene().name == "game")
{
    bool turn = GameManager.Instance.CurrentGameState == GameManager.GameState.PlayerTurn;
    if (turn && !drawn)
    {
        Draw(GameManager.Instance.Map);
    }
    drawn = turn;
    Thread.Sleep(50);
    Host.Frame(Console.KeyAvailable ? Console.ReadKey(true).KeyChar.ToString() : "");
}

static void Draw(Map map)
{
    for (int y = 5; y >= -5; y--)
    {
        string row = "";
        for (int x = -1; x <= 10; x++)
        {
            Tile t = map.GetTile(x, y);
            row += t == null ? ' ' : t.Creature is Player ? '@' : t.Creature != null ? 'e' : t.Exit ? 'E' : '.';
        }
        if (row.Trim() != "")
        {
            Console.WriteLine(row);
        }
    }
}
