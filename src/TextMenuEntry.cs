using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// A menu entry that holds text data.
    /// </summary>
    public class TextMenuEntry : MenuEntry
    {
        /// <summary>
        /// The text to be displayed in the menu
        /// </summary>
        private string text;

        /// <summary>
        /// The font to use for displaying this text. The constructor sets it.
        /// </summary>
        private SpriteFont font;

        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// The entries transition out of the selection effect when they are deselected.
        /// </summary>
        private float selectionFade;
        
        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        private Color color = Color.White;
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        private Color selectedColor = Color.Yellow;
        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; }
        }



        /// <summary>
        /// Constructor. The text defaults to left alignment and must presently be in the selectable state.
        /// </summary>
        public TextMenuEntry(string text, SpriteFont font) 
            : this(text, font, Alignment.Left, true)
        {            
        }

        /// <summary>
        /// Constructor. The text is in the selectable state.
        /// </summary>
        public TextMenuEntry(string text, SpriteFont font, Alignment alignment)
            : this(text, font, alignment, true)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TextMenuEntry(string text, SpriteFont font, Alignment alignment, bool enabled)
            :base(alignment, enabled)
        {
            this.text = text;
            this.font = font;
        }



        /// <summary>
        /// Queries how tall text entries are.
        /// </summary>
        public override float Height
        {
            // Height ignores the pulsing scale, so spacing stays fixed while an entry pulses.
            get { return font.LineSpacing; }
        }

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public override void Update(bool isSelected, GameTime gameTime)
        {
            // The fade moves at 4 per second and is clamped to 0..1, so it takes a quarter second
            // to reach full highlight or to clear it.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + (float)gameTime.ElapsedGameTime.TotalSeconds * 4, 1);
            else
                selectionFade = Math.Max(selectionFade - (float)gameTime.ElapsedGameTime.TotalSeconds * 4, 0);
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, Vector2 position, bool isSelected, GameTime gameTime)
        {
            Color color;

            // Disabled takes precedence, so a disabled entry stays gray even when it is the
            // selected index.
            if(!Enabled)
               color = Color.Gray;
            else if(isSelected)
               color = selectedColor;
            else
               color = this.color;

            Vector2 origin = new Vector2();
            // Origin is the anchor inside the text: Center and Right put the middle or the end of
            // the measured string at the given position.
            switch (this.Alignment)
            {
                case Alignment.Left:
                    origin.X = 0;
                    break;
                case Alignment.Center:
                    origin.X = font.MeasureString(text).X / 2;
                    break;
                case Alignment.Right:
                    origin.X = font.MeasureString(text).X;
                    break;
            }
            // LineSpacing is an integer, so the half rounds down (25 gives 12); the position marks
            // the vertical middle of the line.
            origin.Y = font.LineSpacing / 2;

            double time = gameTime.TotalGameTime.TotalSeconds;

            // Pulsating size.
            float pulsate = (float)Math.Sin(time * 6) + 1;

            // The sine term ranges 0..2, so a fully faded-in entry pulses between scale 1 and 1.1
            // about once per second; an unselected entry stays at 1.
            float scale = 1 + pulsate * 0.05f * selectionFade;

            spriteBatch.DrawString(font, text, position, color,
                                        0, origin, scale, SpriteEffects.None, 0);
        }
    }
}
