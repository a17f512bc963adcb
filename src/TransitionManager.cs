#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Being
{
    /// <summary>
    /// Manages scene transitions.
    /// </summary>
    public class TransitionManager
    {
        #region Constants and Fields
       
        TimeSpan transitionTime;
        /// <summary>
        /// Static, so every manager shares one back-buffer-sized target, created by the first
        /// instance.
        /// </summary>
        static RenderTarget2D renderTarget;
        RenderTarget2D savedtarget;
        SpriteBatch spriteBatch;
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// -1 means idle; the range 0 to 1 means a transition is running.
        /// </summary>
        private float position = -1.0f;
        private Dictionary<TransitionType, Transition> transitions =
            new Dictionary<TransitionType, Transition>();
        TransitionType currentTransitionType;

        public enum TransitionType
        {
            Blend,
            Fade,
            Bright,
            Diamond,
            Noise,
        }
        #endregion


        #region Properties
        public bool InTransition
        {
            // True only while position is in [0, 1]; StartTransition sets it to 0, and Update puts
            // it back to -1 after it passes 1.
            get { return position >= 0.0f && position <= 1.0f; }
        }

        public TransitionType CurrentTransitionType
        {
            get { return currentTransitionType; }
            set { currentTransitionType = value; }
        }

        public float TransitionPosition
        {
            get { return position; }
        }
        #endregion


        #region Constructor

        /// <summary>
        /// A TransitionManager class provides management of the supported transition types.
        /// </summary>
        /// <param name="graphicsDevice">An initialized graphics device.</param>
        /// <param name="contentManager">An initialized content manager.</param>
        /// <param name="spriteBatch">An initialized spritebatch instance.</param>
        public TransitionManager(GraphicsDevice graphicsDevice, ContentManager contentManager,
            SpriteBatch spriteBatch)
        {
            this.graphicsDevice = graphicsDevice;
            this.spriteBatch = spriteBatch;
            // Sized from the back buffer at the time it is first made; a later change in
            // resolution does not resize it.
            if (renderTarget == null)
            {
                PresentationParameters pp = graphicsDevice.PresentationParameters;
                renderTarget = new RenderTarget2D(
                    graphicsDevice,
                    pp.BackBufferWidth, pp.BackBufferHeight,
                    false, SurfaceFormat.Color, DepthFormat.None);
            }
            currentTransitionType = TransitionType.Blend;
            transitions[TransitionType.Blend] = new BlendTransition();
            transitions[TransitionType.Fade] = new EffectTransition("transition_fade", contentManager);
            transitions[TransitionType.Bright] = new EffectTransition("transition_bright", contentManager);
            transitions[TransitionType.Diamond] = new EffectTransition("transition_diamond", contentManager);
            // Noise is the only transition that also loads a lookup texture.
            transitions[TransitionType.Noise] = new MutateTransition("noise", graphicsDevice,
                "transition_mutate", contentManager);
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// While a transition runs, the next scene is drawn into the off-screen target so it can be
        /// mixed over the current one.
        /// </summary>
        public void BeginNextSceneRender()
        {
            if (InTransition)
            {
                // The prior target is saved here, but EndNextSceneRender sets the back buffer, not
                // this one.
                savedtarget = graphicsDevice.GetRenderTarget(0);
                this.graphicsDevice.SetRenderTarget(0, renderTarget);
            }
        }

        public void EndNextSceneRender()
        {
            if (InTransition)
            {
                this.graphicsDevice.SetRenderTarget(0, null);
            }
        }

        public void BeginCurrentSceneRender()
        {
            
        }

        public void EndCurrentSceneRender()
        {
            if (InTransition)
            {
                // Draws the captured next scene over the current one; this relies on
                // BeginNextSceneRender having filled the target this frame.
                transitions[currentTransitionType].Draw(this.spriteBatch, renderTarget.GetTexture(),
                    position);
            }
        }
       

        /// <summary>
        /// Updates the TransitionManager instance.
        /// </summary>
        /// <param name="gameTime">The amount of time since last frame.</param>
        /// <returns>True if in transition, and the screen should short circuit the update.</returns>
        public bool Update(GameTime gameTime)
        {
            if (InTransition)
            {
                // Advances by elapsed time over the duration, e.g. 16.7 ms in a 0.5 s transition
                // adds about 0.033.
                position +=(float)(gameTime.ElapsedGameTime.TotalMilliseconds / transitionTime.TotalMilliseconds);
                // Past 1 the transition ends and false is returned, so callers update normally on
                // that frame.
                if (position > 1.0f)
                {
                    position = -1.0f;
                    return false;
                }

                return true;
            }
            else
            {
                return false;
            }   
        }

        #endregion


        /// <summary>
        /// Starts a transition.
        /// </summary>
        /// <param name="seconds">The amount of time (in seconds) the transition takes.</param>
        public void StartTransition(double seconds)
        {
            // A duration of zero makes the next step divide by zero and gives infinity, which ends
            // the transition at the first Update.
            transitionTime = TimeSpan.FromSeconds(seconds);
            position = 0.0f;
        }
    }


    /// <summary>
    /// Base class for transitions.
    /// </summary>
    public abstract class Transition
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        protected Transition()
        {
        }

        #endregion


        /// <summary>
        /// Draws the transition effect.
        /// </summary>
        /// <param name="spriteBatch">A sprite batch instance that is ready to draw.</param>
        /// <param name="texture">The texture to present to the transition algorithm.</param>
        /// <param name="position">The current position in time of the transition. 0.0 to 1.0 is valid.
        /// Values outside of 0.0 - 1.0 are invalid.</param>
        public abstract void Draw(SpriteBatch spriteBatch, Texture2D texture, float position);
    }


    /// <summary>
    /// Alpha-blended transition.
    /// </summary>
    public class BlendTransition : Transition
    {
        public override void Draw(SpriteBatch spriteBatch, Texture2D texture, float position)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // SmoothStep eases the alpha from 0 to 255, so the next scene fades in and is fully
            // opaque at 1.
            spriteBatch.Draw(texture, Vector2.Zero, new Color(255, 255, 255,
                (int)(byte)MathHelper.SmoothStep(0f, 255.0f, position)));
            spriteBatch.End();
        }
    }

    /// <summary>
    /// An Effect-based transition spriteBatch.Begins SpriteBlendMode.AlphaBlend, sets effect parameters
    /// Do not include the .xnb extension in the effectName.
    /// Your effect MUST include a float global parameter named "TransitionPosition".
    /// </summary>
    public class EffectTransition : Transition
    {
        Effect effect;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="effectName">The (pre-compiled) effect file name. (Do not include the .xnb extension.)</param>
        /// <param name="contentManager">A content manager that can load the specified file.</param>
        public EffectTransition(string effectName, ContentManager contentManager)
        {
            effect = contentManager.Load<Effect>("Shaders/" + effectName);
        }

        public override void Draw(SpriteBatch spriteBatch, Texture2D texture, float position)
        {
            // The effect passes are begun inside an Immediate sprite batch, so the texture is
            // drawn with this shader.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
            // Throws if the effect has no "TransitionPosition" parameter.
            effect.Parameters["TransitionPosition"].SetValue(position);
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();

            spriteBatch.Draw(texture, Vector2.Zero, Color.White);
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
            spriteBatch.End();
        }
    }


    /// <summary>
    /// An Effect-based transition using a 2D look-up texture (for things like noise mutations or color mappings)
    /// </summary>
    public class MutateTransition : EffectTransition
    {
        Texture2D lookupTexture;
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lookupTextureName">The name of the image file for the lookup texture.</param>
        /// <param name="graphicsDevice">An initialized graphics device that can load content.</param>
        /// <param name="effectName">The (pre-compiled) effect file name to be used for the transition.
        /// Do not include the .xnb extension.
        /// Your effect MUST include a float global parameter named "TransitionPosition", as well as
        /// include a parameter named "texLookup" of sampler2D type. </param>
        /// <param name="contentManager">A content manager that can load content.</param>
        public MutateTransition(string lookupTextureName, GraphicsDevice graphicsDevice, 
            string effectName, ContentManager contentManager)
            : base(effectName, contentManager)
        {
            lookupTexture = contentManager.Load<Texture2D>("Graphics/" + lookupTextureName);
            this.graphicsDevice = graphicsDevice;
        }

        public override void Draw(SpriteBatch spriteBatch, Texture2D texture, float position)
        {
            // Sampler slot 1 gets the lookup texture; slot 0 is the scene texture set by the
            // sprite batch.
            graphicsDevice.Textures[1] = lookupTexture;
            base.Draw(spriteBatch, texture, position);
        }
    }
}
