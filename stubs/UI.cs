// Stand-in for Unity's UI (UnityEngine.UI) and TextMesh Pro (TMPro): the widgets hold the values the scripts
// set, and the start prints them as the screen. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1;
        float m_Value;

        /// <summary>
        /// Kept between minValue and maxValue.
        /// </summary>
        public float value
        {
            get => m_Value;
            set => m_Value = System.Math.Clamp(value, minValue, maxValue);
        }
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class RawImage : MonoBehaviour
    {
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick;
        public bool interactable = true;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : UnityEngine.MonoBehaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;
    }
}
