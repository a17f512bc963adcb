/*
 * A stationary pickup actor whose sprite frame depends on its data's Type: 0 selects one frame and
 * any other value another. It never moves or handles collisions itself, and Reset hides it when
 * the save data already marks its type as taken.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    public class Powerup : Actor
    {
        private int type;

        public int Type
        {
            get { return type; }
            set { type = value; }
        }

        public Powerup(PowerupData powerupData, ContentManager content)
        {
            animations["Idle"] = new Animation();
            animations["Idle"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Idle"].frames = new Rectangle[1];
            if (powerupData.Type == 0)
            {
                animations["Idle"].frames[0] = new Rectangle(116, 112, 32, 40);
            }
            else
            {
                animations["Idle"].frames[0] = new Rectangle(150, 112, 34, 16);
            }
            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;

            currentFrame = 0;
            currentAnimation = "Idle";
            animationTime = 0;

            // Size comes from the largest frame: 32x40 for type 0 and 34x16 otherwise.
            int width = int.MinValue;
            int height = int.MinValue;

            foreach (KeyValuePair<string, Animation> animation in animations)
            {
                for (int i = 0; i < animation.Value.frames.Length; i++)
                {
                    width = System.Math.Max(animation.Value.frames[i].Width, width);
                    height = System.Math.Max(animation.Value.frames[i].Height, height);
                }
            }

            size.X = width;
            size.Y = height;

            collisionInfo.Data = new Color[width * height];

            sortOrder = 1;

            type = powerupData.Type;

            // Active from construction; Reset may turn it off.
            isActive = true;
        }

        public override void Update(GameTime gameTime, GameLevel level)
        {
            
        }

        public override void Reset()
        {
            base.Reset();

            // The save key is "PowerUp" followed by the type, so type 1 reads "PowerUp1". This
            // check comes after base.Reset, so it decides isActive last.
            if (BeingGlobals.saveGameData["PowerUp" + type] == true)
            {
                isActive = false;
            }
        }

        /// <summary>
        /// Returning false lets the other actor in the pair respond with the push vector negated,
        /// if that actor's mask includes this actor's group.
        /// </summary>
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            return false;
        }
    }
}
