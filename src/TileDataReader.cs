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
    class TileDataReader : ContentTypeReader<TileData>
    {
        /// <summary>
        /// Reads four Int32 values in a fixed order; the last is cast to the Bounds flags.
        /// </summary>
        protected override TileData Read(ContentReader input, TileData existingInstance)
        {
            // Object initializer values are evaluated in textual order, so the read order matches
            // the file.
            return new TileData()
            {
                FrontTile = input.ReadInt32(),
                MiddleTile = input.ReadInt32(),
                BackTile = input.ReadInt32(),
                Bounds = (Bounds)input.ReadInt32()
            };
        }
    }
}
