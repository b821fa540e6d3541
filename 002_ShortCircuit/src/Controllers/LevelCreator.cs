/*
 * Turns a level file into a LevelModel. Each direct child of the root element is dispatched by its
 * name to the LevelModel method of the same name, in document order, and its attributes are
 * converted by the Str, Int, Float and Bool helpers. A missing attribute never fails: it becomes
 * an empty string, 0 or false. Every element's x and y are read as a tile, even for calls that
 * ignore them. An element with an unknown name throws, which abandons the level being built.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using ShortCircuit.Models;

namespace ShortCircuit.Controllers
{
    /// <summary>
    /// Builds a level from its file. The file holds a level element whose children each name a
    /// LevelModel call, in the order they are made, with the call's arguments as attributes (a
    /// tile as x and y), e.g. &lt;AddTile x="3" y="20" type="ground" /&gt;. setBounds comes first.
    /// </summary>
    public static class LevelCreator
    {
        /// <summary>The path is relative to the program's folder, with either kind of slash.</summary>
        public static LevelModel ReadXMLFile(ContentManager content, string path)
        {
            LevelModel level = new LevelModel(content);
            XDocument doc;
            // The using block closes the stream once XDocument.Load has read the whole document
            // into memory.
            using (Stream stream = TitleContainer.OpenStream(path))
                doc = XDocument.Load(stream);

            foreach (XElement e in doc.Root.Elements())
            {
                // An absent coordinate becomes 0, so an AddCheckpoint with only y="5" lands at
                // tile (0, 5).
                Point tile = new Point(Int(e, "x"), Int(e, "y"));
                switch (e.Name.LocalName)
                {
                    case "setBounds": level.setBounds(tile); break;
                    case "AddTile": level.AddTile(tile, Str(e, "type")); break;
                    case "AddPlayer": level.AddPlayer(tile); break;
                    case "setExit": level.setExit(tile); break;
                    case "AddEnemy":
                        // Attribute names are case-sensitive, so a misspelt one is read as missing
                        // and gives its default instead of an error.
                        level.AddEnemy(tile, Str(e, "move"), Bool(e, "moveHor"), Str(e, "shoot"), Float(e, "sp"),
                            Bool(e, "rightFace"), Float(e, "ldist"), Float(e, "rdist"));
                        break;
                    case "AddChip": level.AddChip(tile.X, tile.Y, Str(e, "type"), Bool(e, "regenerating")); break;
                    case "AddSnapshot": level.AddSnapshot(tile.X, tile.Y, Str(e, "snap")); break;
                    case "AddCheckpoint": level.AddCheckpoint(tile.X, tile.Y); break;
                    case "AddImage":
                        level.AddImage(tile.X, tile.Y, Str(e, "imageLocation"), Float(e, "w"), Float(e, "h"));
                        break;
                    case "AddText":
                        level.AddText(tile.X, tile.Y, Str(e, "text"), Float(e, "size"), Str(e, "font"), Str(e, "color"));
                        break;
                    case "AddCameraAdjust":
                        level.AddCameraAdjust(tile.X, tile.Y, Float(e, "zoom"), Float(e, "w"), Float(e, "h"),
                            Float(e, "hOff"), Float(e, "vOff"));
                        break;
                    case "AddFireObstacle":
                        level.AddFireObstacle(tile, Int(e, "fireLength"), Bool(e, "fireUp"), Bool(e, "fireDown"),
                            Bool(e, "fireLeft"), Bool(e, "fireRight"));
                        break;
                    default: throw new InvalidDataException(path + ": no level call named " + e.Name.LocalName);
                }
            }
            return level;
        }

        private static string Str(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            // An attribute written as empty is treated the same as a missing one.
            return a == null ? "" : a.Value;
        }

        private static int Int(XElement e, string name)
        {
            string s = Str(e, name);
            // Invariant culture makes parsing the same on any locale; text such as "3.5" or "abc"
            // throws FormatException.
            return s == "" ? 0 : int.Parse(s, CultureInfo.InvariantCulture);
        }

        private static float Float(XElement e, string name)
        {
            string s = Str(e, name);
            return s == "" ? 0f : float.Parse(s, CultureInfo.InvariantCulture);
        }

        private static bool Bool(XElement e, string name)
        {
            // Only the exact text true counts; True, 1 or yes all give false.
            return Str(e, name) == "true";
        }
    }
}
