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
    class KeyDataReader : ContentTypeReader<KeyData>
    {
        /// <summary>
        /// The key color is stored as an Int32 after the shared fields.
        /// </summary>
        protected override KeyData Read(ContentReader input, KeyData existingInstance)
        {
            KeyData keyData = new KeyData();
            ActorDataReader.ReadActor(input, keyData);
            keyData.Color = input.ReadInt32();

            return keyData;
        }
    }
}
