/*
 * Writes placeholder collision files (.shcx) and spline files (.splx) under the content folder
 * from two tables of content paths and compact shape specs. WriteShapes walks the Shapes rows,
 * splits each spec into space-separated tokens, splits each token at colons, and expands its name
 * with Names. It then adds a Circle, a Polygon built by Box, or an AxisAlignedRectangle element
 * for each name, and hands the finished collection to the shared Save helper. The Splines table is
 * handled the same way afterwards, with every named spline getting one fixed two-point path.
 * Number formatting goes through F and Parse, both culture-invariant, so the output does not
 * depend on the machine's locale.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace ContentPlaceholders
{
    public static partial class DataPlaceholders
    {
        /// <summary>
        /// The collision files the entities and screens load, under the content folder, with the shapes their
        /// code looks up: "C:Name:radius" a circle, "P:Name:halfWidth:halfHeight" a rectangular polygon,
        /// "R:Name:scaleX:scaleY" an axis-aligned rectangle; "name*n" repeats a shape n times (Name1..Namen).
        /// A file an entity clones whole holds one body circle, or the shapes its code indexes.
        /// </summary>
        static readonly string[,] Shapes =
        {
            { "entities/player/playercollisionfile", "C:HitCollision:0.6 C:PlayerAttractCircle:4" },
            { "entities/player/playercolfile", "C:PlayerCollision:0.8" },

            { "entities/itemmanagement/droppables/slowarea/collisionfile", "C:Circle2:0.5 C:Effect:5" },
            { "entities/itemmanagement/droppables/bombarea/collisionfile", "C:Circle2:0.5 C:Effect:5" },
            { "entities/itemmanagement/droppables/mine/collisionfile", "C:Collision:0.5 C:EffectArea:4" },
            { "entities/itemmanagement/droppables/enemyslowarea/collisionfile", "C:Circle1:0.5 C:Circle2:5" },
            { "entities/itemmanagement/droppables/enemyempzone/collisionfile", "C:Circle1:0.5 C:Circle2:5" },
            { "entities/itemmanagement/droppables/flamezone/collisionfile", "C:Circle1:0.5 C:Circle2:3" },
            { "entities/itemmanagement/droppables/empzone/collisionfile", "C:Collision:0.5 C:EffectArea:5" },
            { "entities/itemmanagement/droppables/trailzone/collisionfile", "C:Collision:0.5 C:Effect:1.5" },
            { "entities/itemmanagement/droppables/autoturret/collisionfile", "C:TurretCollision:0.8 C:EffectArea:12" },
            { "entities/itemmanagement/items/flamethroweritem/collisionfile", "P:Polygon1:1:3" },

            { "entities/loots/poweruploot/collisionfile", "C:Circle1:0.6" },
            { "entities/loots/xploot/collisionfile", "C:LootCollision:0.4" },

            { "entities/bullets/basebullet/collisionfile", "C:CircleCollision:0.25" },
            { "entities/bullets/antishieldbullet/collisionfile", "C:CircleCollision:0.25" },
            { "entities/bullets/bigbullet/collisionfile", "C:BulletCollision:0.6" },
            { "entities/bullets/tankerenemybullet/collisionfile", "C:BulletCollision:0.5" },
            { "entities/bullets/empenemybullet/collisionfile", "C:Circle1:0.3" },
            { "entities/bullets/multishootbullet/collisionfile", "C:Circle1:0.25" },
            { "entities/bullets/laserbullet/collisionfile", "C:Circle1:0.25" },
            { "entities/bullets/bouncingbullet/collisionfile", "C:Circle1:0.25" },
            { "entities/bullets/singleenemybullet/collisionfile", "C:Circle1:0.3" },
            { "entities/bullets/quadrupleenemybullet/collisionfile", "C:Circle1:0.3" },
            { "entities/bullets/slowbullet/collisionfile", "C:Circle1:0.3" },
            { "entities/bullets/enemybullet/collisionfile", "C:Circle1:0.3" },

            { "entities/decor/portal/collisionfile", "C:TeleportZone:1.5 C:SpawnZone:2 C:Pillar1:0.5 C:Pillar2:0.5" },
            { "entities/decor/progressivedoorswitch/collisionfile", "P:Collision:0.5:0.5 P:SwitchCol:1.5:1.5" },
            { "entities/decor/airthrower/collisionfile", "P:Polygon1:1.5:4" },
            { "entities/decor/slowingarea/collisionfile", "R:AxisAlignedRectangle1:4:4" },
            { "entities/decor/exitgate/collisionfile", "C:GateCollision:2" },
            { "entities/decor/bonusbarrel/collisionfile", "C:Circle1:0.3" },
            { "entities/decor/treadmill/collisionfile", "P:Polygon1:3:3" },
            { "entities/decor/fixedflamethrower/collisionfile", "P:Polygon2:0.6:0.6 P:FlameZone:1:4" },
            { "entities/decor/wall/collisionfile", "P:WallCollision:2:0.5" },
            { "entities/decor/circularsaw/collisionfile", "C:Circle1:1" },
            { "entities/decor/progressivedoor/collisionfile", "P:DoorL:1.5:0.5 P:DoorR:1.5:0.5" },

            { "entities/enemies/armoredchaseenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/barrel/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/bigtetromino/collisionfile", "C:Circle1:2" },
            // The square's collision while it is floor (not a wall or a hole): none, the ship flies over it.
            { "entities/enemies/bigtetromino/collisionfile1", "" },
            { "entities/enemies/butterflyenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/chargeenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/chaseenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/crawlerdropenemy/collisionfile", "C:Circle1:0.6" },
            { "entities/enemies/crawlerenemy/collisionfile", "C:Circle1:0.6" },
            { "entities/enemies/dislokenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/dodgeenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/elitechaseenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/empbarrel/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/empdislokenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/empshootenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/energyenemy/shapecollectionfile", "C:Circle1:0.8" },
            { "entities/enemies/explosionzoneenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/explosivebarrel/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/fredbossenemy/collisionfile", "C:Circle1:2" },
            { "entities/enemies/fredbossenemy/lasercollisionfile", "P:Polygon1:0.5:10" },
            { "entities/enemies/fredbossenemy/shieldcollisionfile", "C:Circle1:3" },
            { "entities/enemies/grapinenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/guidedmissileenemy/collisionfile", "C:Circle1:0.5" },
            { "entities/enemies/hidingturretenemy/collisionfile", "C:Circle1:1" },
            { "entities/enemies/icebossenemy/collisionfile", "C:Circle*3:2 P:Polygon1:1:1" },
            { "entities/enemies/icebossenemy/collisionfile1", "C:Circle1:2" },
            { "entities/enemies/icebossenemy/collisionfile2", "C:Circle1:2" },
            { "entities/enemies/icebossenemy/lasercollisionfile", "P:Polygon*9:0.3:10" },
            { "entities/enemies/icebossfakeenemy/collisionfile", "C:Circle1:2" },
            { "entities/enemies/junglebossenemy/collisionfile", "C:Circle1:3" },
            { "entities/enemies/junkbossenemy/collisionfile", "C:Circle1:3" },
            { "entities/enemies/junkbosshandenemy/collisionfile", "C:Circle1:1.5" },
            { "entities/enemies/junkbosshandenemy/collisionfile1", "P:Polygon*2:1:1" },
            { "entities/enemies/junkbosshandenemy/collisionfile2", "P:Polygon1:1:1" },
            { "entities/enemies/junkbosshandenemy/collisionfile3", "C:Circle*2:1" },
            { "entities/enemies/kamikazeenemy/collisionfile", "C:Circle1:0.7" },
            { "entities/enemies/mineenemy/collisionfile", "C:Circle1:0.5" },
            { "entities/enemies/mineenemy/effectcollisionfile", "C:Circle1:3" },
            { "entities/enemies/missilelauncherenemy/collisionfile", "C:Circle1:1" },
            { "entities/enemies/pounderenemy/collisionfile", "C:Circle1:1" },
            { "entities/enemies/powerupenemy/shapecollectionfile", "C:Circle1:0.8" },
            { "entities/enemies/quadraenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/quanticbossenemypart1/collisionfile", "C:Circle*9:2 R:AxisAlignedRectangle*5:1:1" },
            { "entities/enemies/repairenemy/shapecollectionfile", "C:Circle1:0.8" },
            { "entities/enemies/sawenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/scriptedturretenemy/collisionfile", "C:Circle1:1" },
            { "entities/enemies/shieldedenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/shooterenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/shootertripleenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/si_blocenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/si_bombenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/si_freezeenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/si_turretenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/slowbarrel/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/snakeenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/sniperenemy/shapecollectionfile", "C:Circle1:0.8" },
            { "entities/enemies/splitenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/stalactite/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/tankerenemy/collisionfile", "C:Circle1:1" },
            { "entities/enemies/tankershootenemy/collisionfile", "C:Circle1:1" },
            { "entities/enemies/torchenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/trapenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/triangleenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/triangleenemy/shellcollisionfile", "C:Circle1:1.2" },
            { "entities/enemies/triangleenemy/shieldcollectionfile", "C:Circle1:1.5" },
            { "entities/enemies/turretenemy/collisionfile", "C:Circle1:1" },
            { "entities/enemies/twinenemy/collisionfile", "C:Circle1:0.8" },
            { "entities/enemies/volcanobossenemy/collectionfile", "C:Circle1:3" },
            { "entities/enemies/volcanobossenemy/hitcollectionfile", "C:Circle1:3" },
            { "entities/enemies/volcanobossenemy/flamecollision", "P:Polygon*4:1:5" },
            { "entities/enemies/volcanobossenemy/lasercollisionfile", "P:Polygon*4:0.3:10" },

            { "screens/fppbossroomscreen/playeronlycollisionfile", "R:AxisAlignedRectangle*2:1:10" },
            { "screens/icebossscreen/playercollisionfile", "C:Circle1:0.8" },
            { "screens/icebossscreen/mirrorcollisionfile", "P:Polygon1:2:0.3" },
            { "screens/icebossscreen/airthrowercollision", "P:Polygon*2:1.5:6" },
            { "screens/junkscreen/playercollisionfile", "C:Circle1:0.8" },
            { "screens/quanticbossscreen/playercollisionfile", "C:Circle1:0.8" },

            // Destructible objects (no shields): Generator and Fred are the objectives of the placeholder
            // rooms, Energy_Pylon the stage 3 boss's pylons; the rocks and the stalactite fall in air strikes.
            { "Models/DestructibleObjects/Generator", "C:Circle1:1.5" },
            { "Models/DestructibleObjects/Fred", "C:Circle1:1.5" },
            { "Models/DestructibleObjects/Energy_Pylon", "C:Circle1:1.2" },
            { "Models/DestructibleObjects/Rock1", "C:Circle1:1" },
            { "Models/DestructibleObjects/Rock2", "C:Circle1:1" },
            { "Models/DestructibleObjects/Stalactite", "C:Circle1:0.8" },
        };

        /// <summary>The spline files: their name, then the splines the code finds by name.</summary>
        static readonly string[,] Splines =
        {
            { "entities/ai/splineai/splinefile", "Spline" },
        };

        /// <summary>
        /// content is the content root folder; each table path is relative to it, and the file
        /// extension is appended to that path here rather than stored in the table.
        /// </summary>
        static void WriteShapes(string content)
        {
            // GetLength(0) is the row count of the two-column table; column 0 holds the path and
            // column 1 holds the spec.
            for (int i = 0; i < Shapes.GetLength(0); i++)
            {
                // A fresh root is made per row, so shapes never carry over from one file to the
                // next.
                XElement collection = new XElement("ShapeCollection");
                // RemoveEmptyEntries drops the tokens that doubled or trailing spaces would
                // otherwise create. An empty spec, such as the bigtetromino floor entry, yields no
                // tokens at all, so that file is still written, as a ShapeCollection with no
                // children.
                foreach (string shape in Shapes[i, 1].Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    // A token splits into parts[0] the kind letter, parts[1] the name (possibly
                    // with *n), then the numbers. C reads up to parts[2], while P and R read up to
                    // parts[3]. A token with too few colons therefore throws
                    // IndexOutOfRangeException when that index is read.
                    string[] parts = shape.Split(':');
                    // One token can stand for several shapes: "C:Circle*3:2" gives three names
                    // here, and the inner loop writes one identical circle per name.
                    string[] names = Names(parts[1]);
                    for (int n = 0; n < names.Length; n++)
                    {
                        // A kind letter matching none of these cases falls through the switch and
                        // adds nothing, so that token is skipped without an error.
                        switch (parts[0])
                        {
                            case "C":
                                // The radius text is copied into the attribute exactly as written
                                // in the table, not parsed and reformatted. For example,
                                // "C:PlayerCollision:0.8" becomes Name="PlayerCollision"
                                // Radius="0.8".
                                collection.Add(new XElement("Circle", new XAttribute("Name", names[n]),
                                    new XAttribute("Radius", parts[2])));
                                break;
                            case "P":
                                // P values are half extents, parsed to floats and turned into an
                                // explicit closed outline centred on the shape's origin. For
                                // example, "P:WallCollision:2:0.5" gives a box 4 wide and 1 tall.
                                collection.Add(Box(names[n], 0, 0, Parse(parts[2]), Parse(parts[3])));
                                break;
                            case "R":
                                // ScaleX and ScaleY are copied verbatim like the circle radius.
                                // For example, "R:AxisAlignedRectangle*2:1:10" yields
                                // AxisAlignedRectangle1 and AxisAlignedRectangle2, each with
                                // ScaleX="1" ScaleY="10".
                                collection.Add(new XElement("AxisAlignedRectangle", new XAttribute("Name", names[n]),
                                    new XAttribute("ScaleX", parts[2]), new XAttribute("ScaleY", parts[3])));
                                break;
                        }
                    }
                }
                // Save creates any missing folders and overwrites an existing file. For example,
                // the first row lands at content/entities/player/playercollisionfile.shcx.
                Save(Path.Combine(content, Shapes[i, 0] + ".shcx"), collection);
            }

            // Runs after every shape file has been written; splines share only the Save helper
            // with the shape loop.
            for (int i = 0; i < Splines.GetLength(0); i++)
            {
                // As with shapes, one root element per file, here holding Spline children.
                XElement list = new XElement("SplineList");
                // Each space-separated name becomes its own Spline element with the same two
                // points, so several splines in one file would lie on top of each other.
                foreach (string name in Splines[i, 1].Split(' '))
                {
                    // A short straight path of two points, one second apart.
                    list.Add(new XElement("Spline", new XAttribute("Name", name),
                        new XElement("SplinePoint", new XAttribute("Time", 0), new XAttribute("X", -5), new XAttribute("Y", 0)),
                        new XElement("SplinePoint", new XAttribute("Time", 1), new XAttribute("X", 5), new XAttribute("Y", 0))));
                }
                // The spline list is saved under the content root with the .splx extension
                // appended to the table path.
                Save(Path.Combine(content, Splines[i, 0] + ".splx"), list);
            }
        }

        /// <summary>"Name*n" gives Name1..Namen; any other name stands alone.</summary>
        static string[] Names(string name)
        {
            // Only the first '*' counts; everything before it is the base name and everything
            // after must be an integer count.
            int star = name.IndexOf('*');
            // A name with no star, such as "Circle1", passes through unchanged as a one-element
            // array.
            if (star < 0)
            {
                return new[] { name };
            }
            // Parsed with the invariant culture; a non-numeric suffix throws FormatException, and
            // a count of zero or less produces an empty array, so that token adds no shapes.
            int count = int.Parse(name.Substring(star + 1), CultureInfo.InvariantCulture);
            List<string> names = new List<string>();
            // Numbering starts at 1 and includes count, so "Polygon*9" gives Polygon1 through
            // Polygon9, never a Polygon0.
            for (int n = 1; n <= count; n++)
            {
                // The number is appended directly to the base with no separator, matching the
                // "Name1..Namen" form described on the table.
                names.Add(name.Substring(0, star) + n);
            }
            // The list is built first because the count is known only after parsing; the array is
            // what the caller loops over.
            return names.ToArray();
        }

        /// <summary>A closed rectangular polygon centred on (x, y), its points in its own space.</summary>
        static XElement Box(string name, float x, float y, float halfWidth, float halfHeight)
        {
            // The corners are emitted going around the rectangle, (-w,h), (w,h), (w,-h), (-w,-h),
            // and the first corner is repeated at the end so the outline closes. With halfWidth
            // 1.5 and halfHeight 4 that is (-1.5,4) … (-1.5,4), five points. The polygon's own
            // position goes in X and Y, and the points are relative to it.
            return new XElement("Polygon", new XAttribute("Name", name), new XAttribute("X", F(x)), new XAttribute("Y", F(y)),
                Point(-halfWidth, halfHeight), Point(halfWidth, halfHeight), Point(halfWidth, -halfHeight),
                Point(-halfWidth, -halfHeight), Point(-halfWidth, halfHeight));
        }

        /// <summary>
        /// A single polygon vertex, written as X and Y attributes in the element's local space.
        /// </summary>
        static XElement Point(float x, float y)
        {
            // F formats with "R" and the invariant culture, so 0.5 is written as "0.5" with a dot
            // and the value reads back exactly.
            return new XElement("Point", new XAttribute("X", F(x)), new XAttribute("Y", F(y)));
        }

        /// <summary>
        /// Used only for polygon half extents; circle and rectangle numbers stay as text.
        /// </summary>
        static float Parse(string value)
        {
            // The invariant culture makes "1.5" parse the same whatever the machine's locale;
            // malformed text throws FormatException and stops the whole write.
            return float.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
