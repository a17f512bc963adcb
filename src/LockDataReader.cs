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
    class LockDataReader : ContentTypeReader<LockData>
    {
        /// <summary>
        /// The lock color is stored as an Int32 after the shared fields, the same layout as a key.
        /// </summary>
        protected override LockData Read(ContentReader input, LockData existingInstance)
        {
            LockData lockData = new LockData();
            ActorDataReader.ReadActor(input, lockData);
            lockData.Color = input.ReadInt32();

            return lockData;
        }
    }
}
