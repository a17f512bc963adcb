/*
 * Actor definition for a moving platform, adding a stop position, a width and a velocity.
 */
using Microsoft.Xna.Framework;

namespace Being
{
    /// <summary>
    /// PlatformData class.
    /// </summary>
    public class PlatformData : ActorData
    {
        public Vector2 StopPosition;
        public int PlatformWidth;
        public float PlatformVelocity;
    }
}
