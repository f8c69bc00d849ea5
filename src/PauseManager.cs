/*
 * Keeps one static instance and toggles pause. stopGame flips the menu's active state and sets
 * timeScale to 0 when showing the menu, or 1 when hiding it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseManager : MonoBehaviour
{
    public static PauseManager m_Instance;
    public GameObject pausemenu;


    // Start is called before the first frame update
    void Start()
    {

    }

    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void stopGame()
    {
        // The state is read from the menu itself, so calling this twice restores the original
        // state.
        bool newActive = !pausemenu.activeSelf;

        if (newActive == true)
        {
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }

        pausemenu.SetActive(newActive);
    }
}
