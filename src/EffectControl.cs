/*
 * Singleton that, in Awake, indexes each child Animator by the child's name. It plays an effect by
 * moving that animator to a position, setting its Z rotation and firing its trigger parameter. A
 * later instance destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectControl : MonoBehaviour
{
    private static readonly int m_TriggerAnimHash = Animator.StringToHash("trigger");

    private static EffectControl m_Instance;
    private Dictionary<string, Animator> m_Animators;

    public static EffectControl Instance
    {
        get
        {
            return m_Instance;
        }
    }

    private void Awake()
    {
        if (m_Instance != null && m_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        m_Instance = this;

        m_Animators = new Dictionary<string, Animator>();
        for(int i = 0; i < transform.childCount; ++i)
        {
            var child = transform.GetChild(i);
            if (child.TryGetComponent<Animator>(out var animator))
            {
                // Dictionary.Add throws if two children share a name, so effect child names must
                // be unique.
                m_Animators.Add(child.name, animator);
            }
        }
    }

    public void TriggerEffect(string effectName, Vector3 position, float rotation = 0f)
    {
        // Unknown effect names return quietly instead of throwing.
        if (!m_Animators.ContainsKey(effectName))
        {
            return;
        }

        var animator = m_Animators[effectName];
        animator.transform.position = position;
        animator.transform.eulerAngles = new Vector3(
            animator.transform.eulerAngles.x,
            animator.transform.eulerAngles.y,
            rotation);

        animator.SetTrigger(m_TriggerAnimHash);
    }
}
