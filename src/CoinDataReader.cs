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
    class CoinDataReader : ContentTypeReader<CoinData>
    {
        /// <summary>
        /// The coin number follows the shared actor fields.
        /// </summary>
        protected override CoinData Read(ContentReader input, CoinData existingInstance)
        {
            CoinData coinData = new CoinData();
            ActorDataReader.ReadActor(input, coinData);
            coinData.Number = input.ReadInt32();

            return coinData;
        }
    }
}
