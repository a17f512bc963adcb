// Stand-in for the XNA 3.1 graphics members that MonoGame (XNA 4.0) lacks: SpriteBlendMode and
// SaveStateMode with the SpriteBatch.Begin forms that take them, Effect.Begin/End and
// EffectPass.Begin/End (Begin applies the pass), GraphicsDevice.GetRenderTarget/SetRenderTarget by
// index, and RenderTarget2D.GetTexture.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive,
    }

    public enum SaveStateMode
    {
        None,
        SaveState,
    }

    public static class Xna31Extensions
    {
        private static BlendState ToBlendState(SpriteBlendMode blendMode)
        {
            switch (blendMode)
            {
                case SpriteBlendMode.Additive:
                    return BlendState.Additive;
                case SpriteBlendMode.None:
                    return BlendState.Opaque;
                default:
                    // XNA 3.1's AlphaBlend worked on textures that were not premultiplied.
                    return BlendState.NonPremultiplied;
            }
        }

        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, ToBlendState(blendMode));
        }

        /// <summary>
        /// stateMode is ignored here, so device states are not saved and restored around the batch
        /// as XNA 3.1's SaveState did.
        /// </summary>
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode,
            SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            spriteBatch.Begin(sortMode, ToBlendState(blendMode));
        }

        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode,
            SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            spriteBatch.Begin(sortMode, ToBlendState(blendMode), null, null, null, null, transformMatrix);
        }

        public static void Begin(this Effect effect)
        {
        }

        public static void End(this Effect effect)
        {
        }

        public static void Begin(this EffectPass pass)
        {
            pass.Apply();
        }

        public static void End(this EffectPass pass)
        {
        }

        public static RenderTarget2D GetRenderTarget(this GraphicsDevice graphicsDevice, int index)
        {
            RenderTargetBinding[] bindings = graphicsDevice.GetRenderTargets();
            return index < bindings.Length ? (RenderTarget2D)bindings[index].RenderTarget : null;
        }

        public static void SetRenderTarget(this GraphicsDevice graphicsDevice, int index, RenderTarget2D renderTarget)
        {
            // The index is ignored, and every call sets the one target as slot 0.
            graphicsDevice.SetRenderTarget(renderTarget);
        }

        public static Texture2D GetTexture(this RenderTarget2D renderTarget)
        {
            return renderTarget;
        }
    }
}
