/*
 * Loads the GlobalSettings asset from Resources on first access and caches it; a missing asset
 * yields null.
 */
using UnityEngine;

public static class GlobalSettings
{
    static GlobalSettingsSO m_SO;
    public static GlobalSettingsSO SO
    {
        get
        {
            if(m_SO == null)
            {
                m_SO = Resources.Load<GlobalSettingsSO>("GlobalSettings");
            }
            return m_SO;
        }
    }
}
