using System;
using System.Reflection;
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// States of a component, each with optional handlers on it named after the state:
    /// "Pending_Enter" and "Pending_Exit". Changing to the current state does nothing.
    /// </summary>
    public class StateMachine<T> where T : struct
    {
        private const BindingFlags HandlerFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private MonoBehaviour m_component;
        private T m_state;

        public static StateMachine<T> Initialize(MonoBehaviour component, T startState)
        {
            var machine = new StateMachine<T>();
            machine.m_component = component;
            machine.m_state = startState;
            return machine;
        }

        public void ChangeState(T newState)
        {
            if (m_state.Equals(newState))
            {
                return;
            }
            CallHandler(m_state + "_Exit");
            m_state = newState;
            CallHandler(m_state + "_Enter");
        }

        private void CallHandler(string name)
        {
            MethodInfo handler = m_component.GetType().GetMethod(name, HandlerFlags, null, Type.EmptyTypes, null);
            if (handler != null)
            {
                handler.Invoke(m_component, null);
            }
        }
    }
}
