using Microsoft.Xna.Framework.Content;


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
    class GrenadeGuyDataReader : ContentTypeReader<GrenadeGuyData>
    {
        /// <summary>
        /// Reads only the shared actor fields; grenade guy data has nothing more.
        /// </summary>
        protected override GrenadeGuyData Read(ContentReader input, GrenadeGuyData existingInstance)
        {
            GrenadeGuyData grenadeGuyData = new GrenadeGuyData();
            ActorDataReader.ReadActor(input, grenadeGuyData);

            return grenadeGuyData;
        }
    }
}
