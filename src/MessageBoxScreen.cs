using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Being
{
    public class MessageBoxScreen : MenuScreen
    {
        #region Events


        public event EventHandler OK, Cancel;


        #endregion

        SpriteFont font;
        Texture2D blank;
        string text;
        Vector2 boxSize;
        Vector2 textSize;
        Vector2 center;
        Vector2 textPosition;

        public MessageBoxScreen(string text)
        {
            // Marks this as a popup so screens beneath keep drawing and get darkened in Draw.
            IsPopup = true;

            this.text = text;
        }

        public override void LoadContent()
        {
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/menu");
            blank = ScreenManager.Game.Content.Load<Texture2D>("Graphics/blank");

            // Create our menu entries.
            MenuEntry okMenuEntry = new TextMenuEntry("OK", font, Alignment.Center);
            MenuEntry cancelMenuEntry = new TextMenuEntry("Cancel", font, Alignment.Center);

            okMenuEntry.Selected += new EventHandler(okay_Selected);
            cancelMenuEntry.Selected += new EventHandler(cancel_Selected);

            MenuEntries.Add(okMenuEntry);
            MenuEntries.Add(cancelMenuEntry);

            center = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);
            textSize = font.MeasureString(text);
            // Box is the text size plus 40 pixels across and 60 pixels plus two lines of height
            // for the OK and Cancel entries.
            boxSize = new Vector2(40, 60 + font.LineSpacing * 2);
            boxSize += textSize;
            // Text sits 20 pixels below the box top; its origin is centered on the line, so half a
            // line is added.
            textPosition = new Vector2(center.X, center.Y - (boxSize.Y / 2) + 20 + font.LineSpacing / 2);
            // Menu entries start 20 pixels below the message text.
            Position = textPosition + new Vector2(0.0f, textSize.Y + 20);
        }

        public override void Draw(GameTime gameTime)
        {
            // darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 4 / 5);

            // center the message text in the viewport
            Vector2 screenSpaceCenter;
            Rectangle box;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            screenSpaceCenter = new Vector2(viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);
            box = new Rectangle((int)(screenSpaceCenter.X - (boxSize.X / 2)), (int)(screenSpaceCenter.Y - (boxSize.Y / 2)), (int)boxSize.X, (int)boxSize.Y);

            ScreenManager.SpriteBatch.Begin();
            // The box fades in with the screen transition because its alpha follows
            // TransitionAlpha.
            ScreenManager.SpriteBatch.Draw(blank, box, new Color(0, 0, 0, (int)TransitionAlpha));
            // The origin centers the text horizontally at textPosition and vertically on its first
            // line.
            ScreenManager.SpriteBatch.DrawString(font, text, textPosition, Color.White, 0, new Vector2(textSize.X / 2, font.LineSpacing / 2), 1.0f, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.End();

            // Draw each menu entry in turn.
            base.Draw(gameTime);
        }

        /// <summary>
        /// Event handler for when the OK button is selected.
        /// </summary>
        void okay_Selected(object sender, EventArgs e)
        {
            // Raise the OK event, then exit the message box.
            if (OK != null)
                OK(this, null);

            // Listeners are called before the screen closes, so a handler can open a new screen
            // while this one is still in the stack.
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the cancel button is selected.
        /// </summary>
        void cancel_Selected(object sender, EventArgs e)
        {
            // Raise the Cancel event, then exit the message box.
            if (Cancel != null)
                Cancel(this, null);

            ExitScreen();
        }


        /// <summary>
        /// Cancelling the menu behaves like selecting the cancel button.
        /// </summary>
        protected override void OnCancel()
        {
            // Passes nulls, so the Cancel listeners get no sender argument from here either.
            cancel_Selected(null, null);
        }
    }
}
