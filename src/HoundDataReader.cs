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
    class HoundDataReader : ContentTypeReader<HoundData>
    {
        /// <summary>
        /// Reads only the shared actor fields; hound data has nothing extra.
        /// </summary>
        protected override HoundData Read(ContentReader input, HoundData existingInstance)
        {
            HoundData houndData = new HoundData();

            ActorDataReader.ReadActor(input, houndData);

            return houndData;
        }
    }


}
