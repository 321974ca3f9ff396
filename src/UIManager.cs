/*
 * Single scene-surviving object that shows panels as console lines and times the load overlay by
 * frames. ShowOverlay starts a counter fed by Time.deltaTime that calls the game manager's
 * OverlayShown after half a second, and LoadCompleted makes the next frame call OverlayHidden.
 * Update takes at most one branch per frame in a fixed order, so end, game over and restart keys
 * are read only while no overlay or finished load is pending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Classe UIManager: singleton dei pannelli, dell'overlay di caricamento e dei tasti di menu.
/// </summary>
public class UIManager : MonoBehaviour
{
    // Secondi che l'overlay impiega a coprire lo schermo.
    private const float OverlayTime = 0.5f;

    private static UIManager instance = null;

    [HideInInspector]
    public HPBar HPBar;

    // Secondi dall'inizio dell'overlay, negativo senza overlay.
    private float overlay = -1;
    private bool loadCompleted;
    private bool gameOverPanel;
    private bool endPanel;

    public static UIManager Instance => instance;

    private void Awake()
    {
        // A later copy destroys its own object, so the first instance and its HPBar stay in use.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        HPBar = gameObject.AddComponent<HPBar>();
    }

    void Update()
    {
        GameManager game = GameManager.Instance;
        if (overlay >= 0)
        {
            overlay += Time.deltaTime;
            // With the host's 0.05 s frames this takes about ten frames; the counter then returns
            // to -1.
            if (overlay >= OverlayTime)
            {
                overlay = -1;
                game.OverlayShown();
            }
        }
        else if (loadCompleted)
        {
            loadCompleted = false;
            game.OverlayHidden();
        }
        else if (endPanel && Input.inputString != "")
        {
            SceneManager.LoadScene("menu");
        }
        else if (gameOverPanel && Input.inputString == "c")
        {
            game.RestartFromCheckpoint();
        }
        else if (Input.inputString == "r" && game.CurrentGameState == GameManager.GameState.PlayerTurn)
        {
            game.RestartLevel();
        }
    }

    public void ShowLoadPanel(string name, string tip, bool checkpoint)
    {
        Debug.Log("== " + name + (checkpoint ? " (checkpoint)" : "") + " ==\n" + tip);
    }

    public void ShowOverlay()
    {
        overlay = 0;
        Debug.Log("Caricamento...");
    }

    public void LoadCompleted()
    {
        loadCompleted = true;
    }

    public void ShowGameOverPanel()
    {
        gameOverPanel = true;
        Debug.Log("GAME OVER. Premi c per ripartire dal checkpoint.");
    }

    public void HideGameOverPanel()
    {
        gameOverPanel = false;
    }

    public void ShowEndPanel()
    {
        endPanel = true;
        Debug.Log("Hai finito il gioco! Premi un tasto per uscire.");
    }
}
