/*
 * Pairs a value with a dirty flag: setting Value marks it updated until ResetUpdated clears it, so
 * a poller can react once.
 */
using System;

[Serializable]
public struct ValueWithTrigger<T>
{
    T m_Value;
    bool m_Updated;

    public ValueWithTrigger(T value, bool updated = false)
    {
        m_Value = value;
        m_Updated = updated;
    }

    public T Value
    {
        get => m_Value;
        set
        {
            m_Value = value;
            // The flag is raised even if the new value equals the old one.
            m_Updated = true;
        }
    }

    public bool Updated => m_Updated;
    
    public void ResetUpdated()
    {
        m_Updated = false;
    }
}
