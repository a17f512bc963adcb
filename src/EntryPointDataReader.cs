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
    class EntryPointDataReader : ContentTypeReader<EntryPointData>
    {
        /// <summary>
        /// Reads position, then facing, then name; the writer must use the same order.
        /// </summary>
        protected override EntryPointData Read(ContentReader input, EntryPointData existingInstance)
        {
            return new EntryPointData()
            {
                Position = input.ReadObject<Vector2>(),
                FacingRight = input.ReadBoolean(),
                EntryName = input.ReadString()
            };
        }
    }
}
