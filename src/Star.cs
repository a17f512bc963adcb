/*
 * Draws a collectible star that is either gray and still, or lit, pulsing and shedding colored
 * particles, and reacts when the player touches it. A fixed pool of 100 particles is reused:
 * Update revives up to ten dead ones per call and ages the living ones, and Draw shows only the
 * living. When collide is set, a strong enough player contact ends the level for stars 1 to 3,
 * records the matching friend as saved and raises StarCollision.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Being
{
    public class Star : Actor
    {
        public event EventHandler StarCollision;


        #region Member Variables
        bool lit;
        bool collide;
        /// <summary>
        /// Stars 1 to 3 map to save flags _friend1 to _friend3; other numbers only raise
        /// StarCollision.
        /// </summary>
        int starNumber;

        Texture2D litTexture;
        Texture2D unlitTexture;
        Texture2D particleTexture;

        /// <summary>
        /// Draw scale of the lit star, recomputed on each Update.
        /// </summary>
        float scale = 1f;

        List<StarParticle> particles = new List<StarParticle>();
        #endregion
        #region Properties
        public bool Lit { 
            get { return lit; }
            set { lit = value; }
        }

        public bool Collide
        {
            get { return collide; }
            set { collide = value; }
        }
        #endregion

        #region Constructors
        public Star(ContentManager content, int number)
        {
            litTexture = content.Load<Texture2D>("Graphics/star");
            unlitTexture = content.Load<Texture2D>("Graphics/star_gray");
            particleTexture = content.Load<Texture2D>("Graphics/star_particle");
            starNumber = number;

            // All particles are created here and start dead; none are added or removed later.
            for (int i = 0; i < 100; i++)
                particles.Add(new StarParticle());

            size = new Vector2(
              litTexture.Width,
              litTexture.Height);

            collisionGroup = CollisionGroup.Group11;
            collidesWith = CollisionGroup.Group1;
        }
        #endregion
        #region Update and Draw
        /// <summary>
        /// Nothing is restored, so lit, collide and living particles carry over a level reset.
        /// </summary>
        public override void Reset()
        {
        }

        public override void Update(GameTime gameTime, GameLevel level)
        {
            if (lit)
            {
                // Pulses between 0.9 and 1.1, one cycle about every 2.09 seconds (2π / 3).
                scale = 1 + (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 3) / 10;

                int count = 0;

                //Run through particles and update
                foreach (StarParticle particle in particles)
                {
                    //Change particle to create new ones
                    if (particle.alive == false && count < 10)
                    {
                        // Revived particles start part way through life, at a random time in [0,
                        // 0.5). They age by elapsed ms / 2000, so each lives 1 to 2 seconds,
                        // gaining about 0.0083 per frame at 60 updates a second.
                        particle.time = (float)BeingGlobals.Random.NextDouble() / 2.0f;
                        particle.alive = true;
                        particle.color = new Color(
                        (byte)BeingGlobals.Random.Next(255),
                        (byte)BeingGlobals.Random.Next(255),
                        (byte)BeingGlobals.Random.Next(255),
                        (byte)255);
                        Vector2 direction = new Vector2(
                        (float)BeingGlobals.Random.NextDouble() - 0.5f,
                        (float)BeingGlobals.Random.NextDouble() - 0.5f);
                        direction.Normalize();
                        // Each particle spawns 25 units from the star's centre and drifts outward
                        // by up to one unit per Update, a step not scaled by elapsed time.
                        particle.position = position + direction * 25.0f;
                        particle.velocity = direction * (float)BeingGlobals.Random.NextDouble();
                        particle.rotation = (float)BeingGlobals.Random.NextDouble();
                        // Spin per Update is in [-0.25, 0.25) radians; the size factor runs from
                        // just above 0 up to 0.2.
                        particle.speed = (float)BeingGlobals.Random.NextDouble()/2 - 0.25f;
                        particle.scale = (float)BeingGlobals.Random.NextDouble() / 5 + 0.0001f;

                        count++;
                    }

                    if (particle.alive)
                    {
                        particle.time += (float)(gameTime.ElapsedGameTime.TotalMilliseconds / 2000);
                        // A particle that dies here is revived no earlier than the next Update,
                        // because its revival check already ran in this pass.
                        if (particle.time >= 1.0f)
                            particle.alive = false;
                        else
                        {
                            particle.color = new Color(
                                particle.color.R,
                                particle.color.G,
                                particle.color.B,
                                (byte)MathHelper.SmoothStep(255, 0, particle.time));

                            particle.rotation += particle.speed;
                            particle.position += particle.velocity;
                        }
                    }

                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (lit)
            {
                //Draw particles first
                foreach (StarParticle particle in particles)
                {
                    if (particle.alive)
                    {
                        // Particles are rotated and scaled about point (32,32) of their texture.
                        BeingGlobals.spriteBatch.Draw(particleTexture, particle.position,
                          null, particle.color, particle.rotation,
                          new Vector2(32, 32), particle.scale, SpriteEffects.None, 0);
                    }
                }

                BeingGlobals.spriteBatch.Draw(litTexture, position,
                              null, Color.White, 0f,
                              new Vector2(litTexture.Width / 2, litTexture.Height / 2),
                              scale, SpriteEffects.None, 0);

                // The gray texture is drawn again in dark gray at the same pulse scale.
                spriteBatch.Draw(unlitTexture, position,
                              null, new Color(64, 64, 64), 0f,
                              new Vector2(unlitTexture.Width / 2, unlitTexture.Height / 2),
                              scale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(unlitTexture, position,
                              null, Color.White, 0f,
                              new Vector2(unlitTexture.Width / 2, unlitTexture.Height / 2),
                              1.0f, SpriteEffects.None, 0);
            }
        }

        #endregion
        #region Collision Handling
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            if (collide)
            {
                if (actor is Player)
                    HandleCollision((Player)actor, pushVector);
            }
            
            // Reports true whether or not anything happened.
            return true;
        }

        protected bool HandleCollision(Player player, Vector2 pushVector)
        {
            if (collide)
            {
                // Nothing happens unless one push component reaches half the star's size on its
                // axis. For a 64 by 64 star, a push of (10,40) proceeds and (10,20) returns early.
                if (Math.Abs(pushVector.X) < size.X / 2 && Math.Abs(pushVector.Y) < size.Y / 2)
                    return true;

                if (starNumber > 0 && starNumber < 4)
                {
                    BeingGlobals.saveGameData["_friend" + starNumber.ToString()] = true;

                    // Flags the player to leave through a star exit to the hub level.
                    player.LevelExited = true;
                    player.StarExit = true;
                    player.NextLevelName = "hub";

                    BeingGlobals.soundBank.PlayCue("shimmer");
                }
                if (StarCollision != null)
                    StarCollision(this, null);
            }
            return true;
        }
        #endregion
        #region StarParticle Class
        protected class StarParticle
        {
            public Color color;
            public float scale;
            public float rotation;
            public float speed;
            public float time;
            public Vector2 position;
            public Vector2 velocity;
            public bool alive = false;
        }
        #endregion
    }
}
