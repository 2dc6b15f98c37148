using System;
using FlatRedBall;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Factories;

namespace IxnoVik.Entities.Bullets
{
    /// <summary>
    /// The player's triple shot. It is only a launcher: Shoot fires three real bullets, one along
    /// the turret and one SPREAD_ANGLE either side of it, plain or big ones depending on
    /// TripleType, and hands itself straight back to TripleBulletFactory. LeftBullet, RightBullet
    /// and StraightBullet keep the three bullets of the last shot so the caller can adjust them.
    /// </summary>
    public class TripleBullet : GenericBullet, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        public enum TripleBulletType
        {
            Base,
            Big
        }

        /// <summary>
        /// Angle between the straight bullet and each side bullet (15 degrees).
        /// </summary>
        private const float SPREAD_ANGLE = 0.2617994f;

        /// <summary>
        /// Static, so one setting applies to every triple shot; the bullet manager and the
        /// inventory reset it to Base.
        /// </summary>
        public static TripleBulletType TripleType = TripleBulletType.Base;

        public GenericBullet LeftBullet { get; private set; }
        public GenericBullet RightBullet { get; private set; }
        public GenericBullet StraightBullet { get; private set; }

        /// <summary>
        /// Stored on GenericBullet, so it is shared by every bullet type.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericBullet.ContentManagerName; }
            set { GenericBullet.ContentManagerName = value; }
        }

        public int Index { get; set; }
        public bool Used { get; set; }

        public TripleBullet(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public TripleBullet(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
        }

        public override void Destroy()
        {
            base.Destroy();
            if (Used)
            {
                TripleBulletFactory.MakeUnused(this, false);
            }
        }

        public override void Shoot(Player playerRef, Texture2D texture, Texture2D impact_texture, Effect effect)
        {
            // The player fires opposite to TurretRotation (see the player bullets' Shoot).
            float straight = playerRef.TurretRotation + MathHelper.Pi;
            Vector3 origin = playerRef.ShipModel.Position;

            StraightBullet = NewBullet();
            StraightBullet.Shoot(playerRef, texture, impact_texture, effect);
            LeftBullet = NewBullet();
            LeftBullet.Shoot(origin, straight + SPREAD_ANGLE, playerRef.CurrentShootingSpeed, texture, impact_texture, effect);
            RightBullet = NewBullet();
            RightBullet.Shoot(origin, straight - SPREAD_ANGLE, playerRef.CurrentShootingSpeed, texture, impact_texture, effect);

            // The three bullets carry on by themselves; the launcher goes back to the pool.
            Destroy();
        }

        private static GenericBullet NewBullet()
        {
            if (TripleType == TripleBulletType.Big)
            {
                return BigBulletFactory.CreateNew();
            }
            return BaseBulletFactory.CreateNew();
        }
    }
}
