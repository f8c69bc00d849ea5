/*
 * Process-wide player list, created lazily on first read so Players never returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameState
{
    static List<GameObject> m_Players;
    public static List<GameObject> Players
    { 
        get
        {
            if(m_Players == null)
            {
                m_Players = new List<GameObject>();
            }
            return m_Players;
        }
    }
}
