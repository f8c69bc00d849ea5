/*
 * Holds the shared state for input selection. It reads control schemes and their binding paths
 * from the input action asset and maps a pressed control to one of those schemes. It collects the
 * devices the selectors detect and refreshes every registered selector's dropdown when one is
 * added. SaveData copies each selector's choice into a static list that the spawner reads later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

namespace PlayerInputSelector
{
    public class PlayerInputController : MonoBehaviour
    {
        /// <summary>
        /// Static, so it can be read without a reference to this component; it stays null until
        /// SaveData runs.
        /// </summary>
        static List<InputInstance> m_SelectedInputInstances;
        static PlayerInputController m_Instance;
        public static List<InputInstance> SelectedInputInstances => m_SelectedInputInstances;

        public static PlayerInputController Instance => m_Instance;

        Dictionary<string, HashSet<string>> m_InputSchemes;
        public Dictionary<string, HashSet<string>> InputSchemes => m_InputSchemes;

        HashSet<InputInstance> m_InputInstances;
        public HashSet<InputInstance> InputInstances => m_InputInstances;

        HashSet<PlayerInputSelector> m_Selectors;

        [SerializeField]
        InputActionAsset m_InputAction;

        void Awake()
        {
            // A second controller destroys its own GameObject. The first one stays as Instance,
            // and the second never loads schemes.
            if (m_Instance != null && m_Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            m_Instance = this;

            // 获取所有Scheme
            GetAllSchemes();
        }

        public void RegisterSelector(PlayerInputSelector selector)
        {
            if (m_Selectors == null)
            {
                m_Selectors = new HashSet<PlayerInputSelector>();
            }
            m_Selectors.Add(selector);
        }

        public void SaveData()
        {
            // The list is rebuilt on each call. If two selectors hold the same instance,
            // InputOptionSameException is thrown, and the static list keeps only the entries added
            // before the duplicate.
            m_SelectedInputInstances = new List<InputInstance>();
            foreach (PlayerInputSelector selector in m_Selectors)
            {
                if (m_SelectedInputInstances.Contains(selector.CurrentSelected))
                {
                    throw new InputOptionSameException();
                }

                m_SelectedInputInstances.Add(selector.CurrentSelected);
            }
        }

        // 获取某个Device对于的Scheme
        public string GetScheme(InputControl control)
        {
            // Returns the first scheme, in dictionary enumeration order, that has a binding path
            // matching the control; null means the control fits no known scheme.
            foreach (var scheme in InputSchemes)
            {
                foreach (string match in scheme.Value)
                {
                    if (InputControlPath.Matches(match, control))
                    {
                        return scheme.Key;
                    }
                }
            }

            return null;
        }

        public void AddInputInstance(InputInstance newInstance)
        {
            if (m_InputInstances == null)
            {
                m_InputInstances = new HashSet<InputInstance>();
            }

            // Because this is a HashSet, adding an instance that is already present changes
            // nothing, but every selector is still refreshed.
            m_InputInstances.Add(newInstance);
            foreach (var selector in m_Selectors)
            {
                selector.UpdateDropdownOptions();
            }
        }

        // Key: InputSchemeName Value: input paths
        void GetAllSchemes()
        {
            m_InputSchemes = new Dictionary<string, HashSet<string>>();
            // Only the asset's first action map is read. Groups "A;;B" put the effective path
            // under A and under B, skipping the empty middle piece, and a binding with empty
            // groups adds nothing.
            foreach (InputBinding binding in m_InputAction.actionMaps[0].bindings)
            {
                //binding.groups list of scheme，用';'分开
                foreach (string scheme in binding.groups.Split(';'))
                {
                    if (scheme.Length == 0)
                    {
                        continue;
                    }

                    if (!m_InputSchemes.Keys.Contains(scheme))
                    {
                        m_InputSchemes.Add(scheme, new HashSet<string>());
                    }

                    m_InputSchemes[scheme].Add(binding.effectivePath);
                }
            }
        }
    }
}
