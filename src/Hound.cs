using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Being
{
    // *** Hound ***
    public class Hound : Actor
    {
        /// <summary>
        /// Horizontal speed in pixels per update while walking; the sign follows FacingRight.
        /// </summary>
        const float HOUND_WALK_VELOCITY = 1.5f;
        /// <summary>
        /// Caps the fall speed so gravity added each update can't grow velocity.Y without bound.
        /// </summary>
        const float HOUND_TERMINAL_VELOCITY = 25.0f;

        // *** Physics state classes ***
        // abstract base class HoundState
        private abstract class HoundState : State
        {
            protected Hound houndObject;
            // set the parent object
            public override void SetParent(object parentObject)
            {
                // The state machine hands over its owner as an object, so the cast throws if a
                // state is registered on something other than a Hound.
                houndObject = (Hound)parentObject;
            }
        }
        // OnGround physics state
        private class OnGround : HoundState
        {
            // called when this state is entered
            public override void Enter()
            {
            }
            // called every frame when this is the active state
            public override string Execute(GameTime gameTime)
            {
                // check to see if we're on the ground
                if (!houndObject.onGround)
                    return "InAir";

                // turn around at walls and where the ground ends
                if (houndObject.hitWall || !houndObject.gameLevel.TestBounds(new Vector2(houndObject.Position.X, houndObject.Position.Y + houndObject.Size.Y / 2 + 10), Bounds.Top))
                {
                    // Flips every update while the test holds, so a hound stuck against a wall or
                    // at a ledge with no room to move can turn back and forth each frame.
                    houndObject.facingRight = !houndObject.FacingRight;
                }
                // Speed is set again every update rather than kept, so a knockback or push on X
                // only lasts until the next OnGround pass.
                if (houndObject.FacingRight)
                    houndObject.velocity.X = HOUND_WALK_VELOCITY;
                else
                    houndObject.velocity.X = -HOUND_WALK_VELOCITY;

                // Returning the own name keeps this state active; any other name switches the
                // machine to that registered state.
                return "OnGround";
            }
        }
        // InAir physics state
        private class InAir : HoundState
        {
            // called every frame when this is the active state
            public override string Execute(GameTime gameTime)
            {
                // check to see if we're on the ground
                if (houndObject.onGround)
                    return "OnGround";

                // No horizontal control in the air, so the hound keeps whatever X velocity it had
                // when it left the ground.
                return "InAir";
            }
        }

        // *** animation state classes ***
        // abstract base class HoundAnimationState
        abstract private class HoundAnimationState : State
        {
            protected Hound houndActor;
            // set the parent to this actor
            public override void SetParent(object parentObject)
            {
                houndActor = (Hound)parentObject;
            }
            // called every frame when this is the active state
            public override string Execute(GameTime gameTime)
            {
                // update the animation
                houndActor.UpdateAnimation(gameTime);

                // Every animation state falls back to "Walking", so a new animation state must
                // override Execute to stay active.
                return "Walking";
            }
        }
        // walking state
        private class Walking : HoundAnimationState
        {
            // called when this state is entered
            public override void Enter()
            {
                // Resets playback speed in case another state changed it before switching back to
                // walking.
                houndActor.animationScale = 1.0f;
                houndActor.PlayAnimation("Walking");
            }
            // called every frame when this is the active state
            public override string Execute(GameTime gameTime)
            {
                return base.Execute(gameTime);
            }
        }

        // constructor
        public Hound(HoundData houndData, ContentManager content)
        {
            animations["Walking"] = new Animation();
            animations["Walking"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Walking"].frames = new Rectangle[2];
            animations["Walking"].frames[0] = new Rectangle(296, 1, 58, 38);
            animations["Walking"].frames[1] = new Rectangle(356, 1, 56, 38);
            animations["Walking"].loop = true;
            animations["Walking"].millisecondsPerFrame = 250;

            currentFrame = 0;
            currentAnimation = "Walking";
            animationTime = 0;

            physicsStateMachine.RegisterState<OnGround>("OnGround");
            physicsStateMachine.RegisterState<InAir>("InAir");
            physicsStateMachine.CurrentState = "OnGround";

            animationStateMachine.RegisterState<Walking>("Walking");
            animationStateMachine.CurrentState = "Walking";

            // Size is the largest frame of all animations, so the collision box and pixel buffer
            // fit every frame; with frames 58x38 and 56x38 this gives 58x38.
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
            // Pixel buffer for the collision test, one Color per pixel of the maximum frame size,
            // filled elsewhere.
            collisionInfo.Data = new Color[maxWidth * maxHeight];

            sortOrder = 1;
        }

        // called every frame from GameScreen
        public override void Update(GameTime gameTime, GameLevel level)
        {
            // update state machines
            gameLevel = level;

            // Gravity is applied before the state machines run, so OnGround and InAir see this
            // frame's velocity.
            velocity.Y += level.Gravity;
            if (velocity.Y > HOUND_TERMINAL_VELOCITY)
                velocity.Y = HOUND_TERMINAL_VELOCITY;

            physicsStateMachine.Update(gameTime);
            // Physics runs before animation so the animation state sees the facing already set for
            // this frame.
            animationStateMachine.Update(gameTime);
        }

        // called if the object collided with another object in the game
        // returns true if the collision can be allowed, otherwise false
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            // Lets every collision through, so blocking or damage must be decided by the other
            // actor.
            return true;
        }
    }

}
