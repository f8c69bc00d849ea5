/*
 * Pushes game state into on-screen widgets: the timer text, a score shown as two numbers joined by
 * a colon, and the settlement panel for a winning player. The score builder is created lazily and
 * reused across calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIControl : MonoBehaviour
{
    [Serializable]
    public struct SodaSlider
    {
        public Slider slider;
        public Image fgImage;
        public Image bgImage;
    }

    public SodaSlider[] sodaSliders;
    public TextMeshProUGUI timer;
    public TextMeshProUGUI score;
    public SettleUIController m_SettleUI;

    private StringBuilder m_ScoreSB;
    
    public void UpdateTimer(float newValue)
    {
        // The "F2" format keeps two decimals, so 12.345 shows as 12.35.
        timer.text = newValue.ToString("F2");
    }

    public void UpdateScore(int lhs, int rhs)
    {
        // Without a score text the call does nothing; the timer and settle methods have no such
        // check.
        if(score == null) 
            return;
        if(m_ScoreSB == null)
            m_ScoreSB = new StringBuilder();
        
        // Clearing first lets one builder serve every call; UpdateScore(3, 1) shows "3:1".
        m_ScoreSB.Clear();
        m_ScoreSB.Append(lhs.ToString());
        m_ScoreSB.Append(':');
        m_ScoreSB.Append(rhs.ToString());
        
        score.text = m_ScoreSB.ToString();
    }

    public void SetSettle(int winPlayer)
    {
        m_SettleUI.Show(winPlayer);
    }
}
