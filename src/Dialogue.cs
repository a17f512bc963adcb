/*
 * Runs a paged conversation: AddData queues speaker and text pages, Update moves to the next page
 * on each fresh press of the A button, and Draw shows the current page. Update returns false once
 * the last page is passed, and Reset rewinds to the first page without clearing the queued pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace Being
{
    public class Dialogue
    {
        private const int TEXT_WIDTH = 800;
        protected List<DialogueData> data = new List<DialogueData>();
        private bool firstUpdate = false;
        protected SpriteFont font;
        protected Texture2D texture;
        private Vector2 backgroundPosition = new Vector2(140, 72);
        private Vector2 speakerPosition = new Vector2(160, 74);
        private Vector2 textPosition = new Vector2(200, 124);
        protected int current = 0;
        /// <summary>
        /// Last frame's pad state, kept so that a held button advances only one page.
        /// </summary>
        protected GamePadState oldGamePadState;

        public Dialogue()
        {
            font = BeingGlobals.ContentManager.Load<SpriteFont>("Fonts/menu");
            texture = BeingGlobals.ContentManager.Load<Texture2D>("Graphics/dialogue");
        }

        // reset for next use
        public void Reset()
        {
            current = 0;
        }

        // add data to the conversation
        public void AddData(string speaker, string text)
        {
            // Text is wrapped when added, to the 800 pixel width, so Draw can print it as it is.
            data.Add(new DialogueData(speaker, BeingGame.ProcessText(text, TEXT_WIDTH, font)));
        }

        // returns false when finished
        public bool Update(GameTime gameTime)
        {
            if (firstUpdate)
            {
                oldGamePadState = GamePad.GetState(BeingGlobals.playerIndex);
            }

            GamePadState gamePadState = GamePad.GetState(BeingGlobals.playerIndex);

            // Only the change from up to down counts. With three pages, the third press makes
            // current 3, which is not less than 3, so Update returns false. With no pages, the
            // first press already ends it.
            if (!oldGamePadState.IsButtonDown(Buttons.A) && gamePadState.IsButtonDown(Buttons.A))
            {
                current++;
                if (current >= data.Count)
                    return false;
            }

            oldGamePadState = gamePadState;

            return true;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // After the last page current equals data.Count, so nothing is drawn instead of
            // reading past the list.
            if (current < data.Count)
            {
                spriteBatch.Draw(texture, backgroundPosition, Color.White);
                spriteBatch.DrawString(font, data[current].speaker, speakerPosition, Color.Yellow);
                spriteBatch.DrawString(font, data[current].text, textPosition, Color.White);
            }
        }
    }
}
