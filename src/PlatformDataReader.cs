using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;


namespace Being
{
    /// <summary>
    /// This class will be instantiated by the XNA Framework Content
    /// Pipeline to read the specified data type from binary .xnb format.
    /// 
    /// Unlike the other Content Pipeline support classes, this should
    /// be a part of your main game project, and not the Content Pipeline
    /// Extension Library project.
    /// </summary>
    class PlatformDataReader : ContentTypeReader<PlatformData>
    {
        /// <summary>
        /// The platform fields come after the shared ones, in the order stop position, width,
        /// velocity.
        /// </summary>
        protected override PlatformData Read(ContentReader input, PlatformData existingInstance)
        {
            PlatformData platformData = new PlatformData();
            ActorDataReader.ReadActor(input, platformData);
            platformData.StopPosition = input.ReadObject<Vector2>();
            platformData.PlatformWidth = input.ReadInt32();
            platformData.PlatformVelocity = input.ReadSingle();

            return platformData;
        }
    }
}
