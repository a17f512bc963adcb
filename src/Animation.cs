/*
 * Holds one sprite animation: a texture, its frame rectangles, per-frame time and looping.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    public class Animation
    {
        public Texture2D texture;
        public Rectangle[] frames;
        public int millisecondsPerFrame;
        public bool loop;
    }
}
