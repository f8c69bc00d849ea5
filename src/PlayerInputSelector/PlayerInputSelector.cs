/*
 * Drives one player's device picker. Pressing its button or calling OnDetect arms detection, and
 * the next non-mouse press whose control matches a known scheme becomes this selector's choice.
 * That choice is wrapped with its device, scheme and label and shown in the dropdown. It is then
 * handed to the shared controller, which makes every selector rebuild its options from the shared
 * set.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace PlayerInputSelector
{
    public class PlayerInputSelector : MonoBehaviour
    {
        [SerializeField]
        private TMP_Dropdown m_Dropdown;
        [SerializeField]
        private Button m_DetectButton;
        // 检测按键枚举信息
        [SerializeField]
        bool m_IsDetecting;
        private PlayerInputController m_Controller => PlayerInputController.Instance;

        private InputInstance m_CurrentSelected;

        private IDisposable m_AnyButtonPressSubscription;

        public InputInstance CurrentSelected => m_CurrentSelected;

        void Awake()
        {
            if (m_Dropdown == null)
            {
                m_Dropdown = GetComponentInChildren<TMP_Dropdown>();
            }

            if (m_DetectButton == null)
            {
                m_DetectButton = GetComponentInChildren<Button>();
            }

            // 连接信号
            m_DetectButton.onClick.AddListener(OnDetect);

            // 清空dropdown
            m_Dropdown.options.Clear();

            // 订阅一个任意设备按下的事件，同时这是个秘密委托，别忘了在离开场景的时候取消订阅。
            m_AnyButtonPressSubscription = InputSystem.onAnyButtonPress.Call(OnAnyButtonPress);
        }

        /// <summary>
        /// Registration waits until Start because the controller's Instance is assigned in the
        /// controller's own Awake, which may run after this one.
        /// </summary>
        void Start()
        {
            // 向总和管理注册自己以方便
            m_Controller.RegisterSelector(this);
        }

        void OnDestroy()
        {
            // Disposing the subscription stops button presses from reaching a destroyed selector.
            m_AnyButtonPressSubscription?.Dispose();
        }

        // 这个方法只在有了新的动作时被调用。
        void OnAnyButtonPress(InputControl control)
        {
            // 鼠标不会被判定
            if (!m_IsDetecting || control.device is Mouse)
            {
                // Every selector receives every press, so only an armed selector acts; mouse
                // devices are ignored.
                return;
            }

            // 获取scheme
            string foundScheme = m_Controller.GetScheme(control);
            if (foundScheme == null)
            {
                // A control that matches no scheme leaves detection armed, so the player can press
                // another button.
                return;
            }

            // 开启按键交互并不再监听按键
            m_DetectButton.interactable = true;
            m_IsDetecting = false;
            InputInstance instance = new InputInstance()
            {
                inputDevice = control.device,
                inputScheme = foundScheme
            };

            // 如果是键盘的话显示对应的Scheme
            if (control.device is Keyboard)
            {
                // Several keyboard schemes can share one keyboard device, so the label adds the
                // scheme name with "Keyboard" removed; scheme "KeyboardLeft" on a device shown as
                // "Keyboard" gives "Keyboard, Left".
                instance.text = control.device.displayName + ", " + foundScheme.Replace("Keyboard", "");
            }
            else
            {
                instance.text = control.device.displayName;
            }
            
            // Set before UpdateDropdownIndex, which looks for this instance, and before
            // AddInputInstance, which rebuilds every selector's options and reapplies each
            // selector's own choice.
            m_CurrentSelected = instance;
            // 更新选定的key到下拉列表上并显示。
            UpdateDropdownIndex();

            m_Controller.AddInputInstance(
                instance
            );
        }

        // 更新DropDown的选项
        public void UpdateDropdownOptions()
        {
            // Reset to -1 first, so a selector whose choice is not in the set is left with no
            // index selected.
            m_Dropdown.value = -1;
            if (m_Controller.InputInstances == null)
            {
                return;
            }
            m_Dropdown.options.Clear();
            foreach (var instance in m_Controller.InputInstances)
            {
                m_Dropdown.options.Add(instance);
            }
            UpdateDropdownIndex();
        }

        public void UpdateDropdownIndex()
        {
            if (m_Controller.InputInstances == null)
            {
                return;
            }
            // Positions follow the HashSet's enumeration order, the same order
            // UpdateDropdownOptions added the options in, as long as the set has not changed
            // since.
            int index = 0;

            // 如果当前Instance被选中了
            foreach (var instance in m_Controller.InputInstances)
            {
                if (instance == m_CurrentSelected)
                {
                    m_Dropdown.value = index;
                }
                index++;
            }
        }

        public void OnDetect()
        {
            m_IsDetecting = true;
            // The button stays disabled until a matching press arrives in OnAnyButtonPress.
            m_DetectButton.interactable = false;
        }
    }
}
