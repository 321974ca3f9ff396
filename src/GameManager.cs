using Commands;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Utils;

/// <summary>
/// Classe GameManager: singleton di gestione della partita.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameState
    {
        Loading, PlayerTurn, EnemyTurn, PlayerAnimations, EnemyAnimations, Pause
    }

    /// <summary>
    /// Lista dei livelli disponibili
    /// </summary>
    [HideInInspector]
    public List<Level> levels;

    /// <summary>
    /// Indice del livello in corso.
    /// </summary>
    [HideInInspector]
    public int CurrentLevel;

    /// <summary>
    /// Indice dell'ultimo livello
    /// </summary>
    [HideInInspector]
    public int LastLevel;

    // Macchina a stati finiti (FSM) del gioco.
    private GameState currentGameState;

    // Istanza del singleton GameManager
    private static GameManager instance = null;

    private UIManager UIManager => UIManager.Instance;

    #region Elementi di gioco.

    /// <summary>
    /// Personaggio controllato dal player.
    /// </summary>
    [HideInInspector]
    public Player Player;

    /// <summary>
    /// Mappa di gioco.
    /// </summary>
    [HideInInspector]
    public Map Map;

    /// <summary>
    /// Nemici presenti nel livello corrente
    /// </summary>
    [HideInInspector]
    public List<Enemy> creatures;

    /// <summary>
    /// Props presenti nel livello corrente
    /// </summary>
    [HideInInspector]
    public List<Prop> props;

    #endregion

    private AsyncOperation newScene;

    public void AddEnemy(Enemy enemy)
    {
        // Set even for enemies already in the list, so re-adding an enemy makes it skip its next
        // enemy turn.
        enemy.JustActivated = true;
        if (!creatures.Contains(enemy))
        {
            creatures.Add(enemy);
        }
    }

    public void AddProp(Prop prop)
    {
        if (!props.Contains(prop))
        {
            props.Add(prop);
        }
    }

    public void RemoveCreature(Enemy c)
    {
        creatures.Remove(c);
    }

    public void RemoveProp(Prop p)
    {
        props.Remove(p);
    }

    #region Getter e setter

    public GameState CurrentGameState => currentGameState;

    public static GameManager Instance => instance;

    #endregion

    #region Ciclo di vita

    /// <summary>
    /// Inizializzazione del singleton.
    /// </summary>
    private void Awake()
    {
        // Se esiste già un GameManager
        if (instance != null)
        {
            // Distruggo l'ultimo arrivato
            Destroy(gameObject);
            return;
        }

        instance = this; // Inizializzo il singleton
        DontDestroyOnLoad(this.gameObject); // Evito distruzione in cambio scena
    }

    /// <summary>
    /// Carico informazioni e mappa del gioco.
    /// </summary>
    void Start()
    {
        // "loadLevel" is a one-shot request from the caller; deleting it makes the next session
        // start from level 0 unless it is set again.
        CurrentLevel = PlayerPrefs.GetInt("loadLevel", 0);
        PlayerPrefs.DeleteKey("loadLevel");

        LoadLevelsFromXml();

        // Aggiungo un listener per quando vengono caricate le scene
        SceneManager.sceneLoaded += OnGameSceneLoaded;

        GameObject playerGo = Instantiate(Resources.Load("prefab/Player") as GameObject);
        Player = playerGo.GetComponent<Player>();
        Player.Init();

        LoadLevel();
    }

    /// <summary>
    /// Passa al turno seguente quando non ci sono più animazioni da eseguire.
    /// Ad ogni frame aggiorna lo stato delle animazioni.
    /// </summary>
    void Update()
    {
        if (currentGameState == GameState.PlayerAnimations ||
            currentGameState == GameState.EnemyAnimations)
        {
            if (AnimationManager.HasPendingAnimation())
            {
                // Animations only advance in the two animation states, so turn input never
                // overlaps running animations.
                AnimationManager.Update(Time.deltaTime * SPEED_MOD);
            }
            else
            {
                Next_Turn();
            }
        }
    }

    /// <summary>
    /// La velocità delle animazioni è normalizzata con il framerate tramite Time.deltaTime
    /// ma può essere ulteriormente modificata usando questo parametro.
    /// </summary>
    [SerializeField] private float SPEED_MOD = 1f;

    #endregion

    /// <summary>
    /// Deserializza la lista dei livelli.
    /// </summary>
    public void LoadLevelsFromXml()
    {
        XmlReader reader = XmlReader.Create(new StringReader((Resources.Load("LevelOrder") as TextAsset).text));

        levels = new List<Level>();

        reader.MoveToContent();
        // Two reads move past the root element's start and its whitespace to the first child; the
        // loop then walks siblings at that depth until the root end tag lowers the depth.
        reader.Read();
        reader.Read();

        int dep = reader.Depth;
        while (reader.Depth == dep)
        {

            if (reader.NodeType == XmlNodeType.Element)
            {
                Level l = new Level();

                l.File = reader.GetAttribute("file");
                l.Name = reader.GetAttribute("name");
                l.Tip = reader.GetAttribute("tip");
                // bool.Parse throws if the "checkpoint" attribute is missing or not
                // "true"/"false", so every level entry must declare it.
                l.Checkpoint = bool.Parse(reader.GetAttribute("checkpoint"));

                levels.Add(l);
            }
            reader.Read();
        }
        reader.Close();

        // With an empty list LastLevel is -1.
        LastLevel = levels.Count - 1;
    }

    #region Gestione navigazione menu e load screen.

    public void OverlayShown()
    {
        if (newScene != null)
        {
            // The async load was created with activation disabled, so the scene switches only once
            // the overlay fully covers the screen.
            newScene.allowSceneActivation = true;
        }
        else
        {
            throw new System.Exception("Nessuna scena da attivare");
        }

        UIManager.Instance.HideGameOverPanel();
        UIManager.Instance.HPBar.UpdateHP();
    }

    public void OverlayHidden()
    {
        // The game restarts in PlayerAnimations, not PlayerTurn: Update finds no pending
        // animation, calls Next_Turn, checks game over and runs a first enemy turn before the
        // player moves.
        currentGameState = GameState.PlayerAnimations;
    }

    private void OnGameSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // This manager survives scene loads, so reloading "game" reuses it and only rebuilds the
        // level; any other scene means the session ended and the persistent player, UI and manager
        // are destroyed.
        if (scene.name == "game")
        {
            newScene = null;
            LoadLevel();
        }
        else
        {
            // Unsubscribe before destroying, otherwise the static event keeps calling a destroyed
            // object.
            SceneManager.sceneLoaded -= OnGameSceneLoaded;
            Destroy(Player.gameObject);
            Destroy(UIManager.Instance.gameObject);
            Destroy(this.gameObject);
        }
    }

    public void LoadNextLevel()
    {
        // Setto il GameState ad impedire l'escecuzione dell'update
        currentGameState = GameState.Loading;

        CurrentLevel++;

        // Past the last level the end panel is shown and no scene is loaded, so the state stays
        // Loading.
        if (CurrentLevel > LastLevel)
        {
            UIManager.Instance.ShowEndPanel();
            return;
        }


        // Al cambio di livello devo salvare il raggiungimento
        var level = PlayerPrefs.GetInt("level", 0);
        // Only a higher level is saved, so replaying earlier levels never lowers the recorded
        // progress.
        if (level < CurrentLevel)
        {
            PlayerPrefs.SetInt("level", CurrentLevel);
            PlayerPrefs.Save();
        }

        newScene = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);

        // Questo meccanismo permette di mostrare l'overlay di caricamento il tempo che sia scaduto il timeout e che la scena sia caricata
        // Se la scena viene caricata prima del timeout, il completamento dell'animazione (e quindi la transizione) viene aspettata prima di mostrare la scena
        newScene.allowSceneActivation = false;
        UIManager.ShowOverlay();
    }

    public void RestartLevel()
    {
        // Come nel caso di LoadNextLevel
        newScene = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        newScene.allowSceneActivation = false;
        currentGameState = GameState.Loading;

        UIManager.ShowOverlay();
    }

    /// <summary>
    /// Carica la mappa leggendo un file xml. Abilita inoltre il follow
    /// del player da parte della camera e posiziona il player all'ingresso.
    /// </summary>
    private void LoadLevel()
    {
        UIManager.ShowLoadPanel(levels[CurrentLevel].Name, levels[CurrentLevel].Tip, levels[CurrentLevel].Checkpoint);

        currentGameState = GameState.Loading;

        creatures = new List<Enemy>();
        // Lists are replaced rather than cleared, so enemies and props registered by the previous
        // map are dropped before the new map registers its own.
        props = new List<Prop>();
        // Pending animations from the previous level must not run once Update resumes.
        AnimationManager.Clear();

        CameraController cameraController = Camera.main.GetComponent<CameraController>();

        cameraController.follow = true;


        GameObject go = new GameObject();
        Map = go.AddComponent(typeof(Map)) as Map;
        Map.LoadFromXml(levels[CurrentLevel].File);

        Player.SetPosition(Map.Start.X, Map.Start.Y);

        // Player.SetPosition handles the grid position; the transform is set separately so the
        // sprite appears there immediately, without an animation.
        Player.transform.position = new Vector2(
            Map.Start.X,
            Map.Start.Y);

        cameraController.SetTarget(Player.transform);

        // The start tile must hold the player so other map logic sees it as occupied.
        Map.Start.Creature = Player;

        Map.Entrance.ActivateRoom();

        UIManager.Instance.HPBar.UpdateHP();

        UIManager.Instance.LoadCompleted();

    }

    /// <summary>
    /// Verifica se il player è morto.
    /// </summary>
    private bool CheckGameOver()
    {
        if (Player.isDead())
        {
            // Loading stops Update from advancing turns while the game over panel is shown.
            currentGameState = GameState.Loading;
            UIManager.Instance.ShowGameOverPanel();
            return true;
        }
        return false;
    }

    public void RestartFromCheckpoint()
    {
        // Revive runs before the reload, so the player object is alive when LoadLevel reuses it.
        Player.Revive();

        int i = CurrentLevel;

        // Walks back to the nearest level flagged as checkpoint, stopping at 0 even when level 0
        // is not flagged. For example, with checkpoints at 0 and 3, dying on level 5 restarts at
        // 3.
        while (i > 0 && !levels[i].Checkpoint)
        {
            i--;
        }

        CurrentLevel = i;

        newScene = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        newScene.allowSceneActivation = false;
        currentGameState = GameState.Loading;
        UIManager.ShowOverlay();
    }

    #endregion

    #region Gestione turni e comandi.

    /// <summary>
    /// Avvia il turno del player.
    /// </summary>
    private void StartPlayerTurn()
    {
        Player.StartTurn();
        currentGameState = GameState.PlayerTurn;
    }

    /// <summary>
    /// Metodo dell'FSM che porta allo stato successiore
    /// </summary>
    public void Next_Turn()
    {
        switch (currentGameState)
        {
            case GameState.EnemyTurn:
                currentGameState = GameState.EnemyAnimations;
                break;
            case GameState.PlayerTurn:
                currentGameState = GameState.PlayerAnimations;
                break;
            case GameState.PlayerAnimations:
                if (CheckGameOver())
                {
                    return;
                }
                StartEnemyTurn();
                break;
            case GameState.EnemyAnimations:
                if (CheckGameOver())
                {
                    return;
                }
                currentGameState = GameState.PlayerTurn;
                Player.StartTurn();
                break;
        }
    }

    /// <summary>
    /// Avvia il turno di tutti gli enemy e i prop della mappa.
    /// </summary>
    private void StartEnemyTurn()
    {
        // Se il player è morto, non eseguo il turno dei nemici
        if (currentGameState == GameState.Loading)
        {
            return;
        }

        currentGameState = GameState.EnemyTurn;
        // Per ogni enemy avvia il turno
        foreach (Enemy e in creatures)
        {
            // Ignora il turno per un creatura appena entrata
            if (e.JustActivated == false)
            {
                e.StartTurn();
            }
        }

        // Ordina i nemici secondo il loro TurnOrder
        creatures.Sort(delegate (Enemy x, Enemy y)
        {
            return x.TurnOrder.CompareTo(y.TurnOrder);
        });
        // Per ogni enemy esegui il prossimo comando
        foreach (Enemy e in creatures)
        {
            if (!e.JustActivated)
            {
                e.ExecuteTurn();
            }
            else
            {
                e.JustActivated = false;
            }
        }

        // Per ogni prop avvia il turno
        foreach (Prop d in props)
        {
            d.StartTurn();
        }
        // Goes straight to EnemyAnimations, so Update waits for all queued enemy and prop
        // animations before giving the turn back.
        currentGameState = GameState.EnemyAnimations;
    }

    #endregion
}
