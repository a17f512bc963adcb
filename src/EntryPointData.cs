using Microsoft.Xna.Framework;

namespace Being
{
    /// <summary>
    /// EntryPointData class.
    /// </summary>
    public class EntryPointData
    {
        /// <summary>
        /// Position of the entry point.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// Player facing on start.
        /// </summary>
        public bool FacingRight;

        /// <summary>
        /// Name of the entry point.
        /// </summary>
        public string EntryName;
    }
}
