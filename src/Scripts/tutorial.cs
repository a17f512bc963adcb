/*
 * Opening cutscene run as a small state machine. An enemy walks on from the right, four lines of
 * dialogue play, the enemy walks back off, and the "_tutorial" save flag is set so later visits
 * skip the scene. While the scene runs, Update returns false; it returns true once the scene is
 * done or skipped. Draw renders the enemy and the dialogue in its own sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Being;

namespace Being.Scripts
{
    public class tutorial : Script
    {
        enum State : int
        {
            None,
            WalkingOn,
            WalkingOff,
            Discussion,
        };

        /// <summary>
        /// Walking speed in pixels per update. Walking from x 1300 to 930 takes 370 / 1.25 = 296
        /// updates each way.
        /// </summary>
        const float ENEMY_SPEED = 1.25f;

        State state;
        Dialogue dialogue = new Dialogue();
        GrenadeGuy grenadeGuy;

        public override void Initialize(GameLevel gameLevel)
        {
            base.Initialize(gameLevel);

            // have we already played this level?
            if (BeingGlobals.saveGameData["_tutorial"])
            {
                state = State.None;
                return;
            }

            // set up the tutorial
            state = State.WalkingOn;
            // The enemy is never added to the level's actors; this script moves, animates and
            // draws it itself.
            grenadeGuy = new GrenadeGuy(null, BeingGlobals.ContentManager);
            grenadeGuy.Position = new Vector2(1300.0f, 620.0f);
            grenadeGuy.Velocity = new Vector2(-ENEMY_SPEED, 0.0f);
            grenadeGuy.FacingRight = false;
            grenadeGuy.PlayAnimation("Walking");
            dialogue.AddData("Being", "Zargon!  What are you doing here?");
            dialogue.AddData("Zargon", "I have captured your friends and stolen the magical star pieces.  Soon I will rule the galaxy!");
            dialogue.AddData("Being", "No!  I won't let you get away with this.");
            dialogue.AddData("Zargon", "No one can stop me now.  Ha ha ha!");
        }

        public override bool Update(GameTime gameTime)
        {
            if ( state == State.None )
                return true;

            switch (state)
            {
                case State.WalkingOn:
                    // Position is moved directly, so no gravity or collision applies during the
                    // scene.
                    grenadeGuy.Position += grenadeGuy.Velocity;
                    grenadeGuy.UpdateAnimation(gameTime);
                    // Starting at 1300 and stepping by -1.25, X reaches exactly 930 after 296
                    // updates.
                    if ( grenadeGuy.Position.X <= 930.0f )
                    {
                        grenadeGuy.Velocity = Vector2.Zero;
                        grenadeGuy.PlayAnimation("Idle");
                        state = State.Discussion;
                    }
                    break;
                case State.Discussion:
                    // update dialogue
                    if (!dialogue.Update(gameTime))
                    {
                        grenadeGuy.Velocity = new Vector2(ENEMY_SPEED, 0.0f);
                        grenadeGuy.FacingRight = true;
                        grenadeGuy.PlayAnimation("Walking");
                        state = State.WalkingOff;
                    }
                    break;
                case State.WalkingOff:
                    grenadeGuy.Position += grenadeGuy.Velocity;
                    grenadeGuy.UpdateAnimation(gameTime);
                    if ( grenadeGuy.Position.X >= 1300.0f )
                    {
                        grenadeGuy = null;
                        state = State.None;
                        // The player's input is reset and the flag saved only after the enemy is
                        // gone.
                        gameLevel.Player.ResetInput();
                        BeingGlobals.saveGameData["_tutorial"] = true;
                    }
                    break;
            }
            return false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn in None, which also keeps Draw from using the cleared enemy.
            if (state != State.None)
            {
                spriteBatch.Begin();
                grenadeGuy.Draw(spriteBatch);
                // Dialogue shows only during Discussion; the enemy is drawn in every active state.
                if (state == State.Discussion)
                {
                    dialogue.Draw(spriteBatch);
                }
                spriteBatch.End();
            }
        }
    }
}
