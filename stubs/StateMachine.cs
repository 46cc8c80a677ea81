// Stand-in for MonsterLove's StateMachine: on a change it calls the component's <State>_Exit and
// <State>_Enter, and every frame its <State>_Update, through a runner added to the component's object.
using System;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> where T : struct, Enum
    {
        readonly MonoBehaviour component;
        bool hasState;

        public T State { get; private set; }

        StateMachine(MonoBehaviour component)
        {
            this.component = component;
        }

        public static StateMachine<T> Initialize(MonoBehaviour component)
        {
            var fsm = new StateMachine<T>(component);
            component.gameObject.AddComponent<StateMachineRunner>().update = fsm.Update;
            return fsm;
        }

        public void ChangeState(T state)
        {
            if (hasState)
            {
                Engine.Send(component, State + "_Exit");
            }
            hasState = true;
            State = state;
            Engine.Send(component, state + "_Enter");
        }

        void Update()
        {
            if (hasState && component.enabled)
            {
                Engine.Send(component, State + "_Update");
            }
        }
    }

    public class StateMachineRunner : MonoBehaviour
    {
        internal Action update;

        void Update()
        {
            update?.Invoke();
        }
    }
}
