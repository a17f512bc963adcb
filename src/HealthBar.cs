/*
 * Draws a bar with a shader. A texture of the requested size, which is never written here, only
 * supplies the quad. The health effect is given the bar's size, current and maximum values and its
 * color. Draw begins and ends its own batch, so it cannot be called inside another Begin/End on
 * the same SpriteBatch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// Health Bar
    /// </summary>
    public class HealthBar
    {
        private Color color;
        private float current;
        private float maximum;
        private Texture2D texture;
        private Effect effect;

        public float Current
        {
            get { return current; }
            set { current = value; }
        }

        public float Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        public HealthBar(GraphicsDevice graphicsDevice, ContentManager contentManager, int width, int height, Color color)
        {
            // create the texture
            texture = new Texture2D(graphicsDevice, width, height, false, SurfaceFormat.Color);
            effect = contentManager.Load<Effect>("Shaders/health");
            this.color = color;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, GameTime gameTime)
        {
            // Immediate mode sends the sprite to the device as soon as it is drawn;
            // SaveStateMode.None means device state is not restored afterwards.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

            // Set before the effect begins so the pass uses this bar's values; Current and Maximum
            // are passed as they are, without clamping.
            effect.Parameters["Width"].SetValue(texture.Width);
            effect.Parameters["Height"].SetValue(texture.Height);
            effect.Parameters["Current"].SetValue(current);
            effect.Parameters["Maximum"].SetValue(maximum);
            effect.Parameters["Color"].SetValue(color.ToVector4());

            // The sprite batch is Immediate, so the sprite is drawn while the pass is active.
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();

            spriteBatch.Draw(texture, position, Color.White);

            effect.CurrentTechnique.Passes[0].End();
            effect.End();
            spriteBatch.End();
        }
    }
}
