/*
 * Draws an animated lava plane as a FlatRedBall drawable batch. LoadContent loads the model,
 * caches its bone transforms and builds a fixed world transform. UpdateStaticValue pushes the wave
 * and texture-scroll settings into each mesh's effect, and UpdateTextures binds the lava and two
 * wave textures to slots 5 to 7. Draw sets wrap sampling on those slots and sends world,
 * view-projection and a timer that Update advances each frame. LoadContent must run before
 * UpdateStaticValue or Draw, since both read the loaded model.
 */
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using System;

namespace NorroLor
{
    /// <summary>
    /// Classe représentant la lave
    /// </summary>
    public class SPG_LavaDrawableBatch : FlatRedBall.PositionedObject, IDrawableBatch
    {
        /// <summary>
        /// Coefficient multiplicateur pour la fréquence de la vague
        /// </summary>
        const float WAVE_COEFF = 0.001f;

        /// <summary>
        /// Modèle du plan de lave
        /// </summary>
        Model _plane;

        /// <summary>
        /// Echelle du plan
        /// </summary>
        Vector3 _scale;

        /// <summary>
        /// Matrice de transformation
        /// </summary>
        Matrix _transform;

        /// <summary>
        /// Hauteur de la vague
        /// </summary>
        Vector3 _wave_height;

        /// <summary>
        /// Vitesse de la vague
        /// </summary>
        Vector3 _wave_speed;

        /// <summary>
        /// Fréquence de la vague sur l'axe des X
        /// </summary>
        float _wave_frequencyX;

        /// <summary>
        /// Fréquence de la vague sur l'axe des Y
        /// </summary>
        float _wave_frequencyY;

        /// <summary>
        /// Echelle des textures
        /// </summary>
        Vector2 _texture_scale;

        /// <summary>
        /// Vélocité de la texture de la lave
        /// </summary>
        Vector2 _lava_velocity;

        /// <summary>
        /// Vélocité de la texture de la vague 1
        /// </summary>
        Vector2 _distord_wave1_velocity;

        /// <summary>
        /// Vélocité de la texture de la vague 2
        /// </summary>
        Vector2 _distord_wave2_velocity;

        /// <summary>
        /// Vitesse de la vague 1
        /// </summary>
        Vector2 _distord_wave_speed1;

        /// <summary>
        /// Vitesse de la vague 2
        /// </summary>
        Vector2 _distord_wave_speed2;

        /// <summary>
        /// Vitesse de la lave
        /// </summary>
        Vector2 _lava_speed;

        /// <summary>
        /// Transformation du modèle
        /// </summary>
        protected Matrix[] _model_transforms;
        /// <summary>
        /// Timer
        /// </summary>
        float _timer;
        /// <summary>
        /// Axe d'affichage sur l'axe des X
        /// </summary>
        float _x_sort;
        /// <summary>
        /// Axe d'affichage sur l'axe des Y
        /// </summary>
        float _y_sort;
        /// <summary>
        /// Axe d'affichage sur l'axe des Z
        /// </summary>
        float _z_sort;
        /// <summary>
        /// These explicit IDrawableBatch coordinates are sort values kept apart from the inherited
        /// position; only Z is refreshed, in Update.
        /// </summary>
        float IDrawableBatch.X { get { return _x_sort; } set { _x_sort = value; } }
        float IDrawableBatch.Y { get { return _y_sort; } set { _y_sort = value; } }
        float IDrawableBatch.Z { get { return _z_sort; } set { _z_sort = value; } }
        // Getters and Setters
        public float Rotation_X { get { return mRotationX; } set { mRotationX = value; } }
        /// <summary>
        /// The rotation accessors write the inherited rotation fields, but _transform is built only
        /// in LoadContent, so later changes here do not move the drawn plane.
        /// </summary>
        public float Rotation_Y { get { return mRotationY; } set { mRotationY = value; } }
        public float Rotation_Z { get { return mRotationZ; } set { mRotationZ = value; } }
        /// <summary>
        /// The scale setters edit _scale, while _transform keeps the scale captured in LoadContent.
        /// </summary>
        public float Scale_X    { get { return _scale.X;   } set { _scale.X = value; }  }
        public float Scale_Y    { get { return _scale.Y;   } set { _scale.Y = value; }  }
        public float Scale_Z    { get { return _scale.Z;   } set { _scale.Z = value; }  }
        /// <summary>
        /// Wave and texture settings reach the effect only when UpdateStaticValue is called, so set
        /// them before calling it.
        /// </summary>
        public Vector3 WaveHeight { get { return _wave_height; } set { _wave_height = value; } }
        public Vector3 WaveSpeed { get { return _wave_speed; } set { _wave_speed = value; } }
        public float WaveFrequencyX { get { return _wave_frequencyX; } set { _wave_frequencyX = value; } }
        public float WaveFrequencyY { get { return _wave_frequencyY; } set { _wave_frequencyY = value; } }
        public Vector2 TextureScale { get { return _texture_scale; } set { _texture_scale = value; } }
        public Vector2 LavaVelocity { get { return _lava_velocity; } set { _lava_velocity = value; } }
        public Vector2 DistordWave1Velocity { get { return _distord_wave1_velocity; } set { _distord_wave1_velocity = value; } }
        public Vector2 DistordWave2Velocity { get { return _distord_wave2_velocity; } set { _distord_wave2_velocity = value; } }
        /// <summary>
        /// Draw indexes this array by each mesh's parent bone index, so a replacement needs an
        /// entry for every bone of the model.
        /// </summary>
        public Matrix[] ModelTransforms { get { return _model_transforms; } set { _model_transforms = value; } }
        /// <summary>
        /// Returning true asks FlatRedBall to call Update every frame, which is what advances the
        /// timer.
        /// </summary>
        public bool UpdateEveryFrame    { get { return true; } }

