using Microsoft.Xna.Framework;

namespace Being
{
    /// <summary>
    /// TileData class
    /// </summary>
    public class TileData
    {
        #region Fields
        /// <summary>
        /// Foreground (non-collidable) tile in a specific tile stack being accessed.
        /// </summary>
        public int FrontTile;

        /// <summary>
        /// Middle tile in the specific tile stack being accessed.
        /// </summary>
        public int MiddleTile;

        /// <summary>
        /// Collidable tile in a specific tile stack being accessed.
        /// </summary>
        public int BackTile;

        /// <summary>
        /// Bound box for a specific tile stack being accessed.
        /// </summary>
        public Bounds Bounds;
        #endregion
    }
}
