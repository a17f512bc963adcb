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
    class ActorDataReader : ContentTypeReader<ActorData>
    {

        /// <summary>
        /// Reads the fields every actor shares; each derived reader calls this first and then reads
        /// its own fields.
        /// </summary>
        public static void ReadActor(ContentReader input, ActorData actorData)
        {
            actorData.Position = input.ReadObject<Vector2>();
            actorData.FacingRight = input.ReadBoolean();
            actorData.IsPlatform = input.ReadBoolean();
            actorData.CollisionGroup = input.ReadInt32();
            actorData.CollidesWith = input.ReadInt32();
            actorData.Name = input.ReadString();
        }

        /// <summary>
        /// Returns null: plain ActorData is never built here, only its derived types are.
        /// </summary>
        protected override ActorData Read(ContentReader input, ActorData existingInstance)
        {
            return null;
        }
    }
}
