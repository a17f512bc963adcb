/*
 * Keeps a 2D camera's position, zoom, rotation and viewport and combines them into one
 * world-to-screen matrix for sprite drawing. Each setter rebuilds only its own cached matrix, and
 * Transform multiplies the four on every read. Position is clamped using the viewport, zoom and
 * bounds current when it is assigned, so later changes to any of them take effect only when
 * Position is set again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Being
{
    public class Camera
    {
        #region Fields

        /// <summary>
        /// These limits are applied only inside the Zoom setter, so changing them leaves the
        /// current zoom alone until Zoom is assigned again.
        /// </summary>
        private float minimumZoom = 0.01f;
        private float maximumZoom = 100.0f;
        private Vector2 minimumViewPosition = new Vector2(float.MinValue, float.MinValue);
        private Vector2 maximumViewPosition = new Vector2(float.MaxValue, float.MaxValue);

        private float zoom;

        private float angle;

        private Vector2 position;

        private Viewport viewport;

        private Matrix translation = new Matrix();
        private Matrix rotation = new Matrix();
        private Matrix scale = new Matrix();
        private Matrix view = new Matrix();

        #endregion
        #region Properties

        public float MinimumZoom
        {
            get
            {
                return minimumZoom;
            }
            set
            {
                minimumZoom = value;
            }
        }

        public float MaximumZoom
        {
            get
            {
                return maximumZoom;
            }
            set
            {
                maximumZoom = value;
            }
        }

        public Vector2 MinimumViewPosition
        {
            get
            {
                return minimumViewPosition;
            }
            set
            {
                minimumViewPosition = value;
            }
        }

        public Vector2 MaximumViewPosition
        {
            get
            {
                return maximumViewPosition;
            }
            set
            {
                maximumViewPosition = value;
            }
        }

        public Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                Vector2 viewport_vector = new Vector2(this.viewport.Width, this.viewport.Height);
                // The bounds shrink inward by half the visible area in world units. With a
                // 1280x720 viewport, zoom 2 and bounds (0,0)-(4000,2000), the centre may range
                // from (320,180) to (3680,1820), so (100,5000) becomes (320,1820).
                Vector2 min = minimumViewPosition + (viewport_vector / (2 * zoom));
                Vector2 max = maximumViewPosition - (viewport_vector / (2 * zoom));

                position.X = MathHelper.Clamp(value.X, min.X, max.X);
                position.Y = MathHelper.Clamp(value.Y, min.Y, max.Y);
                // Rounding after clamping keeps the translation on whole world units.
                position.X = (float)Math.Round(position.X);
                position.Y = (float)Math.Round(position.Y);

                Matrix.CreateTranslation(-position.X, -position.Y, 0, out translation);
            }
        }

        public float Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                zoom = MathHelper.Clamp(value, this.minimumZoom, this.maximumZoom);
                Matrix.CreateScale(zoom, zoom, 0, out scale);
            }
        }

        public float Angle
        {
            get
            {
                return angle;
            }
            set
            {
                angle = value;
                Matrix.CreateRotationZ(angle, out rotation);
            }
        }

        public Viewport Viewport
        {
            get
            {
                return viewport;
            }
            set
            {
                viewport = value;
                // Moves the origin to the viewport's centre in screen coordinates, so the camera
                // position lands in the middle of the view.
                Matrix.CreateTranslation(viewport.X + viewport.Width / 2, viewport.Y + viewport.Height / 2, 0, out view);
            }
        }

        public Matrix Transform
        {
            get
            {
                // XNA row-vector order: points are shifted so Position sits at the origin, rotated
                // about it, scaled, then moved to the viewport centre.
                return translation * rotation * scale * view;
            }
        }

        public Vector2 TopLeft
        {
            // Half the viewport is taken with integer division before dividing by Zoom. At
            // Position (1000,500), a 1280x720 viewport and zoom 2, this gives (680,320). Angle is
            // not taken into account here.
            get { return new Vector2(Position.X - Viewport.Width / 2 / Zoom, Position.Y - Viewport.Height / 2 / Zoom); }
        }

        public Vector2 TopRight
        {
            get { return new Vector2(Position.X + Viewport.Width / 2 / Zoom, Position.Y - Viewport.Height / 2 / Zoom); }
        }

        public Vector2 BottomLeft
        {
            get { return new Vector2(Position.X - Viewport.Width / 2 / Zoom, Position.Y + Viewport.Height / 2 / Zoom); }
        }

        public Vector2 BottomRight
        {
            get { return new Vector2(Position.X + Viewport.Width / 2 / Zoom, Position.Y + Viewport.Height / 2 / Zoom); }
        }

        #endregion
        #region Constructors
        public Camera()
            : base()
        {
            // Zoom is set before Position because the clamp divides by zoom. The viewport still
            // has zero size here, so only the view bounds limit this first position.
            this.Zoom = 1.0f;
            this.Angle = 0.0f;
            this.Position = new Vector2(0, 0);
        }

        public Camera(Viewport v)
            : this()
        {
            this.Viewport = v;
        }
        #endregion
    }
}
