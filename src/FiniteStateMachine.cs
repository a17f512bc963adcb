/*
 * Runs a string-keyed state machine. Each Update runs the current state's Execute and switches to
 * the name it returns, calling Exit on the old state and Enter on the new one.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Being
{
    public class FiniteStateMachine
    {
        public string CurrentState
        {
            get { return m_current; }
            set { SetState(value); }
        }

        protected string m_current = "";
        protected object m_parentObject;
        protected Dictionary<string, State> m_states = new Dictionary<string, State>();

        public FiniteStateMachine(object parentObject)
        {
            m_parentObject = parentObject;
        }

        public void RegisterState<T>(string name) where T : State, new()
        {
            // Re-registering a name with the same state type keeps the existing instance; a
            // different type replaces it with a fresh one.
            if(m_states.ContainsKey(name) && m_states[name].GetType().Equals(typeof(T)))
                return;

            m_states[name] = new T();
            m_states[name].SetParent(m_parentObject);
        }

        public void Update(GameTime gameTime)
        {
            // CurrentState must name a registered state before the first Update, because the empty
            // starting name has no entry.
            string next = m_states[m_current].Execute(gameTime);
            SetState(next);
        }

        protected void SetState(string next)
        {
            if (m_current == next)
                return;

            if (m_current != "")
                m_states[m_current].Exit();

            m_states[next].Enter();
            m_current = next;
        }
    }
}
