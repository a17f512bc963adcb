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
    class DoorDataReader : ContentTypeReader<DoorData>
    {
        /// <summary>
        /// The exit name comes after the shared fields, so it must be written after them too.
        /// </summary>
        protected override DoorData Read(ContentReader input, DoorData existingInstance)
        {
            DoorData doorData = new DoorData();
            ActorDataReader.ReadActor(input, doorData);
            doorData.ExitName = input.ReadString();

            return doorData;
        }
    }
}
