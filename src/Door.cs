using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// A door to another level; the player opens it by interacting (Player.Interact).
    /// </summary>
    public class Door : Actor
    {
        private string exitPoint;
        private bool locked;

        /// <summary>
        /// The level this door leads to.
        /// </summary>
        public string ExitPoint
        {
            get { return exitPoint; }
        }

        public bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }

        public Door(DoorData doorData, ContentManager content)
        {
            animations["Idle"] = new Animation();
            animations["Idle"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Idle"].frames = new Rectangle[1];
            animations["Idle"].frames[0] = new Rectangle(1, 400, 64, 96);
            animations["Idle"].loop = false;
            // There is one frame and no loop, so the long frame time never shows a change.
            animations["Idle"].millisecondsPerFrame = 10000;
            currentFrame = 0;
            currentAnimation = "Idle";
            animationTime = 0;

            // Starting at int.MinValue lets the first frame always win. With the single 64 x 96
            // frame the door is 64 wide and 96 high. With no frames the size would stay at
            // int.MinValue.
            int width = int.MinValue;
            int height = int.MinValue;
            foreach (KeyValuePair<string, Animation> animation in animations)
            {
                for (int i = 0; i < animation.Value.frames.Length; i++)
                {
                    width = Math.Max(animation.Value.frames[i].Width, width);
                    height = Math.Max(animation.Value.frames[i].Height, height);
                }
            }
            size.X = width;
            size.Y = height;

            // This is 0, where the lock, the friend and the enemies use 1.
            sortOrder = 0;
            exitPoint = doorData.ExitName;
        }

        public override void Update(GameTime gameTime, GameLevel level)
        {
        }

        /// <summary>
        /// The door never responds itself; the player handles touching it.
        /// </summary>
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            return false;
        }
    }
}
