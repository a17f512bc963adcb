/*
 * Serializes the imported level into the compiled content stream, with one ContentTypeWriter per
 * data type. LevelDataWriter writes the header fields and hands the tile array, the actor list and
 * the entry list to WriteObject, which picks the writer for each element's runtime type. Every
 * actor writer begins with ActorDataWriter.WriteActor and then appends its own fields. The stream
 * carries no field names, so each runtime reader must read values back in exactly this order.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace Being.Pipeline
{
    /// <summary>
    /// Base of the level writers: each names the reader of the same name in the game assembly and
    /// the game's type, and writes what that reader reads, in its order.
    /// </summary>
    public abstract class BeingWriter<T> : ContentTypeWriter<T>
    {
        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            // For DoorData this yields "Being.DoorDataReader, Being", an assembly-qualified name
            // resolved when content loads, so renaming a data type changes the reader name the
            // game must supply.
            return "Being." + typeof(T).Name + "Reader, Being";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "Being." + typeof(T).Name + ", Being";
        }
    }

    [ContentTypeWriter]
    public class LevelDataWriter : BeingWriter<LevelData>
    {
        protected override void Write(ContentWriter output, LevelData value)
        {
            output.Write(value.Width);
            output.Write(value.Height);
            // The two-dimensional grid is flattened row by row: with width 20, the tile at x 3, y
            // 2 lands at 2 * 20 + 3 = 43.
            TileData[] tiles = new TileData[value.Width * value.Height];
            for (int y = 0; y < value.Height; y++)
                for (int x = 0; x < value.Width; x++)
                    tiles[y * value.Width + x] = value.Tiles[y, x];
            // WriteObject records each object's type, so every actor in the list goes through the
            // writer for its own subclass, and a Door gets its ExitName.
            output.WriteObject(tiles);
            output.WriteObject(value.Actors);
            output.WriteObject(value.EntryPoints);
            output.Write(value.Gravity);
            output.Write(value.FixedCamera);
            output.WriteObject(value.FixedCameraPosition);
            // BinaryWriter throws on a null string, so missing names are written as empty strings.
            output.Write(value.Background ?? "");
            output.Write(value.Music ?? "");
        }
    }

    [ContentTypeWriter]
    public class TileDataWriter : BeingWriter<TileData>
    {
        protected override void Write(ContentWriter output, TileData value)
        {
            output.Write(value.FrontTile);
            output.Write(value.MiddleTile);
            output.Write(value.BackTile);
            // The Bounds flags are written as a four-byte int, and the reader must cast them back.
            output.Write((int)value.Bounds);
        }
    }

    [ContentTypeWriter]
    public class EntryPointDataWriter : BeingWriter<EntryPointData>
    {
        protected override void Write(ContentWriter output, EntryPointData value)
        {
            output.WriteObject(value.Position);
            output.Write(value.FacingRight);
            output.Write(value.EntryName);
        }
    }

    [ContentTypeWriter]
    public class ActorDataWriter : BeingWriter<ActorData>
    {
        /// <summary>
        /// The fields every actor shares, as ActorDataReader.ReadActor reads them.
        /// </summary>
        public static void WriteActor(ContentWriter output, ActorData value)
        {
            // Position goes through WriteObject as a Vector2, and the flags and ints follow; every
            // subclass writer depends on this shared prefix.
            output.WriteObject(value.Position);
            output.Write(value.FacingRight);
            output.Write(value.IsPlatform);
            output.Write(value.CollisionGroup);
            output.Write(value.CollidesWith);
            // A null name is written as an empty string, for the same BinaryWriter reason as the
            // level's background.
            output.Write(value.Name ?? "");
        }

        protected override void Write(ContentWriter output, ActorData value)
        {
            WriteActor(output, value);
        }
    }

    [ContentTypeWriter]
    public class HoundDataWriter : BeingWriter<HoundData>
    {
        /// <summary>
        /// Hounds, and likewise bees, grenade guys and plant men, carry only the shared fields.
        /// </summary>
        protected override void Write(ContentWriter output, HoundData value) { ActorDataWriter.WriteActor(output, value); }
    }

    [ContentTypeWriter]
    public class BeeDataWriter : BeingWriter<BeeData>
    {
        protected override void Write(ContentWriter output, BeeData value) { ActorDataWriter.WriteActor(output, value); }
    }

    [ContentTypeWriter]
    public class GrenadeGuyDataWriter : BeingWriter<GrenadeGuyData>
    {
        protected override void Write(ContentWriter output, GrenadeGuyData value) { ActorDataWriter.WriteActor(output, value); }
    }

    [ContentTypeWriter]
    public class PlantManDataWriter : BeingWriter<PlantManData>
    {
        protected override void Write(ContentWriter output, PlantManData value) { ActorDataWriter.WriteActor(output, value); }
    }

    [ContentTypeWriter]
    public class DoorDataWriter : BeingWriter<DoorData>
    {
        protected override void Write(ContentWriter output, DoorData value)
        {
            ActorDataWriter.WriteActor(output, value);
            // ExitName is written without a null fallback; the importer supplies "" when the exit
            // key is absent.
            output.Write(value.ExitName);
        }
    }

    [ContentTypeWriter]
    public class HelpDataWriter : BeingWriter<HelpData>
    {
        protected override void Write(ContentWriter output, HelpData value)
        {
            ActorDataWriter.WriteActor(output, value);
            output.Write(value.Text);
        }
    }

    [ContentTypeWriter]
    public class CoinDataWriter : BeingWriter<CoinData>
    {
        protected override void Write(ContentWriter output, CoinData value)
        {
            ActorDataWriter.WriteActor(output, value);
            output.Write(value.Number);
        }
    }

    [ContentTypeWriter]
    public class PowerupDataWriter : BeingWriter<PowerupData>
    {
        protected override void Write(ContentWriter output, PowerupData value)
        {
            ActorDataWriter.WriteActor(output, value);
            output.Write(value.Type);
        }
    }

    [ContentTypeWriter]
    public class KeyDataWriter : BeingWriter<KeyData>
    {
        protected override void Write(ContentWriter output, KeyData value)
        {
            ActorDataWriter.WriteActor(output, value);
            output.Write(value.Color);
        }
    }

    [ContentTypeWriter]
    public class LockDataWriter : BeingWriter<LockData>
    {
        protected override void Write(ContentWriter output, LockData value)
        {
            ActorDataWriter.WriteActor(output, value);
            output.Write(value.Color);
        }
    }

    [ContentTypeWriter]
    public class PlatformDataWriter : BeingWriter<PlatformData>
    {
        protected override void Write(ContentWriter output, PlatformData value)
        {
            ActorDataWriter.WriteActor(output, value);
            // The stop position is written before width and velocity, matching the order the
            // platform reader expects.
            output.WriteObject(value.StopPosition);
            output.Write(value.PlatformWidth);
            output.Write(value.PlatformVelocity);
        }
    }
}
