/*
 * Tests whether two sprites overlap on at least one pair of non-transparent pixels. It walks every
 * pixel of sprite a and maps it into b's pixel grid through both transforms. The first pair whose
 * two pixels have non-zero alpha ends the search with true.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace Being
{
    /// <summary>
    /// Holds one sprite's placement matrix, its pixel grid size and its colors; Data is read row by
    /// row, so it must hold at least Width * Height entries.
    /// </summary>
    public class CollisionInfo
    {
        protected Matrix transform;
        protected int width;
        protected int height;
        protected Color[] data;

        public Matrix Transform
        {
            get { return transform; }
            set { transform = value; }
        }
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        public int Height
        {
            get { return height; }
            set { height = value; }
        }
        public Color[] Data
        {
            get { return data; }
            set { data = value; }
        }
    }

    public class Collision
    {
        public static bool IntersectPixels(CollisionInfo a, CollisionInfo b)
        {
            // Maps a's local pixel space to world space, then from world into b's local space. For
            // example, if a is at the origin and b is translated by (10, 0), a pixel at xA = 12
            // lands at xB = 2.
            Matrix transformAToB = a.Transform * Matrix.Invert(b.Transform);
            // Moving one pixel along a's rows or columns is a fixed offset in b's space, so each
            // step is an addition rather than a full transform.
            Vector2 stepX = Vector2.TransformNormal(Vector2.UnitX, transformAToB);
            Vector2 stepY = Vector2.TransformNormal(Vector2.UnitY, transformAToB);
            Vector2 yPosInB = Vector2.Transform(Vector2.Zero, transformAToB);

            for (int yA = 0; yA < a.Height; yA++)
            {
                Vector2 posInB = yPosInB;

                for (int xA = 0; xA < a.Width; xA++)
                {
                    // Rounding picks the nearest pixel of b; positions outside b's grid are
                    // skipped, not clamped.
                    int xB = (int)Math.Round(posInB.X);
                    int yB = (int)Math.Round(posInB.Y);

                    if (0 <= xB && xB < b.Width && 0 <= yB && yB < b.Height)
                    {
                        Color colorA = a.Data[xA + yA * a.Width];
                        Color colorB = b.Data[xB + yB * b.Width];

                        // Only alpha is compared, so fully transparent pixels never count as
                        // contact whatever their color.
                        if (colorA.A != 0 && colorB.A != 0)
                            return true;
                    }

                    posInB += stepX;
                }

                yPosInB += stepY;
            }
            return false;
        }
    }
}
