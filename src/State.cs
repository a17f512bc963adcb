/*
 * Base for a state run by FiniteStateMachine; Execute returns the name of the state to run next.
 */
using Microsoft.Xna.Framework;

namespace Being
{
    public abstract class State
    {
        public virtual void Enter() { }
        public abstract string Execute(GameTime gameTime);
        public virtual void Exit() { }
        public abstract void SetParent(object parentObject);
    }
}
