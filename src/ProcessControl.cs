/*
 * Runs a match as a singleton. It counts match time, keeps two players' scores and ends the round
 * when GameBoundary reports a player out. FixedUpdate adds to the timer while a match is going on.
 * Update sends the timer and scores to UIControl only when their ValueWithTrigger wrappers report
 * a change. OnPlayerLose credits the other player and shows the settlement screen. RestartGame
 * resets every registered player and starts the clock again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ProcessControl : MonoBehaviour
{
    private static ProcessControl m_Instance;
    public static ProcessControl Instance => m_Instance;

    GameBoundary m_GameBoundary;

    UIControl m_UI;

    [SerializeField]
    private ValueWithTrigger<float> m_Timer = new(0f, true);

    /// <summary>
    /// 当前对局所消耗时间
    /// </summary>
    public float Timer => m_Timer.Value;
    
    /// <summary>
    /// 对局是否正在进行
    /// </summary>
    private bool m_GameOnGoing;
    public bool GameOnGoing  => m_GameOnGoing;

    /// <summary>
    /// 玩家分数
    /// </summary>
    [SerializeField]
    private ValueWithTrigger<int[]> m_PlayerScores = new(new int[2], true);
    public int[] PlayerScores => m_PlayerScores.Value;
    
    private void Awake()
    {
        // A second instance destroys its own GameObject and skips all setup.
        if (m_Instance != null && m_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            m_Instance = this;
        }

        m_GameBoundary = GetComponent<GameBoundary>();

        m_UI = GameObject.FindAnyObjectByType<UIControl>();

        m_GameBoundary.OnPlayerOut.AddListener(OnPlayerLose);

        InitValues();
    }

    void FixedUpdate()
    {
        if (m_GameOnGoing)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step.
            m_Timer.Value += Time.deltaTime;
            
        }
    }

    void Update()
    {
        if (m_Timer.Updated)
        {
            m_UI.UpdateTimer(Timer);
            m_Timer.ResetUpdated();
        }

        if (m_PlayerScores.Updated)
        {
            UpdateScores();
        }
    }

    void OnPlayerLose(int lostPlayer)
    {
        // Only the first player out in a round scores; later reports are ignored until InitValues.
        if (!m_GameOnGoing) return;

        // Assumes players 0 and 1. For example, if player 0 goes out, player 1's score rises.
        m_PlayerScores.Value[1 - lostPlayer]++;
        
        m_UI.SetSettle(1 - lostPlayer);
        m_GameOnGoing = false;
    }

    public void UpdateScores()
    {
        m_UI.UpdateScore(PlayerScores[0], PlayerScores[1]);
    }

    public void RestartGame()
    {
        foreach (var player in GameState.Players)
        {
            player.GetComponent<PlayerController>().Restart();
        }

        // Resets the timer and the ongoing flag but keeps the scores.
        InitValues();
    }
    
    /// <summary>
    /// 初始化成员变量，应当act之前调用，至于act需不需要写依据参数和异常情况而定
    /// </summary>
    public void InitValues()
    {
        m_GameOnGoing = true;
        m_Timer.Value = 0f;
    }
}
