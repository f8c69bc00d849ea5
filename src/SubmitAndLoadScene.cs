/*
 * Saves the players' input choices through PlayerInputController and then loads the named scene.
 * Nothing happens if no controller instance exists or if SaveData throws InputOptionSameException.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SubmitAndLoadScene : MonoBehaviour
{
    public void Submit(string targetSceneName)
    {
        if (PlayerInputSelector.PlayerInputController.Instance == null)
        {
            return;
        }
        
        try
        {
            PlayerInputSelector.PlayerInputController.Instance.SaveData();
        }
        catch (InputOptionSameException)
        {
            return;
        }
        
        SceneManager.LoadScene(targetSceneName);
    }


}
