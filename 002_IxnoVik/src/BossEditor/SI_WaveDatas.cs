/*
 * Holds one enemy spawn entry for a boss wave (grid cell, spawn time, wave index and enemy kind)
 * as public fields that XML serialization can write and read. The enum Type and its string twin
 * EnemyType are kept in step. Setting Type rewrites EnemyType through GetTypeName, and Initialize
 * goes the other way, rebuilding Type from the loaded string.
 */
using System;
using Microsoft.Xna.Framework;

namespace IxnoVik.BossEditor
{
    public class SI_WaveDatas
    {
        public string SpawnLocation;
        public float SpawnTime;
        public string EnemyType;
        public int WaveIndex;

        public int X;
        public int Y;

        [System.Xml.Serialization.XmlIgnore]
        private IxnoVik.BossEditor.EnemyType _type;
        public IxnoVik.BossEditor.EnemyType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                // Keeps the saved string in step with the enum, so setting Type to EMP stores
                // "SI_Freeze".
                this.EnemyType = GetTypeName(Type);
            }
        }

        private Microsoft.Xna.Framework.Vector2 _position;
        [System.Xml.Serialization.XmlIgnore]
        public Microsoft.Xna.Framework.Vector2 Position
        {
            get { return _position; }
            set
            {
                _position = value;
            }
        }

        // Empty for serialization
        public SI_WaveDatas()
        {
            SpawnLocation = "";
            EnemyType = "";
            SpawnTime = 0;
            WaveIndex = 0;
            // X and Y start at 1, not 0, in a default instance.
            X = 1;
            Y = 1;
            // This goes through the setter, so EnemyType ends as "None" rather than the empty
            // string set above.
            Type = IxnoVik.BossEditor.EnemyType.None;
            // Position starts at zero and is not derived from X or Y here.
            _position = Microsoft.Xna.Framework.Vector2.Zero;
        }
        public SI_WaveDatas(int x, int y, IxnoVik.BossEditor.EnemyType type, int wave_index, float spawn_time)
        {
            SpawnTime = spawn_time;
            WaveIndex = wave_index;
            Type = type;
            X = x;
            Y = y;
            // Encodes the cell as "x_y", so x 3 and y 7 give "3_7".
            SpawnLocation = X + "_" + Y;
            EnemyType = GetTypeName(Type);
        }
        public void Initialize()
        {
            // Any string other than the four names, including "None", falls to default. Because
            // the setter rewrites EnemyType, an unknown string is replaced by "None".
            switch(EnemyType)
            {
            case "SI_Bloc":
                Type = IxnoVik.BossEditor.EnemyType.Bloc;
                break;
            case "SI_Turret":
                Type = IxnoVik.BossEditor.EnemyType.Turret;
                break;
            case "SI_Freeze":
                Type = IxnoVik.BossEditor.EnemyType.EMP;
                break;
            case "SI_Bomb":
                Type = IxnoVik.BossEditor.EnemyType.Bomb;
                break;
            default:
                Type = IxnoVik.BossEditor.EnemyType.None;
                break;                
            }   
        }
        /// <summary>
        /// Any value without a case, None included, yields "None".
        /// </summary>
        public static string GetTypeName(IxnoVik.BossEditor.EnemyType type)
        {
            IxnoVik.BossEditor.EnemyType typeEnum = type;

            switch(typeEnum)
            {
            case IxnoVik.BossEditor.EnemyType.Bloc:
                return "SI_Bloc";
            case IxnoVik.BossEditor.EnemyType.Turret:
                return "SI_Turret";
            case IxnoVik.BossEditor.EnemyType.EMP:
                return "SI_Freeze";
            case IxnoVik.BossEditor.EnemyType.Bomb:
                return "SI_Bomb";
            default:
                return "None";
            }   
        }
    }
}
