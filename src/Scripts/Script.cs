/*
 * Base for per-level scripts. Initialize stores the level, and subclasses override the hooks; by
 * default a death resets the level and Update returns true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Being.Scripts
{
    public abstract class Script
    {
        protected GameLevel gameLevel;

        public virtual void Initialize(GameLevel gameLevel)
        {
            this.gameLevel = gameLevel;
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnDeath()
        {
            gameLevel.ResetLevel();
        }

        public virtual bool Update(GameTime gameTime)
        {
            return true;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }
    }
}
