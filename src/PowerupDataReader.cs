using System;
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
    class PowerupDataReader : ContentTypeReader<PowerupData>
    {
        /// <summary>
        /// The powerup type is read as an Int32 right after the shared fields.
        /// </summary>
        protected override PowerupData Read(ContentReader input, PowerupData existingInstance)
        {
            PowerupData powerupData = new PowerupData();
            ActorDataReader.ReadActor(input, powerupData);
            powerupData.Type = input.ReadInt32();

            return powerupData;
        }
    }
}
