/*
 * Steps through the selectors in order: Start arms detection on the first one, and each Update
 * waits until the current selector has a selection, then moves on and arms the next.
 */
using UnityEngine;

namespace PlayerInputSelector
{
    public class PlayerInputAutoSelect : MonoBehaviour
    {
        public PlayerInputSelector[] selectors;
        public SubmitAndLoadScene submit;
        public string sceneName;
        public bool autoSubmit;
        // 被选中的
        [SerializeField]
        int m_CurrentSelectorIndex;

        void Start()
        {
            m_CurrentSelectorIndex = 0;
            selectors[0].OnDetect();
        }

        void Update()
        {
            if (selectors[m_CurrentSelectorIndex].CurrentSelected == null)
            {
                return;
            }
            // 下一个
            if (m_CurrentSelectorIndex >= selectors.Length - 1)
            {
                if (autoSubmit)
                {
                    // Once the last selector is filled, Update comes here on every later frame, so
                    // Submit is called again each frame while autoSubmit stays true.
                    submit.Submit(sceneName);
                }
                return;
            }
            m_CurrentSelectorIndex++;
            selectors[m_CurrentSelectorIndex].OnDetect();
        }
    }
}
