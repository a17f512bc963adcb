using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// A friend of Being's that talks when the player interacts with it. Scripts place friends
    /// without level data.
    /// </summary>
    public class Friend : Actor
    {
        private Dialogue dialogue;

        public Dialogue Dialogue
        {
            get { return dialogue; }
            set { dialogue = value; }
        }

        public Friend(ContentManager content, int number)
        {
            // Each friend has its own frame, side by side on the sheet.
            animations["Idle"] = new Animation();
            animations["Idle"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Idle"].frames = new Rectangle[1];
            animations["Idle"].frames[0] = new Rectangle(171 + (number - 1) * 42, 400, 40, 50);
            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;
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

            collisionGroup = CollisionGroup.Group4;
            sortOrder = 1;
            name = "Friend" + number;
        }

        /// <summary>
        /// A friend has no level data to go back to, so a reset leaves it where it is.
        /// </summary>
        public override void Reset()
        {
        }

        public override void Update(GameTime gameTime, GameLevel level)
        {
        }

        /// <summary>
        /// The friend never responds itself; the player offers the interaction.
        /// </summary>
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            return false;
        }
    }
}
