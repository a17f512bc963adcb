using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// A lock that blocks the way until the player brings a key of its colour; it then opens and
    /// is gone until the level is reset.
    /// </summary>
    public class Lock : Actor
    {
        private int color;
        private bool unlocking;

        /// <summary>
        /// 0 red, 1 green, any other value blue, as for keys.
        /// </summary>
        public int Color
        {
            get { return color; }
        }

        public bool Unlocking
        {
            get { return unlocking; }
        }

        public Lock(LockData lockData, ContentManager content)
        {
            color = lockData.Color;
            // Red, green and blue locks sit side by side on the sheet.
            int column = (color == 0 || color == 1) ? color : 2;
            Texture2D texture = content.Load<Texture2D>("Graphics/sprites");

            animations["Idle"] = new Animation();
            animations["Idle"].texture = texture;
            animations["Idle"].frames = new Rectangle[1];
            animations["Idle"].frames[0] = new Rectangle(67 + column * 34, 400, 32, 64);
            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;

            animations["Unlocking"] = new Animation();
            animations["Unlocking"].texture = texture;
            animations["Unlocking"].frames = new Rectangle[3];
            animations["Unlocking"].frames[0] = new Rectangle(67 + column * 34, 400, 32, 64);
            animations["Unlocking"].frames[1] = new Rectangle(67 + column * 34, 466, 32, 64);
            animations["Unlocking"].frames[2] = new Rectangle(67 + column * 34, 532, 32, 64);
            animations["Unlocking"].loop = false;
            animations["Unlocking"].millisecondsPerFrame = 150;

            currentFrame = 0;
            currentAnimation = "Idle";
            animationTime = 0;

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
            collisionInfo.Data = new Color[width * height];

            sortOrder = 1;
        }

        /// <summary>
        /// Starts opening; the lock is gone once the opening animation ends.
        /// </summary>
        public void Unlock()
        {
            unlocking = true;
            PlayAnimation("Unlocking");
        }

        public override void Reset()
        {
            base.Reset();
            unlocking = false;
            PlayAnimation("Idle");
        }

        public override void Update(GameTime gameTime, GameLevel level)
        {
            if (unlocking && UpdateAnimation(gameTime))
            {
                unlocking = false;
                isActive = false;
            }
        }

        /// <summary>
        /// The lock never responds itself; the player is blocked or opens it.
        /// </summary>
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            return false;
        }
    }
}
