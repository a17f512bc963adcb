using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    // *** Bee ***
    /// <summary>
    /// A flying enemy that patrols back and forth in the air, bobbing as it goes, and turns at
    /// walls. Touching it hurts the player (Player.HandleCollision(Bee)).
    /// </summary>
    public class Bee : Actor
    {
        /// <summary>
        /// Horizontal speed in pixels per update; the sign follows FacingRight.
        /// </summary>
        const float BEE_FLY_VELOCITY = 2.0f;
        /// <summary>
        /// How far either side of its start the bee flies before it turns.
        /// </summary>
        const float BEE_PATROL_DISTANCE = 128.0f;

        // *** Physics state classes ***
        private abstract class BeeState : State
        {
            protected Bee beeObject;

            public override void SetParent(object parentObject)
            {
                beeObject = (Bee)parentObject;
            }
        }

        // Flying physics state
        private class Flying : BeeState
        {
            float bobTime;

            public override string Execute(GameTime gameTime)
            {
                float startX = beeObject.beeData.Position.X;
                // Turns at walls and at either end of its patrol.
                if (beeObject.hitWall ||
                    (beeObject.FacingRight && beeObject.Position.X > startX + BEE_PATROL_DISTANCE) ||
                    (!beeObject.FacingRight && beeObject.Position.X < startX - BEE_PATROL_DISTANCE))
                {
                    beeObject.facingRight = !beeObject.facingRight;
                }
                beeObject.velocity.X = beeObject.FacingRight ? BEE_FLY_VELOCITY : -BEE_FLY_VELOCITY;

                // A slow up and down bob, about once a second.
                bobTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                beeObject.velocity.Y = (float)Math.Sin(bobTime * 6);

                return "Flying";
            }
        }

        // *** animation state classes ***
        private class FlyingAnimation : State
        {
            Bee beeActor;

            public override void SetParent(object parentObject)
            {
                beeActor = (Bee)parentObject;
            }

            public override void Enter()
            {
                beeActor.PlayAnimation("Flying");
            }

            public override string Execute(GameTime gameTime)
            {
                beeActor.UpdateAnimation(gameTime);
                return "Flying";
            }
        }

        private BeeData beeData;

        // constructor
        public Bee(BeeData beeData, ContentManager content)
        {
            this.beeData = beeData;

            animations["Flying"] = new Animation();
            animations["Flying"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Flying"].frames = new Rectangle[2];
            animations["Flying"].frames[0] = new Rectangle(1, 600, 40, 32);
            animations["Flying"].frames[1] = new Rectangle(43, 600, 40, 32);
            animations["Flying"].loop = true;
            animations["Flying"].millisecondsPerFrame = 100;

            currentFrame = 0;
            currentAnimation = "Flying";
            animationTime = 0;

            physicsStateMachine.RegisterState<Flying>("Flying");
            physicsStateMachine.CurrentState = "Flying";

            animationStateMachine.RegisterState<FlyingAnimation>("Flying");
            animationStateMachine.CurrentState = "Flying";

            int maxWidth = int.MinValue;
            int maxHeight = int.MinValue;
            foreach (KeyValuePair<string, Animation> kvp in animations)
            {
                for (int frame = 0; frame < kvp.Value.frames.Length; frame++)
                {
                    maxWidth = Math.Max(kvp.Value.frames[frame].Width, maxWidth);
                    maxHeight = Math.Max(kvp.Value.frames[frame].Height, maxHeight);
                }
            }
            size.X = maxWidth;
            size.Y = maxHeight;
            collisionInfo.Data = new Color[maxWidth * maxHeight];

            sortOrder = 1;
        }

        // called every frame from GameScreen
        public override void Update(GameTime gameTime, GameLevel level)
        {
            gameLevel = level;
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
