/*
 * Keeps this GameObject listed in GameState.Players from Start until it is destroyed, adding it
 * only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerRegister : MonoBehaviour
{
    private void Start()
    {
        if (!GameState.Players.Contains(gameObject))
        {
            GameState.Players.Add(gameObject);
        }
    }

    private void OnDestroy()
    {
        GameState.Players.Remove(gameObject);
    }
}
