/*
 * Invokes OnRestart on every frame that the left mouse button is held down, so one long press
 * fires it many times.
 */
using UnityEngine;
using UnityEngine.Events;

public class ClickToRestart : MonoBehaviour
{
    public UnityEvent OnRestart;
    
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            OnRestart?.Invoke();
        }
    }
}
