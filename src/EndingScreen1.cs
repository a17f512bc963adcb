/*
 * Four stars fly in from beyond the screen corners to the centre over 1000 updates, while a
 * two-frame zargon sprite blinks in the middle and particles spray from each star. Update moves
 * and spins the stars, flips the sprite frame, pulses the star scale and recycles particles from a
 * fixed pool of 20000. Draw renders the backdrop, then the stars and particles additively, then
 * the sprite and a white fade. After 1500 active updates the screen adds EndingScreen2 and exits.
 * Input is ignored.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Being
{
    /// <summary>
    /// Star animation
    /// </summary>
    public class EndingScreen1 : GameScreen
    {
        /// <summary>
        /// One pooled particle; alive marks a slot in use, and time runs from its spawn value up to
        /// 1, when the slot is freed.
        /// </summary>
        class Particle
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

        SpriteFont font;
        Texture2D zargon;
        Texture2D star;
        Texture2D starParticle;
        Texture2D background;

        /// <summary>
        /// Counts active updates; it controls both when the stars stop and when the screen hands
        /// over.
        /// </summary>
        int updateCount;
        int zargonFrame;
        float zargonTime;
        /// <summary>
        /// Shared scale of all four stars, recomputed each update from game time.
        /// </summary>
        float scale;

        Vector2[] starPositions = new Vector2[4];
        Vector2[] starVelocities = new Vector2[4];
        float[] starRotations = new float[4];
        float[] starAngularVelocities = new float[4];
        /// <summary>
        /// Fixed pool; after LoadContent fills it, particles are only revived and never allocated.
        /// </summary>
        Particle[] particles = new Particle[20000];
        Rectangle[] zargonRectangle = new Rectangle[2];


        public EndingScreen1()
        {
            TransitionOnTime = TimeSpan.FromSeconds(4.0);
            TransitionOffTime = TimeSpan.FromSeconds(2.0);
        }

        public override void LoadContent()
        {
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/menu");

            star = ScreenManager.Game.Content.Load<Texture2D>("Graphics/star");
            zargon = ScreenManager.Game.Content.Load<Texture2D>("Graphics/zargon");
            starParticle = ScreenManager.Game.Content.Load<Texture2D>("Graphics/star_particle");
            background = ScreenManager.Game.Content.Load<Texture2D>("Graphics/background_stars");

            // Starting points 100 pixels outside each corner of a 1280 by 720 screen.
            starPositions[0] = new Vector2(-100, -100);
            starPositions[1] = new Vector2(1380, -100);
            starPositions[2] = new Vector2(-100, 820);
            starPositions[3] = new Vector2(1380, 820);

            // One thousandth of the path to the centre (640, 360), so 1000 updates cover it
            // exactly; star 0 moves by (0.74, 0.46) per update.
            starVelocities[0] = (new Vector2(640, 360) - starPositions[0]) / 1000;
            starVelocities[1] = (new Vector2(640, 360) - starPositions[1]) / 1000;
            starVelocities[2] = (new Vector2(640, 360) - starPositions[2]) / 1000;
            starVelocities[3] = (new Vector2(640, 360) - starPositions[3]) / 1000;

            // Random starting angles, in radians, between 0 and 1.
            starRotations[0] = (float)BeingGlobals.Random.NextDouble();
            starRotations[1] = (float)BeingGlobals.Random.NextDouble();
            starRotations[2] = (float)BeingGlobals.Random.NextDouble();
            starRotations[3] = (float)BeingGlobals.Random.NextDouble();

            // Spin directions alternate, at 1/16 radian per update.
            starAngularVelocities[0] = -1.0f / 16;
            starAngularVelocities[1] = 1.0f / 16;
            starAngularVelocities[2] = -1.0f / 16;
            starAngularVelocities[3] = 1.0f / 16;

            // Source rectangles of the two zargon frames; the second is 4 pixels wider.
            zargonRectangle[0] = new Rectangle(1, 1, 54, 40);
            zargonRectangle[1] = new Rectangle(65, 1, 58, 40);

            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i] = new Particle();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Draws nothing while TransitionPosition is above 0.5. Between 0.5 and 0, the white
            // overlay's alpha, SmoothStep of twice the position, runs between 255 and 0.
            if (ScreenState == ScreenState.TransitionOn && TransitionPosition > .5) return;

            // The background gets its own batch so it lies under everything drawn after it.
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            ScreenManager.SpriteBatch.End();
            // Draws to BeingGlobals.spriteBatch are flushed at its End, before this batch ends, so
            // the stars and particles end up under the zargon sprite and the fade.
            ScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            BeingGlobals.spriteBatch.Begin(SpriteBlendMode.Additive);

            for (int i = 0; i < 4; ++i)
            {
                // Each star rotates about the point (32, 32) of its texture and is scaled by the
                // pulsing scale.
                BeingGlobals.spriteBatch.Draw(star, starPositions[i], null, Color.White, starRotations[i], new Vector2(32, 32), scale, SpriteEffects.None, 0);
            }

            foreach (Particle p in particles)
            {
                if (p.alive)
                {
                    // Each particle rotates and scales about its texture centre; the fade is
                    // carried in the alpha of its color.
                    BeingGlobals.spriteBatch.Draw(starParticle, p.position, null, p.color, p.rotation, new Vector2(starParticle.Width / 2, starParticle.Height / 2), p.scale, SpriteEffects.None, 0);
                }
            }

            // The sprite stays at the screen centre; using the current frame's own half size as
            // origin keeps both widths centred.
            ScreenManager.SpriteBatch.Draw(zargon, new Vector2(640, 360), zargonRectangle[zargonFrame], Color.White, 0, new Vector2(zargonRectangle[zargonFrame].Width / 2, zargonRectangle[zargonFrame].Height / 2), 1, SpriteEffects.None, 0);

            // The fade-out overlay uses the plain position, so it spans the whole transition-off.
            if (ScreenState == ScreenState.TransitionOn)
                ScreenManager.SpriteBatch.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, 1280, 720), new Color(255, 255, 255, (int)(byte)(MathHelper.SmoothStep(0.0f, 255f, 2.0f * TransitionPosition))));
            else if (ScreenState == ScreenState.TransitionOff)
                ScreenManager.SpriteBatch.Draw(ScreenManager.BlankTexture, new Rectangle(0, 0, 1280, 720), new Color(255, 255, 255, (int)(byte)(MathHelper.SmoothStep(0.0f, 255f, TransitionPosition))));

            BeingGlobals.spriteBatch.End();

            ScreenManager.SpriteBatch.End();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (!otherScreenHasFocus)
            {
                // Stops whatever cue is playing and starts this one once; the Name check keeps it
                // from restarting every update.
                if (BeingGlobals.backgroundMusic == null || BeingGlobals.backgroundMusic.Name != "sovereign")
                {
                    // The tune playing before is stopped, so only one plays at a time.
                    if (BeingGlobals.backgroundMusic != null)
                        BeingGlobals.backgroundMusic.Stop(AudioStopOptions.Immediate);
                    BeingGlobals.backgroundMusic = BeingGlobals.soundBank.GetCue("sovereign");
                    BeingGlobals.backgroundMusic.Play();
                }
            }
            if (IsActive)
            {
                // Checked before this update's count is incremented, so the hand-off happens
                // during the 1502nd active update, and the rest of that update still runs.
                if (updateCount > 1500)
                {
                    ScreenManager.AddScreen(new EndingScreen2());
                    ExitScreen();
                }

                for (int i = 0; i < 4; ++i)
                {
                    starPositions[i] += starVelocities[i];
                    starRotations[i] += starAngularVelocities[i];

                    // After the 1000th move, at update 999, the stars have reached the center, so
                    // they stop there.
                    if (updateCount == 999)
                    {
                        starVelocities[i] = Vector2.Zero;
                    }
                }

                ++updateCount;

                // Adds 1 for every 500 ms, so the frame flips about twice a second; any excess
                // over 1 is dropped on reset.
                zargonTime += (float)(gameTime.ElapsedGameTime.TotalMilliseconds / 500);
                if (zargonTime >= 1)
                {
                    zargonTime = 0;
                    zargonFrame = (zargonFrame + 1) % 2;
                }

                // Sine of three times the total seconds, divided by 10, so the scale swings
                // between 0.9 and 1.1 about every 2.1 seconds.
                scale = 1 + (float)(Math.Sin(gameTime.TotalGameTime.TotalSeconds * 3) / 10);

                // Make the particles
                int numSpawnParticles = 0;
                int countParticles = 0;
                foreach (Particle p in particles)
                {
                    if (!p.alive)
                    {
                        // At most 40 dead slots are revived per update, in array order. Because
                        // the star is picked by spawn count mod 4, each star gets ten of them.
                        if (numSpawnParticles < 40)
                        {
                            // A spawn age between 0 and 0.5 makes lifetimes range from about 5 to
                            // 10 seconds.
                            p.time = (float)BeingGlobals.Random.NextDouble() / 2;
                            p.alive = true;
                            p.color = new Color((byte)BeingGlobals.Random.Next(255), (byte)BeingGlobals.Random.Next(255), (byte)BeingGlobals.Random.Next(255), (byte)255);

                            // A random direction from a unit square, normalised. The particle
                            // starts 25 pixels from its star along it and drifts the same way at
                            // up to 1 pixel per update.
                            Vector2 offset = new Vector2((float)BeingGlobals.Random.NextDouble() - .5f, (float)BeingGlobals.Random.NextDouble() - .5f);
                            offset.Normalize();

                            p.position = starPositions[numSpawnParticles % 4] + offset * 25;
                            p.velocity = offset * (float)BeingGlobals.Random.NextDouble();
                            p.rotation = (float)BeingGlobals.Random.NextDouble();
                            // Spin per update between -0.25 and 0.25 radians.
                            p.speed = (float)BeingGlobals.Random.NextDouble() / 2 - .25f;
                            // The small floor keeps every scale above zero.
                            p.scale = (float)BeingGlobals.Random.NextDouble() / 5 + .0001f;

                            numSpawnParticles++;
                        }
                    }

                    // A particle spawned in this pass is aged and moved in the same pass.
                    if (p.alive)
                    {
                        p.time += (float)(gameTime.ElapsedGameTime.TotalMilliseconds / 10000); // 10 seconds before die
                        if (p.time >= 1)
                        {
                            p.alive = false;
                        }
                        else
                        {
                            // Alpha eases from 255 at time 0 to 0 at time 1, so a particle spawned
                            // at time 0.5 starts at 127.
                            p.color = new Color(p.color.R, p.color.G, p.color.B, (byte)(MathHelper.SmoothStep(255, 0, p.time)));
                            p.rotation += p.speed;
                            p.position += p.velocity;

                            countParticles++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No input is handled; the screen ends only through its update count.
        /// </summary>
        public override void HandleInput(InputState input)
        {
        }
    }
}
