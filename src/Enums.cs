using System;

namespace Being
{
    /// <summary>
    /// Horizontal justification of a menu entry.
    /// </summary>
    public enum Alignment
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// The faces of a tile that block movement; a tile with all four (15) is solid.
    /// </summary>
    [Flags]
    public enum Bounds
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
    }

    /// <summary>
    /// Groups an actor belongs to and collides with; an actor tests another when its CollidesWith
    /// holds the other's CollisionGroup.
    /// </summary>
    [Flags]
    public enum CollisionGroup
    {
        None = 0,
        Group1 = 1 << 0,
        Group2 = 1 << 1,
        Group3 = 1 << 2,
        Group4 = 1 << 3,
        Group5 = 1 << 4,
        Group6 = 1 << 5,
        Group7 = 1 << 6,
        Group8 = 1 << 7,
        Group9 = 1 << 8,
        Group10 = 1 << 9,
        Group11 = 1 << 10,
        World = Group3,
        Enemy = Group5,
        All = ~0,
    }
}
