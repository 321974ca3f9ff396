using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fa la parte del motore: apre la scena "game" e ne fa girare i frame.
/// </summary>
public static class Host
{
    public static void Start()
    {
        // Gli oggetti della scena precedente non sopravvivono all'apertura di "game".
        GameObject.All.ToList().ForEach(Object.Destroy);
        SceneManager.LoadScene("game");
        new GameObject().AddComponent<Camera>().gameObject.AddComponent<CameraController>();
        new GameObject().AddComponent<UIManager>();
        new GameObject().AddComponent<GameManager>();
        GameObject.All.ToList().ForEach(go => go.SendMessage("Start"));
    }

    // Un frame di 50 ms con il tasto premuto ("" per nessuno).
    public static void Frame(string key)
    {
        Input.inputString = key;
        Time.deltaTime = 0.05f;
        GameObject.All.ToList().ForEach(go => go.SendMessage("Update"));
    }
}
