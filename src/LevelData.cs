using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Being
{
    /// <summary>
    /// LevelData class
    /// </summary>
    public class LevelData
    {
        #region Fields

        /// <summary>
        /// Width of the level size in tiles.
        /// </summary>
        public int Width;

        /// <summary>
        /// Height of the level in tiles.
        /// </summary>
        public int Height;

        /// <summary>
        /// Bi-Dimensional array of the level tile data.
        /// </summary>
        public TileData[,] Tiles;

        /// <summary>
        /// List of actors in the level.
        /// </summary>
        public List<ActorData> Actors;

        /// <summary>
        /// List of EntryPoints in the level.
        /// </summary>
        public List<EntryPointData> EntryPoints;

        /// <summary>
        /// Level gravity.
        /// </summary>
        public float Gravity;

        /// <summary>
        /// Camera is fixed if true.
        /// </summary>
        public bool FixedCamera;

        /// <summary>
        /// Vector giving the fixed camera position.
        /// </summary>
        public Vector2 FixedCameraPosition;

        /// <summary>
        /// Background for the level.
        /// </summary>
        public string Background;

        /// <summary>
        /// Background music for the level.
        /// </summary>
        public string Music;
        #endregion
    }
}
