/*
 * A thrown projectile that explodes into a burst of particles. Throw activates it with a position
 * and velocity, and Update adds spin and gravity. When Update sees a ceiling, ground or wall
 * contact flag, or HandleCollision reports a hit, Explode respawns 100 reused particles at the
 * grenade's position. Update then fades the particles out over half a second and deactivates the
 * grenade. It also deactivates without exploding if it leaves the level's sides or bottom.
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
    public class Grenade : Actor
    {
        protected class GrenadeParticle
        {
            public Color color;
            public float scale;
            public float rotation;
            public float speed;
            public float time;
            public Vector2 position;
            public Vector2 velocity;
            public bool alive;
        }

        /// <summary>
        /// Added to the sprite rotation each update, with its sign set by the throw direction.
        /// </summary>
        const float GRENADE_ROTATION_SPEED = 0.1f;
        /// <summary>
        /// Cap on downward speed, in pixels per update, after gravity is added.
        /// </summary>
        const float GRENADE_TERMINAL_VELOCITY = 25.0f;

        /// <summary>
        /// Fixed pool filled once in the constructor; Explode reuses the same particle objects.
        /// </summary>
        private List<GrenadeParticle> particles = new List<GrenadeParticle>(); 

        float rotationSpeed;
        bool  exploding;
        /// <summary>
        /// Fraction of the explosion elapsed, from 0 up to 1; the grenade deactivates when it
        /// reaches 1.
        /// </summary>
        float timePosition;
        TimeSpan time;
        Texture2D particleTexture;

        public bool Exploding
        {
            get { return exploding; }
        }

        // constructor
        public Grenade(ContentManager content)
        {
            animations["Default"] = new Animation();
            animations["Default"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Default"].frames = new Rectangle[2];
            animations["Default"].frames[0] = new Rectangle(249, 78, 13, 13);
            animations["Default"].loop = false;
            animations["Default"].millisecondsPerFrame = 10000;
            currentFrame = 0;
            currentAnimation = "Default";
            animationTime = 0;

            // Size is the largest frame over all animations. The 13 by 13 frame gives size (13,
            // 13) and a 169-entry collision buffer.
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

            // Belongs to Group2 and tests against World and Enemy actors.
            collisionGroup = CollisionGroup.Group2;
            collidesWith = CollisionGroup.World | CollisionGroup.Enemy;

            sortOrder = 1;
            // Starts inactive and only becomes active through Throw.
            isActive = false;

            particleTexture = content.Load<Texture2D>("Graphics/star_particle");
            for (int count = 0; count < 100; count++)
            {
                particles.Add(new GrenadeParticle());
            }
        }

        // called when we return to our pool of grenades
        public override void Reset()
        {
            isActive = false;
        }

        // called every frame to draw the grenade or its explosion
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!exploding)
            {
                base.Draw(spriteBatch);
            }
            else
            {
                // While exploding, only live particles are drawn and the grenade sprite is hidden.
                foreach (GrenadeParticle particle in particles)
                {
                    if (particle.alive)
                    {
                        // Each particle is rotated and scaled about texture point (32, 32), at its
                        // own position.
                        BeingGlobals.spriteBatch.Draw(particleTexture, particle.position, null, particle.color, particle.rotation, new Vector2(32.0f, 32.0f), particle.scale, SpriteEffects.None, 0.0f);
                    }
                }
            }
        }

        // called every frame from GameScreen
        public override void Update(GameTime gameTime, GameLevel level)
        {
            gameLevel = level;
            if (!exploding)
            {
                rotation += rotationSpeed;

                // Gravity accumulates each update until velocity.Y reaches the cap.
                velocity.Y += level.Gravity;
                if (velocity.Y > GRENADE_TERMINAL_VELOCITY)
                    velocity.Y = GRENADE_TERMINAL_VELOCITY;

                // check for collisions and bouncing
                if (hitCeiling || onGround || hitWall)
                {
                    // Any inherited contact flag ends the flight, so the grenade does not bounce.
                    Explode();
                }
                // check offscreen
                else if ((position.X <= -32.0f) || (position.X >= gameLevel.SizeInPixels.X + 32.0f) || (position.Y >= gameLevel.SizeInPixels.Y + 32))
                {
                    // The out-of-level test has no upper limit, so a grenade thrown upward can
                    // still come back down.
                    isActive = false;
                }
            }
            else // explosion
            {
                // Elapsed time is scaled by the 500 ms explosion length. At about 16.7 ms per
                // frame that adds about 0.033, so the explosion lasts roughly 30 updates.
                timePosition += (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
                if (timePosition >= 1.0f)
                    isActive = false;
                else
                {
                    foreach (GrenadeParticle particle in particles)
                    {
                        if (particle.alive)
                        {
                            // Particles start with time between 0 and 0.5, so they die at
                            // different moments. One starting at 0.5 lives half as long as one
                            // starting at 0.
                            particle.time += (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
                            if (particle.time >= 1.0f)
                                particle.alive = false;
                            // Alpha eases from 255 to 0 as time goes from 0 to 1. At time 0.5,
                            // SmoothStep gives 127.5, stored as 127.
                            particle.color = new Color(particle.color, (byte)MathHelper.SmoothStep(255.0f, 0.0f, particle.time));
                            particle.rotation += particle.speed;
                            particle.position += particle.velocity;
                        }
                    }
                }
            }
        }

        // throw the grenade
        public void Throw(Vector2 position, Vector2 velocity)
        {
            this.isActive = true;
            this.exploding = false;
            this.position = position;
            this.velocity = velocity;
            this.rotation = 0.0f;
            // The spin follows the horizontal direction; a throw with zero horizontal speed spins
            // positive.
            if (velocity.X < 0.0f)
                rotationSpeed = -GRENADE_ROTATION_SPEED;
            else
                rotationSpeed = GRENADE_ROTATION_SPEED;
        }

        public void Explode()
        {
            exploding = true;
            time = TimeSpan.FromSeconds(0.5);
            timePosition = 0.0f;
            BeingGlobals.soundBank.PlayCue("pop");

            foreach (GrenadeParticle particle in particles)
            {
                // Particle values per update: velocity components in [-1, 1), spin in [-0.25,
                // 0.25) radians, and scale from 0.0001 up to about 0.2. Color channels come from
                // Next(255), which gives 0 to 254.
                particle.time = (float)BeingGlobals.Random.NextDouble() / 2.0f;
                particle.alive = true;
                particle.color = new Color((byte)BeingGlobals.Random.Next(255), (byte)BeingGlobals.Random.Next(255), (byte)BeingGlobals.Random.Next(255), (byte)255);
                particle.position = position;
                particle.velocity = new Vector2(((float)BeingGlobals.Random.NextDouble() - 0.5f), ((float)BeingGlobals.Random.NextDouble() - 0.5f)) * 2.0f;
                particle.rotation = (float)BeingGlobals.Random.NextDouble();
                particle.speed = (float)BeingGlobals.Random.NextDouble() / 2.0f - 0.25f;
                particle.scale = (float)BeingGlobals.Random.NextDouble() / 5.0f + 0.0001f;
            }
        }

        // called if the object collided with another object in the game
        // returns true if the collision can be allowed, otherwise false
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            // The first collision starts the explosion and is allowed. After that, collisions are
            // refused and the explosion is not restarted.
            if (!exploding)
            {
                Explode();
                return true;
            }
            return false;
        }
    }
}
