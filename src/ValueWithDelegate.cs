/*
 * Wraps a value so that assigning Value calls onValueUpdated with it, while
 * UpdateValueWithoutNotifying stores it silently.
 */
using System;

[Serializable]
public struct ValueWithDelegate<T>
{
    public delegate void  ValueUpdated(T value);
    
    T m_Value;
    public ValueUpdated onValueUpdated;

    public ValueWithDelegate(T value, ValueUpdated onValueUpdated = null)
    {
        m_Value = value;
        this.onValueUpdated = onValueUpdated;
    }
    
    public T Value
    {
        get => m_Value;
        set
        {
            m_Value = value;
            // A null callback is skipped, and it fires even when the value is unchanged.
            onValueUpdated?.Invoke(m_Value);
        }
    }

    public void UpdateValueWithoutNotifying(T newValue)
    {
        m_Value = newValue;
    }
}
