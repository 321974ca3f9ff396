using UnityEngine;

/// <summary>
/// Barra dei punti vita del player.
/// </summary>
public class HPBar : MonoBehaviour
{
    public void UpdateHP()
    {
        Player player = GameManager.Instance.Player;
        Debug.Log("HP " + player.HP + "/" + player.MaxHP);
    }
}