        public SPG_LavaDrawableBatch()
        {
            Reset();
        }

        /// <summary>
        /// Restores defaults: zero sort position and timer, unit scale and texture scale, identity
        /// transform, no lava scrolling, and opposite diagonal directions (1,-1) and (-1,1) for the
        /// two wave textures. The loaded model, wave height, wave speed and frequencies are left as
        /// they are.
        /// </summary>
        public void Reset()
        {
            _x_sort = 0;
            _y_sort = 0;
            _z_sort = 0;
            _timer = 0;
            _scale = Vector3.One;
            _distord_wave_speed1 = Vector2.Zero;
            _distord_wave_speed2 = Vector2.Zero;
            _lava_speed = Vector2.Zero;
            _distord_wave1_velocity = new Vector2(1, -1);
            _distord_wave2_velocity = new Vector2(-1, 1);
            _lava_velocity = Vector2.Zero;
            _texture_scale = Vector2.One;
            _transform = Matrix.Identity;
        }

        public void LoadContent(string asset_name, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            _scale = scale;
            Rotation_X = rotation.X;
            Rotation_Y = rotation.Y;
            Rotation_Z = rotation.Z;
            Position = position;
            // Scale comes first, then translation, then the Y, X and Z rotations, so the rotations
            // turn the already translated plane around the world origin rather than its own
            // centre; for example, position (10,0,0) with a Y rotation of pi/2 ends at (0,0,-10).
            _transform = Matrix.CreateScale(scale) *
                                   Matrix.CreateTranslation(Position) *
                                   Matrix.CreateRotationY(Rotation_Y) *
                                   Matrix.CreateRotationX(Rotation_X) *
                                   Matrix.CreateRotationZ(Rotation_Z);
            // The asset name is appended to the Models/Lava/ folder path.
            _plane = RenderManager.Instance.Content.Load<Model>("Models/Lava/" + asset_name);
            _model_transforms = new Matrix[_plane.Bones.Count];
            _model_transforms.Initialize();
            // Copying the absolute bone transforms lets Draw place each mesh by its parent bone
            // without walking the bone hierarchy.
            _plane.CopyAbsoluteBoneTransformsTo(_model_transforms);
        }

        public void UpdateStaticValue()
        {
            // Only the first mesh part's effect of each mesh receives the values, and each named
            // parameter must exist in that effect.
            for (int i = 0; i < _plane.Meshes.Count; i++)
            {
                Effect meshEffect = _plane.Meshes[i].MeshParts[0].Effect;

                meshEffect.Parameters["WaveHeight"].SetValue(_wave_height);
                meshEffect.Parameters["WaveSpeed"].SetValue(_wave_speed);
                meshEffect.Parameters["WaveFrequencyX"].SetValue(_wave_frequencyX);
                meshEffect.Parameters["WaveFrequencyY"].SetValue(_wave_frequencyY);
                meshEffect.Parameters["Texture_Scale"].SetValue(_texture_scale);
                // The effect's WaveSpeed1, WaveSpeed2 and LavaSpeed receive the velocity fields,
                // not _distord_wave_speed1, _distord_wave_speed2 or _lava_speed.
                meshEffect.Parameters["WaveSpeed1"].SetValue(_distord_wave1_velocity);
                meshEffect.Parameters["WaveSpeed2"].SetValue(_distord_wave2_velocity);
                meshEffect.Parameters["LavaSpeed"].SetValue(_lava_velocity);
            }
        }

        public void Draw(FlatRedBall.Camera camera)
        {
            // Slots 5 to 7 are the same ones UpdateTextures fills, and linear wrap lets texture
            // coordinates beyond 0 to 1 tile instead of clamping.
            FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[5] = RenderManager.Instance.SamplerLinearWrap;
            FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[6] = RenderManager.Instance.SamplerLinearWrap;
            FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[7] = RenderManager.Instance.SamplerLinearWrap;

            for (int i = 0; i < _plane.Meshes.Count; i++)
            {
                Effect meshEffect = _plane.Meshes[i].MeshParts[0].Effect;
                // Each mesh's world matrix is its absolute bone transform followed by the
                // transform built in LoadContent.
                meshEffect.Parameters["World"].SetValue(_model_transforms[_plane.Meshes[i].ParentBone.Index] * _transform);
                meshEffect.Parameters["ViewProjection"].SetValue(camera.ViewProjection);
                // The timer is the elapsed seconds accumulated by Update since the last Reset.
                meshEffect.Parameters["Timer"].SetValue(_timer);
                _plane.Meshes[i].Draw();
            }
        }

        public void Update()
        {
            // The sort Z follows the object's Z but is clamped at zero, so Z = -3 sorts as 0 while
            // Z = 4 sorts as 4.
            if (base.Z > 0)
                _z_sort = base.Z;
            else
                _z_sort = 0;

            // Adds this frame's elapsed seconds; only Reset sets the total back to zero.
            _timer += FlatRedBall.TimeManager.SecondDifference;
        }

        public void UpdateTextures(Texture2D texture, Texture2D wave1, Texture2D wave2)
        {
            // A null argument leaves whatever texture is already bound to that slot.
            if (texture != null)
                FlatRedBall.FlatRedBallServices.GraphicsDevice.Textures[5] = texture;
            if (wave1 != null)
                FlatRedBall.FlatRedBallServices.GraphicsDevice.Textures[6] = wave1;
            if (wave2 != null)
                FlatRedBall.FlatRedBallServices.GraphicsDevice.Textures[7] = wave2;
        }

        /// <summary>
        /// Destroy only restores default values through Reset; the loaded model and cached bone
        /// transforms stay in place.
        /// </summary>
        public void Destroy()
        {
            Reset();
        }
    }
}
