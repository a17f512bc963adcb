/*
 * Turns a text level file into a LevelData that the pipeline passes on unchanged to the level
 * writers. Import walks the lines in one pass. It trims each line, skips blank ones and ones
 * starting with '#', and branches on the first word. Setting lines fill fields, the tiles block
 * reads the rows that follow it, and any other first word becomes an actor through Actor, which
 * throws on types it doesn't know. Tile maps characters to collision tiles, Get supplies defaults
 * for absent keys, and Int and Float parse numbers. Tiles are sized from the width and height read
 * so far, so a size line must come before tiles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace Being.Pipeline
{
    /// <summary>
    /// Reads a level source: one setting a line, the tile rows after "tiles", then entry points
    /// and actors, one a line. Tiles: '.' empty, '#' solid, '-' a ledge that holds from above.
    /// An actor line is its type, x, y and key=value pairs; text= takes the rest of the line.
    /// </summary>
    [ContentImporter(".level", DisplayName = "Being Level Importer", DefaultProcessor = "PassThroughProcessor")]
    public class LevelImporter : ContentImporter<LevelData>
    {
        public override LevelData Import(string filename, ContentImporterContext context)
        {
            LevelData level = new LevelData();
            // Lists and strings start empty rather than null, so a level with no entries, actors,
            // background or music still yields empty values.
            level.Actors = new List<ActorData>();
            level.EntryPoints = new List<EntryPointData>();
            level.Background = "";
            level.Music = "";
            // Stays (-1, -1) with FixedCamera false unless a camera line sets both.
            level.FixedCameraPosition = new Vector2(-1, -1);

            string[] lines = File.ReadAllLines(filename);
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                // Splitting on runs of spaces makes "size  20 12" read like "size 20 12"; a line
                // with too few words throws IndexOutOfRangeException.
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                switch (words[0])
                {
                    case "size":
                        level.Width = Int(words[1]);
                        level.Height = Int(words[2]);
                        break;
                    case "gravity":
                        level.Gravity = Float(words[1]);
                        break;
                    case "background":
                        level.Background = words[1];
                        break;
                    case "music":
                        level.Music = words[1];
                        break;
                    case "camera":
                        level.FixedCamera = true;
                        level.FixedCameraPosition = new Vector2(Float(words[1]), Float(words[2]));
                        break;
                    case "tiles":
                        // With no earlier size line, width and height are still zero and the array
                        // is empty.
                        level.Tiles = new TileData[level.Height, level.Width];
                        for (int y = 0; y < level.Height; y++)
                        {
                            // The prefix increment advances the outer loop's index too, so rows
                            // are not read again as settings. Rows are not trimmed, so a row of
                            // '#' tiles isn't taken for a comment, and leading spaces shift
                            // columns.
                            string row = lines[++n];
                            for (int x = 0; x < level.Width; x++)
                                level.Tiles[y, x] = Tile(x < row.Length ? row[x] : '.');
                        }
                        break;
                    case "entry":
                        level.EntryPoints.Add(new EntryPointData
                        {
                            EntryName = words[1],
                            Position = new Vector2(Float(words[2]), Float(words[3])),
                            FacingRight = words.Length < 5 || words[4] != "left",
                        });
                        break;
                    default:
                        // n + 1 is the one-based file line for error messages, and it stays
                        // correct after the tiles block has advanced n.
                        level.Actors.Add(Actor(words[0], line, filename, n + 1));
                        break;
                }
            }
            return level;
        }

        static TileData Tile(char c)
        {
            switch (c)
            {
                case '#':
                    // A solid tile blocks on all four sides; a ledge sets only Top, so it holds
                    // from above only.
                    return new TileData { FrontTile = 0, MiddleTile = -1, BackTile = -1, Bounds = Bounds.Top | Bounds.Bottom | Bounds.Left | Bounds.Right };
                case '-':
                    return new TileData { FrontTile = 1, MiddleTile = -1, BackTile = -1, Bounds = Bounds.Top };
                default:
                    // Any other character, not just '.', gives -1 in every layer and no bounds.
                    return new TileData { FrontTile = -1, MiddleTile = -1, BackTile = -1, Bounds = Bounds.None };
            }
        }

        static ActorData Actor(string type, string line, string filename, int lineNumber)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            // The leading space stops a key such as "subtext=" from matching.
            int textAt = line.IndexOf(" text=", StringComparison.Ordinal);
            if (textAt >= 0)
            {
                // Adding 6 skips " text="; each backslash followed by n becomes a newline, so the
                // rest of the line may hold spaces and line breaks.
                values["text"] = line.Substring(textAt + 6).Replace("\\n", "\n");
                // The text is cut off before splitting so that its words aren't parsed as
                // key=value pairs.
                line = line.Substring(0, textAt);
            }
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Words 0 to 2 are type, x and y; each later word is key=value, and a repeated key
            // keeps its last value. "Coin 32 48 number=3" gives Number 3. A word without '='
            // throws IndexOutOfRangeException.
            for (int i = 3; i < words.Length; i++)
            {
                string[] pair = words[i].Split('=');
                values[pair[0]] = pair[1];
            }

            ActorData data;
            switch (type)
            {
                case "Hound": data = new HoundData(); break;
                case "Bee": data = new BeeData(); break;
                case "GrenadeGuy": data = new GrenadeGuyData(); break;
                case "PlantMan": data = new PlantManData(); break;
                case "Door": data = new DoorData { ExitName = Get(values, "exit", "") }; break;
                case "Help": data = new HelpData { Text = Get(values, "text", "") }; break;
                case "Coin": data = new CoinData { Number = Int(Get(values, "number", "0")) }; break;
                case "Powerup": data = new PowerupData { Type = Int(Get(values, "type", "0")) }; break;
                case "Key": data = new KeyData { Color = Int(Get(values, "color", "0")) }; break;
                case "Lock": data = new LockData { Color = Int(Get(values, "color", "0")) }; break;
                case "Platform":
                    // The stop position is one "x,y" word, such as "stop=320,64"; without it the
                    // stop is (0, 0).
                    string[] stop = Get(values, "stop", "0,0").Split(',');
                    data = new PlatformData
                    {
                        StopPosition = new Vector2(Float(stop[0]), Float(stop[1])),
                        PlatformWidth = Int(Get(values, "width", "1")),
                        PlatformVelocity = Float(Get(values, "velocity", "0")),
                    };
                    break;
                default:
                    throw new InvalidContentException(filename + ":" + lineNumber + ": unknown line '" + type + "'");
            }
            // These shared fields are set after the subtype is chosen; Name falls back to the type
            // word, so an unnamed Door is named "Door".
            data.Position = new Vector2(Float(words[1]), Float(words[2]));
            data.FacingRight = Get(values, "facing", "right") != "left";
            data.IsPlatform = Get(values, "platform", "false") == "true";
            data.CollisionGroup = Int(Get(values, "group", "0"));
            data.CollidesWith = Int(Get(values, "collides", "0"));
            data.Name = Get(values, "name", type);
            return data;
        }

        static string Get(Dictionary<string, string> values, string key, string fallback)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : fallback;
        }

        static int Int(string s)
        {
            // The invariant culture makes "1.5" parse the same whatever the build machine's
            // locale.
            return int.Parse(s, CultureInfo.InvariantCulture);
        }

        static float Float(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
