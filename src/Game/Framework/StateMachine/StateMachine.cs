/*
 * Generic finite-state machine owned by one T. Each SMUpdate runs the global state's Execute, then
 * the current state's Execute. ChangeState exits the old state, records it as previous and enters
 * the new one. HandleMessage offers a telegram to the current state before the global state.
 */
namespace MyStateMachine
{
    // 有限状态机: 当前状态, 上一个状态, 全局状态 (每帧都执行)
    public class StateMachine<T>
    {
        private T m_owner;
        private State<T> m_currState;
        private State<T> m_prevState;
        private State<T> m_globalState;

        public StateMachine(T owner)
        {
            m_owner = owner;
        }

        // 初始化用, 不调用 Enter
        public void SetCurrState(State<T> state)
        {
            m_currState = state;
        }

        public void SetGlobalState(State<T> state)
        {
            m_globalState = state;
        }

        public void SMUpdate()
        {
            if (m_globalState != null)
            {
                m_globalState.Execute(m_owner);
            }
            if (m_currState != null)
            {
                m_currState.Execute(m_owner);
            }
        }

        public void ChangeState(State<T> newState)
        {
            if (newState == null)
            {
                // A null target is ignored, so ChangeToPrevState before any change leaves the
                // machine as it is.
                return;
            }
            // Previous is recorded before the switch. After A to B, ChangeToPrevState returns to A
            // and records B as previous, so two calls toggle between them.
            m_prevState = m_currState;
            if (m_currState != null)
            {
                m_currState.Exit(m_owner);
            }
            m_currState = newState;
            m_currState.Enter(m_owner);
        }

        public void ChangeToPrevState()
        {
            ChangeState(m_prevState);
        }

        // 当前状态先处理, 未处理再交给全局状态
        public bool HandleMessage(Telegram telegram)
        {
            if (m_currState != null && m_currState.OnMessage(m_owner, telegram))
            {
                return true;
            }
            return m_globalState != null && m_globalState.OnMessage(m_owner, telegram);
        }
    }
}
