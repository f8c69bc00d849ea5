// Stand-in for Unity's Animator and StateMachineBehaviour. No controller asset exists here: the start gives
// each animator its states. A state is entered when its trigger is set (using it up) or its bool turns true,
// lasts a set time in scaled time, calls its behaviours and keeps one child object active while it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Empty here, so behaviours receive no state hash, length or time, which Unity's
    /// AnimatorStateInfo carries.
    /// </summary>
    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        public class State
        {
            public string name;
            public int parameter;
            public float duration;
            public GameObject active;
            public Type[] behaviours;
            internal bool m_WasOn;
            internal StateMachineBehaviour[] m_Instances;
        }

        [SerializeField]
        List<State> m_States = new List<State>();
        readonly Dictionary<int, float> m_Values = new Dictionary<int, float>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();
        State m_Current;
        float m_Timer;

        public string currentState => m_Current?.name;

        /// <summary>
        /// Unity's StringToHash gives the same id for a name in every run; string.GetHashCode on
        /// .NET Core can change between runs, so these ids hold only within one run.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();

        /// <summary>
        /// Behaviours are given as types: each animator makes its own instances, as Unity does.
        /// </summary>
        public void AddState(string name, string parameter, float duration, GameObject active, params Type[] behaviours)
        {
            m_States.Add(new State { name = name, parameter = StringToHash(parameter), duration = duration, active = active, behaviours = behaviours });
        }

        public void SetFloat(int id, float value) => m_Values[id] = value;

        public void SetInteger(int id, int value) => m_Values[id] = value;

        public void SetBool(int id, bool value) => m_Values[id] = value ? 1 : 0;

        public void SetTrigger(int id) => m_Triggers.Add(id);

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        internal void Step()
        {
            if (!enabled)
            {
                return;
            }
            foreach (var state in m_States)
            {
                bool on = m_Values.TryGetValue(state.parameter, out float value) && value > 0;
                bool entered = m_Triggers.Remove(state.parameter) || on && !state.m_WasOn;
                state.m_WasOn = on;
                if (entered)
                {
                    Enter(state);
                }
            }
            if (m_Current != null && (m_Timer -= Time.deltaTime) <= 0)
            {
                Exit();
            }
        }

        void Enter(State state)
        {
            if (m_Current != null)
            {
                Exit();
            }
            m_Current = state;
            m_Timer = state.duration;
            state.active?.SetActive(true);
            state.m_Instances ??= Array.ConvertAll(state.behaviours, type => (StateMachineBehaviour)Activator.CreateInstance(type));
            Engine.Played.Add($"{name} {state.name} at {(Vector2)transform.position}");
            foreach (var behaviour in state.m_Instances)
            {
                behaviour.OnStateEnter(this, default, 0);
            }
        }

        void Exit()
        {
            var state = m_Current;
            m_Current = null;
            state.active?.SetActive(false);
            foreach (var behaviour in state.m_Instances)
            {
                behaviour.OnStateExit(this, default, 0);
            }
        }
    }
}
