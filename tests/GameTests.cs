/*
 * Plays whole games through Host with the console captured in a StringWriter, so log lines from
 * UIManager and HPBar can be asserted. Each start stores the wanted level in the loadLevel
 * preference, and each key is one frame followed by 40 empty ones to let turns and loads settle;
 * Dispose, also called mid-test before a second Start, opens the menu scene.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Partite giocate con i frame dell'Host; una sola classe, perché il gioco è un singleton.
/// </summary>
public class GameTests : IDisposable
{
    private readonly StringWriter console = new StringWriter();

    private static GameManager Game => GameManager.Instance;

    public GameTests()
    {
        Console.SetOut(console);
        // Saved progress lives in the stub's static dictionary, shared by every test, so it is
        // removed before each one.
        PlayerPrefs.DeleteKey("level");
    }

    // Una partita finisce quando si apre un'altra scena.
    public void Dispose() => SceneManager.LoadScene("menu");

    private static void Start(int level)
    {
        PlayerPrefs.SetInt("loadLevel", level);
        Host.Start();
        Wait();
    }

    private static void Play(string keys)
    {
        foreach (char key in keys)
        {
            Host.Frame(key.ToString());
            Wait();
        }
    }

    // I frame che bastano a finire turni e caricamenti.
    private static void Wait()
    {
        // 40 frames of 0.05 s are 2 s of game time, well past the 0.5 s overlay and the 0.2 s move
        // animation.
        for (int i = 0; i < 40; i++)
        {
            Host.Frame("");
        }
    }

    private static void AssertPlayerTurnAt(int x, int y)
    {
        Assert.Equal(GameManager.GameState.PlayerTurn, Game.CurrentGameState);
        Assert.Equal((x, y), (Game.Player.X, Game.Player.Y));
    }

    [Fact]
    public void StartPutsThePlayerOnTheStartWithTheEntranceEnemies()
    {
        Start(0);
        AssertPlayerTurnAt(Game.Map.Start.X, Game.Map.Start.Y);
        Assert.Same(Game.Player, Game.Map.Start.Creature);
        Assert.Equal(Game.Player.transform.position.x, Camera.main.transform.position.x);
        Assert.Single(Game.creatures);
        Assert.Contains("L'ingresso (checkpoint)", console.ToString());
        Assert.Contains("HP 10/10", console.ToString());
        // Expects a second GameManager to be destroyed straight away, which the stub's == reports
        // as null.
        Assert.True(new GameObject().AddComponent<GameManager>() == null);
        // Expects exactly Exception, not a subtype, when OverlayShown comes with no load under
        // way.
        Assert.Throws<Exception>(() => Game.OverlayShown());

        Dispose();
        Start(2);
        Assert.Equal(2, Game.CurrentLevel);
        // Expects the loadLevel key to be gone once used, so GetInt falls back to -1.
        Assert.Equal(-1, PlayerPrefs.GetInt("loadLevel", -1));
    }

    [Fact]
    public void TurnsMoveFightAndKill()
    {
        Start(0);
        Enemy enemy = Game.creatures[0];
        Play("wx");
        AssertPlayerTurnAt(0, 2);
        Assert.Equal(4, enemy.X);

        Host.Frame("d");
        Host.Frame("");
        // Two frames without Wait stop before the 0.2 s move animation can finish, so x must lie
        // between tiles 0 and 1.
        Assert.InRange(Game.Player.transform.position.x, 0.1f, 0.9f);
        Wait();
        AssertPlayerTurnAt(1, 2);
        Assert.Null(Game.Map.GetTile(0, 2).Creature);
        Assert.Equal(3, enemy.X);

        Play("d");
        Assert.Equal(9, Game.Player.HP);
        Play("dd");
        Assert.DoesNotContain(enemy, Game.creatures);
        Assert.Null(Game.Map.GetTile(3, 2).Creature);
    }

    [Fact]
    public void EnteringARoomActivatesItsEnemiesAndTrapsHurt()
    {
        Start(1);
        Play("dddd");
        Enemy enemy = Assert.Single(Game.creatures);
        Assert.Equal(6, enemy.X);
        Assert.Equal(9, Game.Player.HP);
        Play("w");
        Assert.Equal(5, enemy.X);
    }

    [Fact]
    public void DeathShowsGameOverAndTheCheckpointRestartsAlive()
    {
        Start(1);
        // One hit point left, so the first damage taken kills the player.
        Game.Player.HP = 1;
        Play("dd");
        Assert.Equal(GameManager.GameState.Loading, Game.CurrentGameState);
        Assert.Contains("GAME OVER", console.ToString());

        Play("c");
        Assert.Equal(0, Game.CurrentLevel);
        Assert.Equal(Game.Player.MaxHP, Game.Player.HP);
        AssertPlayerTurnAt(0, 2);

        Play("dr");
        Assert.Equal(0, Game.CurrentLevel);
        AssertPlayerTurnAt(0, 2);
    }

    [Fact]
    public void ExitsLeadToTheNextLevelThenToTheEnd()
    {
        Start(0);
        Play("ss");
        Assert.Equal(1, PlayerPrefs.GetInt("level", 0));
        Assert.Equal(1, Game.CurrentLevel);
        AssertPlayerTurnAt(0, 0);

        Dispose();
        Start(2);
        Play("dd");
        Assert.Equal(GameManager.GameState.Loading, Game.CurrentGameState);
        Assert.Contains("Hai finito il gioco", console.ToString());

        Play("q");
        // Any key on the end panel opens the menu scene, after which both singletons are expected
        // to compare equal to null.
        Assert.True(Game == null && UIManager.Instance == null);
        Start(0);
        AssertPlayerTurnAt(0, 2);
    }
}
