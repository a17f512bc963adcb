using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// An enemy that walks like a hound, turning at walls and ledges, and stops to throw grenades
    /// like a plantman when the player is near, in front and in sight.
    /// </summary>
    public class GrenadeGuy : Actor
    {
        const float GRENADEGUY_WALK_VELOCITY = 1.25f;
        const float GRENADEGUY_TERMINAL_VELOCITY = 25.0f;
        /// <summary>
        /// Bounds flags for the sight-line ray test, so any blocking tile counts.
        /// </summary>
        const int COLLISION_ALL = 15;

        /// <summary>
        /// This is set by the physics states and read by the animation states. Update runs physics
        /// first, so both see it in the same frame.
        /// </summary>
        bool throwing;

        // A fixed pool of three grenades, reused as they come back.
        List<Grenade> grenades = new List<Grenade>();

        #region GrenadeGuy States
        abstract class GrenadeGuyState : State
        {
            protected GrenadeGuy grenadeGuyObject;

            public override void SetParent(object parentObject)
            {
                grenadeGuyObject = (GrenadeGuy)parentObject;
            }
        }

        class OnGround : GrenadeGuyState
        {
            public override string Execute(GameTime gameTime)
            {
                GrenadeGuy guy = grenadeGuyObject;
                if (!guy.onGround)
                    return "InAir";

                // turn around at walls and where the ground ends
                if (guy.hitWall || !guy.gameLevel.TestBounds(new Vector2(guy.Position.X, guy.Position.Y + guy.Size.Y / 2 + 10), Bounds.Top))
                    guy.facingRight = !guy.facingRight;
                // The turn test just above probes a point half the height plus 10 below Position.
                // X is set every frame, so a turn takes effect at once.
                guy.velocity.X = guy.facingRight ? GRENADEGUY_WALK_VELOCITY : -GRENADEGUY_WALK_VELOCITY;

                //throw when the player is near, in front and in sight
                Vector2 playerPosition = guy.gameLevel.Player.Position;
                // The limits are 160 vertically and 320 horizontally. The facing test uses the
                // facing after any turn this frame. GetGrenade is last, so the pool is only
                // scanned once every other test has passed.
                if (Math.Abs(guy.Position.Y - playerPosition.Y) < 160
                 && Math.Abs(guy.Position.X - playerPosition.X) < 320
                 && ((guy.facingRight && guy.Position.X <= playerPosition.X) || (!guy.facingRight && guy.Position.X >= playerPosition.X))
                 && !guy.gameLevel.TestRay(guy.Position, playerPosition, (Bounds)COLLISION_ALL)
                 && guy.GetGrenade() != null)
                {
                    return "ThrowGrenade";
                }

                return "OnGround";
            }
        }

        class InAir : GrenadeGuyState
        {
            public override string Execute(GameTime gameTime)
            {
                // Nothing is changed in the air, so velocity.X keeps its value from the ground
                // until landing.
                return grenadeGuyObject.onGround ? "OnGround" : "InAir";
            }
        }

        /// <summary>
        /// Stands still for one second and releases a grenade at 30% of it.
        /// </summary>
        class ThrowGrenade : GrenadeGuyState
        {
            float position;
            bool haveThrown;

            public override void Enter()
            {
                // Enter runs on every throw, so the timer and the thrown flag start fresh each
                // time. Only X is zeroed, and gravity still acts on Y.
                position = 0;
                haveThrown = false;
                grenadeGuyObject.velocity.X = 0;
                grenadeGuyObject.throwing = true;
            }

            public override string Execute(GameTime gameTime)
            {
                GrenadeGuy guy = grenadeGuyObject;
                // This is progress in seconds, e.g. a 16.7 ms frame adds about 0.0167.
                position += (float)(gameTime.ElapsedGameTime.TotalMilliseconds / 1000);
                if (position >= 0.3f && !haveThrown)
                {
                    // OnGround only starts a throw with a grenade free, and only this guy uses
                    // his pool.
                    Grenade grenade = guy.GetGrenade();
                    // The grenade is released 5 units above Position, moving 5 up and 5 toward the
                    // facing side.
                    grenade.Throw(guy.Position - new Vector2(0, 5),
                                  guy.facingRight ? new Vector2(5, -5) : new Vector2(-5, -5));
                    // It is queued in NewActors rather than added to the actor list during this
                    // update.
                    guy.gameLevel.NewActors.Add(grenade);
                    // This keeps the throw to one release, since position stays at or above 0.3 on
                    // later frames.
                    haveThrown = true;
                }

                // After one second, OnGround sets the walk velocity again on its next run.
                if (position >= 1f)
                {
                    guy.throwing = false;
                    return "OnGround";
                }
                return "ThrowGrenade";
            }
        }
        #endregion

        #region GrenadeGuy Animation States
        abstract class GrenadeGuyAnimationState : State
        {
            protected GrenadeGuy grenadeGuyActor;

            public override void SetParent(object parentObject)
            {
                grenadeGuyActor = (GrenadeGuy)parentObject;
            }
        }

        class Walking : GrenadeGuyAnimationState
        {
            public override void Enter()
            {
                grenadeGuyActor.PlayAnimation("Walking");
            }

            public override string Execute(GameTime gameTime)
            {
                grenadeGuyActor.UpdateAnimation(gameTime);
                // This follows the throwing flag, which Update has already refreshed from the
                // physics states this frame.
                return grenadeGuyActor.throwing ? "Idle" : "Walking";
            }
        }

        class Idle : GrenadeGuyAnimationState
        {
            public override void Enter()
            {
                grenadeGuyActor.PlayAnimation("Idle");
            }

            public override string Execute(GameTime gameTime)
            {
                grenadeGuyActor.UpdateAnimation(gameTime);
                return grenadeGuyActor.throwing ? "Idle" : "Walking";
            }
        }
        #endregion

        /// <summary>
        /// The tutorial makes one with no data, to walk it on and off by itself.
        /// </summary>
        public GrenadeGuy(GrenadeGuyData grenadeGuyData, ContentManager content)
        {
            // The pool is built once here and is reused for the actor's whole life.
            for (int i = 0; i < 3; i++)
                grenades.Add(new Grenade(content));

            Texture2D texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Walking"] = new Animation();
            animations["Walking"].texture = texture;
            animations["Walking"].frames = new Rectangle[2];
            animations["Walking"].frames[0] = new Rectangle(1, 640, 54, 40);
            // The frames are 54 and 58 wide, so the size below is 58 x 40.
            animations["Walking"].frames[1] = new Rectangle(57, 640, 58, 40);
            animations["Walking"].loop = true;
            animations["Walking"].millisecondsPerFrame = 250;

            animations["Idle"] = new Animation();
            animations["Idle"].texture = texture;
            animations["Idle"].frames = new Rectangle[1];
            // Idle reuses the first walking frame.
            animations["Idle"].frames[0] = new Rectangle(1, 640, 54, 40);
            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;

            currentFrame = 0;
            currentAnimation = "Walking";
            animationTime = 0;

            physicsStateMachine.RegisterState<OnGround>("OnGround");
            physicsStateMachine.RegisterState<InAir>("InAir");
            physicsStateMachine.RegisterState<ThrowGrenade>("ThrowGrenade");
            // Starting state names must match the names registered above.
            physicsStateMachine.CurrentState = "OnGround";

            animationStateMachine.RegisterState<Walking>("Walking");
            animationStateMachine.RegisterState<Idle>("Idle");
            animationStateMachine.CurrentState = "Walking";

            int width = int.MinValue;
            int height = int.MinValue;
            foreach (KeyValuePair<string, Animation> pair in animations)
            {
                for (int i = 0; i < pair.Value.frames.Length; i++)
                {
                    width = Math.Max(pair.Value.frames[i].Width, width);
                    height = Math.Max(pair.Value.frames[i].Height, height);
                }
            }
            size.X = width;
            size.Y = height;
            // There is one entry per pixel of the largest frame: 58 * 40 = 2320.
            collisionInfo.Data = new Color[width * height];
            sortOrder = 1;
        }

        /// <summary>
        /// Retrieve an unfired grenade, or null while all three are out.
        /// </summary>
        public Grenade GetGrenade()
        {
            // This returns the first inactive grenade in list order.
            foreach (Grenade grenade in grenades)
            {
                if (!grenade.IsActive)
                    return grenade;
            }
            return null;
        }

        public override void Update(GameTime gameTime, GameLevel level)
        {
            // The states read gameLevel, so it must be stored before the machines run. It is unset
            // before the first Update.
            gameLevel = level;

            velocity.Y += level.Gravity;
            // Gravity builds up every frame, so the fall speed is capped at 25.
            if (velocity.Y > GRENADEGUY_TERMINAL_VELOCITY)
                velocity.Y = GRENADEGUY_TERMINAL_VELOCITY;

            physicsStateMachine.Update(gameTime);
            animationStateMachine.Update(gameTime);
        }

        /// <summary>
        /// Lets every collision through; the player decides the damage.
        /// </summary>
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            return true;
        }
    }
}
