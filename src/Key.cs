/*
 * A stationary key whose sprite depends on keyData.Color. The value 0 or 1 picks the first or
 * second 25 by 48 frame, and any other value picks the third. Update does nothing, HandleCollision
 * refuses every collision, and the color number stays readable through the Color property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    // *** Key ***
    public class Key : Actor
    {
        // constructor
        public Key(KeyData keyData, ContentManager content)
        {
            animations["Idle"] = new Animation();
            animations["Idle"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Idle"].frames = new Rectangle[1];
            // The frames sit 27 pixels apart on the sheet. Color 1 gives x = 62, and a value such
            // as 5 falls through to x = 89.
            if (keyData.Color == 0)
            {
                animations["Idle"].frames[0] = new Rectangle(35, 112, 25, 48);
            }
            else if (keyData.Color == 1)
            {
                animations["Idle"].frames[0] = new Rectangle(62, 112, 25, 48);
            }
            else
            {
                animations["Idle"].frames[0] = new Rectangle(89, 112, 25, 48);
            }
            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;
            currentFrame = 0;
            currentAnimation = "Idle";
            animationTime = 0;

            // The single 25 by 48 frame gives size (25, 48) and a collision buffer of 1200 colors.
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
            isActive = true;

            // The raw number is kept as given, including values above 1 that share the third
            // frame.
            color = keyData.Color;
        }

        // called every frame from GameScreen
        public override void Update(GameTime gameTime, GameLevel level)
        {
        }

        // called if the object collided with another object in the game
        // returns true if the collision can be allowed, otherwise false
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
           // Refuses every collision.
           return false;
        }

        // color of key
        private int color;

        // accessors
        public int Color
        {
            get { return color; }
        }
    };

}
