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
    class HelpDataReader : ContentTypeReader<HelpData>
    {
        /// <summary>
        /// The help text string follows the shared actor fields.
        /// </summary>
        protected override HelpData Read(ContentReader input, HelpData existingInstance)
        {
            HelpData helpData = new HelpData();
            ActorDataReader.ReadActor(input, helpData);
            helpData.Text = input.ReadString();

            return helpData;
        }
    }
}
