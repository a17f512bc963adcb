/*
 * Coin is an actor shown as one still frame from the shared sprite sheet. It is sized from its
 * largest frame and carries an index copied from its level data. Reset makes it inactive when the
 * saved flag for that index is set, and its Update and HandleCollision do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// A collectible coin.
    /// </summary>
    public class Coin : Actor
    {
        /// <summary>
        /// Index copied from CoinData; it also forms the save-data key, so index 3 reads "Coin3".
        /// </summary>
        int number;

        public int Number
        {
            get { return number; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Coin"/> class.
        /// </summary>
        /// <param name="coinData">The coin data.</param>
        /// <param name="content">The content manager.</param>
        public Coin(CoinData coinData, ContentManager content)
        {
            animations["Idle"] = new Animation();
            animations["Idle"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Idle"].frames = new Rectangle[1];
            animations["Idle"].frames[0] = new Rectangle(249, 46, 32, 30);

            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;

            currentFrame = 0;
            currentAnimation = "Idle";
            animationTime = 0;

            // Starting at int.MinValue lets the first frame's size win; the single 32 by 30 frame
            // gives a 32 by 30 actor.
            int width = int.MinValue;
            int height = int.MinValue;
            foreach (KeyValuePair<string, Animation> a in animations)
            {
                for (int i = 0; i < a.Value.frames.Length; ++i)
                {
                    width = Math.Max(a.Value.frames[i].Width, width);
                    height = Math.Max(a.Value.frames[i].Height, height);
                }
            }
            size.X = width;
            size.Y = height;
            // One color per pixel of that bounding size, 32 * 30 = 960 entries here.
            collisionInfo.Data = new Color[width * height];
            sortOrder = 1;

            isActive = true;
            number = coinData.Number;
        }

        public override void Reset()
        {
            base.Reset();
            // A set flag, which the ending screen counts as a collected coin, leaves the coin
            // inactive after the base reset.
            if (BeingGlobals.saveGameData["Coin" + number.ToString()])
                isActive = false;
        }

        /// <summary>
        /// Empty, so the coin stays where the level placed it.
        /// </summary>
        public override void Update(GameTime gameTime, GameLevel level)
        {
        }

        /// <summary>
        /// Returns false for every collision without changing any state.
        /// </summary>
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            return false;
        }
    }
}
