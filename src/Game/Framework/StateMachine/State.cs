/*
 * Base state with empty Enter, Execute and Exit hooks; an OnMessage that returns false lets
 * StateMachine pass the telegram on to the global state.
 */
namespace MyStateMachine
{
    // 状态基类, 由 StateMachine<T> 驱动
    public class State<T>
    {
        public virtual void Enter(T entity)
        {
        }

        public virtual void Execute(T entity)
        {
        }

        public virtual void Exit(T entity)
        {
        }

        public virtual bool OnMessage(T entity, Telegram telegram)
        {
            return false;
        }
    }
}
