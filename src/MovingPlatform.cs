/*
 * Moves a tiled platform back and forth along the line from its data's Position to its
 * StopPosition. Positions are compared by projecting them onto that line's unit vector, so only
 * progress along the track counts. Update only picks this frame's velocity. When the next step
 * would pass either end, it aims exactly at that end, flips direction and raises HitStart or
 * HitEnd. A speed of zero makes the platform stand still.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Being
{
    public class MovingPlatform : Actor
    {
        public event EventHandler HitEnd;
        public event EventHandler HitStart;

        /// <summary>
        /// Set to +1 while heading toward StopPosition and -1 while heading back; multiplied into
        /// the velocity each Update.
        /// </summary>
        protected int forward;

        float platformMin;
        float platformMax;

        Vector2 platformUnitVector;
        Vector2 platformVelocity;

        PlatformData platformData;

        public bool Forward
        {
            get { return forward > 0; }
            set { forward = value ? 1 : -1; }
        }

        public float PlatformVelocity
        {
            // Speed along the track. Direction comes from forward, so 0 stops the platform and a
            // later nonzero speed resumes its last direction.
            set { this.platformVelocity = platformUnitVector * value; }
        }

        public MovingPlatform(PlatformData platformData, ContentManager content)
            : base()
        {
            this.platformData = platformData;

            animations["Idle"] = new Animation();
            animations["Idle"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Idle"].frames = new Rectangle[1];
            animations["Idle"].frames[0] = new Rectangle(414, 1, 32, 26);
            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;

            currentFrame = 0;
            currentAnimation = "Idle";
            animationTime = 0;

            // Size takes the largest frame width and height across all animations; with the single
            // 32x26 frame it is (32,26).
            int width = Int32.MinValue;
            int height = Int32.MinValue;

            foreach (KeyValuePair<string, Animation> curAnim in animations)
            {
                for (int i = 0; i < curAnim.Value.frames.Length; i++)
                {
                    width = Math.Max(curAnim.Value.frames[i].Width, width);
                    height = Math.Max(curAnim.Value.frames[i].Height, height);
                }
            }

            this.size.X = width;
            this.size.Y = height;

            this.sortOrder = 1;

            forward = 1;

            platformUnitVector = Vector2.Normalize(platformData.StopPosition - platformData.Position);
            platformVelocity = platformUnitVector * platformData.PlatformVelocity;

            platformMin = Vector2.Dot(platformData.Position, platformUnitVector);
            // Track ends are stored as distances along the unit vector. For (200,600) to
            // (3000,600) the vector is (1,0), min is 200 and max is 3000.
            platformMax = Vector2.Dot(platformData.StopPosition, platformUnitVector);
        }

        public override void Reset()
        {
            base.Reset();

            this.platformVelocity = platformUnitVector * platformData.PlatformVelocity;
        }

        public override Vector2 Size
        {
            get
            {
                // Width covers every tile, so four tiles give 128 by 26.
                return new Vector2(size.X * platformData.PlatformWidth, size.Y);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Animation animation = animations[currentAnimation];
            Rectangle source = animation.frames[currentFrame];

            for (int i = 0; i < platformData.PlatformWidth; i++)
            {
                // Tiles are laid left to right starting from Position minus half of Size, so
                // Position is the centre of the whole row.
                Vector2 platformPosition = new Vector2(position.X - (this.Size.X) / 2 + source.Width * i, position.Y - (this.Size.Y) / 2);
                spriteBatch.Draw(animation.texture, platformPosition, source, Color.White);
            }
        }

        public override void Update(GameTime gameTime, GameLevel level)
        {
            if (platformVelocity != Vector2.Zero)
            {
                Vector2 newPosition = position + platformVelocity * forward;
                float newValue = Vector2.Dot(newPosition, platformUnitVector);

                // At speed 2 on the track above, a platform at x 2999 would reach 3001. Velocity
                // becomes (1,0) so it lands on 3000, forward turns to -1 and HitEnd fires.
                if (newValue <= platformMin)
                {
                    velocity = platformData.Position - position;
                    forward *= -1;

                    if (HitStart != null)
                        HitStart(this, null);
                }
                else if (newValue >= platformMax)
                {
                    velocity = platformData.StopPosition - position;
                    forward *= -1;

                    if (HitEnd != null)
                        HitEnd(this, null);
                }
                else
                {
                    velocity = platformVelocity * forward;
                }
            }
            else
            {
                velocity = Vector2.Zero;
            }
        }
        
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            return false;
        }
    }
}
