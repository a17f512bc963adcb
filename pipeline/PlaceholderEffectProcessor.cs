using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace Being.Pipeline
{
    /// <summary>
    /// The game's HLSL effects are missing, and effects can't be compiled here, so each one is
    /// built as a pass-through placeholder: MonoGame's stock sprite effect.
    /// </summary>
    [ContentProcessor(DisplayName = "Being Placeholder Effect")]
    public class PlaceholderEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        const string SpriteEffect = "Microsoft.Xna.Framework.Platform.Graphics.Effect.Resources.SpriteEffect.ogl.mgfxo";

        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            using (Stream stream = typeof(Microsoft.Xna.Framework.Graphics.Effect).Assembly.GetManifestResourceStream(SpriteEffect))
            using (MemoryStream bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return new CompiledEffectContent(bytes.ToArray());
            }
        }
    }
}
