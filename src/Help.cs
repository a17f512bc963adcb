/*
 * A help sign. When the player touches it, the sign shows wrapped help text in a translucent box
 * centered on the camera position. Each player collision resets a countdown to 10, and Update
 * lowers it by one per update, so the box stays up while the player touches the sign. It
 * disappears about 10 updates after the last contact.
 */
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
    // *** Help ***
    public class Help : Actor
    {
        /// <summary>
        /// Updates left to show the text box. It is reset to 10 by each player collision and stops
        /// at 0.
        /// </summary>
        protected int displayUpdateCount;
        protected Texture2D textboxTexture;
        protected SpriteFont spriteFont;
        protected Vector2 textSize;
        protected string text;

        // constructor
        public Help(HelpData helpData, ContentManager content)
        {
            animations["Idle"] = new Animation();
            animations["Idle"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Idle"].frames = new Rectangle[1];
            animations["Idle"].frames[0] = new Rectangle(330, 46, 50, 50);
            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;
            currentFrame = 0;
            currentAnimation = "Idle";
            animationTime = 0;

            // Size comes from the single 50 by 50 frame.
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

            textboxTexture = content.Load<Texture2D>("Graphics/textbox");
            spriteFont = content.Load<SpriteFont>("Fonts/Lindsey");
            // Wrapped to the text box width minus 40 pixels, so the text fits inside the box.
            text = BeingGame.ProcessText(helpData.Text, textboxTexture.Width - 40, spriteFont);
            // The measured size is halved in Draw to center the text on the camera position.
            textSize = spriteFont.MeasureString(text);

            sortOrder = 6;
            isActive = true;
        }

        // called every frame from GameScreen
        public override void Update(GameTime gameTime, GameLevel level)
        {
            gameLevel = level;
            if (displayUpdateCount > 0)
                displayUpdateCount--;
        }

        // called every frame to draw stuff on the screen
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            if (displayUpdateCount > 0)
            {
                // Alpha 204 out of 255 makes the box about 80 percent opaque. Origin (384, 192) is
                // the box point placed at the camera position.
                spriteBatch.Draw(textboxTexture, gameLevel.Camera.Position, null, new Color(255, 255, 255, 204), 0.0f, new Vector2(384.0f, 192.0f), 1.0f, SpriteEffects.None, 0.0f);
                // The text is centered on the same camera point as the box, using half its
                // measured size as the origin.
                spriteBatch.DrawString(spriteFont, text, gameLevel.Camera.Position, Color.Black, 0.0f, textSize / 2.0f, 1.0f, SpriteEffects.None, 0.0f);
            }
        }

        // called if the object collided with another object in the game
        // returns true if the collision can be allowed, otherwise false
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            // Only the player triggers the text; collisions with any other actor are refused.
            if (actor is Player)
            {
                displayUpdateCount = 10;
                return true;
            }
            return false;
        }
    }

}
