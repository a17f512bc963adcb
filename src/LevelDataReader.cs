using System.Collections.Generic;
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
    class LevelDataReader : ContentTypeReader<LevelData>
    {
        /// <summary>
        /// The fields are read in the order they were written; changing the order, or adding one,
        /// breaks every existing .xnb file.
        /// </summary>
        protected override LevelData Read(ContentReader input,
            LevelData existingInstance)
        {
            LevelData levelData = new LevelData();
            levelData.Width = input.ReadInt32();
            levelData.Height = input.ReadInt32();
            // Tiles are stored flat in row-major order and are rebuilt into the 2D grid further
            // down.
            TileData[] tileArray = input.ReadObject<TileData[]>();
            levelData.Actors = input.ReadObject<List<ActorData>>();
            levelData.EntryPoints = input.ReadObject<List<EntryPointData>>();
            levelData.Gravity = input.ReadSingle();
            levelData.FixedCamera = input.ReadBoolean();
            levelData.FixedCameraPosition = input.ReadObject<Vector2>();
            levelData.Background = input.ReadString();
            levelData.Music = input.ReadString();

            // Indexed [row, column]; in a 3-wide level, tile [1, 2] comes from flat index 1*3+2 =
            // 5.
            levelData.Tiles = new TileData[levelData.Height, levelData.Width];
            for (int i = 0; i < levelData.Height; i++)
                for (int j = 0; j < levelData.Width; j++)
                    levelData.Tiles[i, j] = tileArray[i * levelData.Width + j];

            return levelData;
        }
    }
}
