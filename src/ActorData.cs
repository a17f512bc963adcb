using Microsoft.Xna.Framework;


namespace Being
{
    /// <summary>
    /// The definition of an actor.
    /// </summary>
    public class ActorData
    {
        /// <summary>
        /// Position of the actor in a world.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// True if the actor is facing right.
        /// </summary>
        public bool FacingRight;

        /// <summary>
        /// True if the actor is a moving platform.
        /// </summary>
        public bool IsPlatform;

        /// <summary>
        /// Actor's collision group.
        /// </summary>
        public int CollisionGroup;

        /// <summary>
        /// What I CAN be touched by.
        /// </summary>
        public int CollidesWith;

        /// <summary>
        /// Name of the actor.
        /// </summary>
        public string Name;
    }
}
