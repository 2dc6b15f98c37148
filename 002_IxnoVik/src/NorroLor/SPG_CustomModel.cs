/*
 * Wraps an XNA Model, either passed in or loaded through a ContentManager, builds a world matrix
 * from position, rotation and scale, and draws every mesh part through a material object kept in a
 * flat list. Construction runs Initialize, which copies the absolute bone transforms, calls
 * GenerateTags to tag parts and create one material per EffectMaterial part of the chosen type,
 * then merges the mesh spheres into a model-space bounding sphere. Update rebuilds the world
 * matrix and the per-mesh world cache, so it has to run before Draw, DrawNormal, DrawDepth and
 * DrawShadowCaster, which all read that cache. Many public methods walk meshes and parts, turn
 * each pair into a flat list index with MaterialIndex, and change the matching material only when
 * that index is inside the list. The helper passes overwrite part effects with shared renderer
 * effects, so SaveEffect and RestoreEffect keep and restore the real effects through each part's
 * SPG_MeshTag.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

using FlatRedBall;

using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;

#endregion

namespace NorroLor
{
    /// <summary>
    /// Custom Model Gestion
    /// </summary>
    public class SPG_CustomModel
    {
        #region Fields

        /// <summary>
        /// Position
        /// </summary>
        protected Vector3 _position;
        /// <summary>
        /// Rotation
        /// </summary>
        protected Vector3 _rotation;
        /// <summary>
        /// Scale
        /// </summary>
        protected Vector3 _scale;

        /// <summary>
        /// Transformation Matrix
        /// </summary>
        protected Matrix _transform;
        /// <summary>
        /// Model
        /// </summary>
        protected Model _current_model;
        /// <summary>
        /// All Model Bones Transformations
        /// </summary>
        protected Matrix[] _model_transforms;

        /// <summary>
        /// Visibility
        /// </summary>
        protected bool _visible;
        /// <summary>
        /// Emp of ennemy
        /// </summary>
        protected bool _is_emp;
        /// <summary>
        /// Slow of ennemy
        /// </summary>
        protected bool _is_slow;

        /// <summary>
        /// Yaw Pitch Roll Update
        /// </summary>
        protected bool _ypr_update;

        /// <summary>
        /// Blend State
        /// </summary>
        BlendState _blend_state;
        /// <summary>
        /// Material Type
        /// </summary>
        RenderManager.MaterialType _material_type;

        /// <summary>
        /// Temporary Matrix
        /// </summary>
        protected Matrix _tmp_matrix;
        /// <summary>
        /// All Mesh Bones Transformation for Local Space
        /// </summary>
        List<Matrix> _local_world;
        /// <summary>
        /// Custom Material
        /// </summary>
        protected List<SPG_BaseMaterial> _custom_material;

        /// <summary>
        /// Drawable
        /// </summary>
        bool _drawable;
        /// <summary>
        /// Test if Model needs Drawing Test
        /// </summary>
        bool _need_drawable_test;

        /// <summary>
        /// Transparent : true - Has Transparency
        /// </summary>
        public bool Transparent;

        /// <summary>
        /// Bounding Sphere
        /// </summary>
        protected BoundingSphere _bounding_sphere;

        /// <summary>
        /// Allow World Caching
        /// </summary>
        bool preload;
        #endregion

        #region Properties

        /// <summary>
        /// Position
        /// </summary>
        public Vector3 Position
        {
            // Only the field is stored; _transform and the per-mesh world cache keep the old
            // position until Update runs again, while the BoundingSphere property reads this value
            // straight away.
            set
            {
                _position = value;
            }
            get
            {
                return _position;
            }
        }
        /// <summary>
        /// Rotation
        /// </summary>
        public Vector3 Rotation
        {
            set
            {
                // The components go to XNA rotation builders, which take radians; like Position,
                // nothing derived from them changes until the next Update.
                _rotation = value;
            }
            get
            {
                return _rotation;
            }
        }
        /// <summary>
        /// Rotation X
        /// </summary>
        public float RotationX
        {
            get
            {
                return _rotation.X;
            }
            set
            {
                _rotation.X = value;
            }
        }
        /// <summary>
        /// Rotation Y
        /// </summary>
        public float RotationY
        {
            get
            {
                return _rotation.Y;
            }
            set
            {
                _rotation.Y = value;
            }
        }
        /// <summary>
        /// Rotation Z
        /// </summary>
        public float RotationZ
        {
            get
            {
                return _rotation.Z;
            }
            set
            {
                _rotation.Z = value;
            }
        }
        /// <summary>
        /// Scale
        /// </summary>
        public Vector3 Scale
        {
            get
            {
                return _scale;
            }
            // Scale is applied first in the world matrix built by Update and also scales the
            // BoundingSphere property; a zero component collapses the model along that axis.
            set
            {
                _scale = value;
            }
        }
        /// <summary>
        /// Scale X
        /// </summary>
        public float ScaleX
        {
            get
            {
                return _scale.X;
            }
            set
            {
                _scale.X = value;
            }
        }
        /// <summary>
        /// Scale Y
        /// </summary>
        public float ScaleY
        {
            get
            {
                return _scale.Y;
            }
            set
            {
                _scale.Y = value;
            }
        }
        /// <summary>
        /// Scale Z
        /// </summary>
        public float ScaleZ
        {
            get
            {
                return _scale.Z;
            }
            set
            {
                _scale.Z = value;
            }
        }

        /// <summary>
        /// Transform - Return the World Matrix
        /// </summary>
        public Matrix Transform
        {
            get
            {
                // Holds the product scale × rotation × translation from the last Update or
                // Initialize; most draws read the per-mesh cache built from it, while SetStatic,
                // DrawHexa and DrawSkySphere combine it with bone matrices themselves.
                return _transform;
            }
            set
            {
                // A value written here is replaced on the next Update, and the per-mesh cache used
                // by Draw is refreshed only by Update, so setting it alone only reaches SetStatic,
                // DrawHexa and DrawSkySphere.
                _transform = value;
            }
        }
        /// <summary>
        /// Return the Internal Model
        /// </summary>
        public Model CurrentModel
        {
            get
            {
                return _current_model;
            }
            set
            {
                // Replacing the model leaves the bone array, per-mesh cache, material list and
                // bounding sphere built for the previous one, while the methods index those with
                // the new model's mesh, part and bone counts.
                _current_model = value;
            }
        }
        /// <summary>
        /// Return the Model Transforms
        /// </summary>
        public Matrix[] ModelTransforms
        {
            get
            {
                return _model_transforms;
            }
            set
            {
                // Entries are looked up by each mesh's ParentBone.Index, so an array set here
                // needs an entry for every bone index the meshes refer to.
                _model_transforms = value;
            }
        }

        /// <summary>
        /// Visible - Get or Set Model Visibility
        /// </summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                // While false, Draw, DrawNormal, DrawDepth, DrawShadowCaster, DrawHexa and
                // DrawSkySphere return early, and every SetMeshEffect and SetModelEffect variant
                // does nothing.
                _visible = value;
            }
        }
        /// <summary>
        /// Ennemy Emp
        /// </summary>
        public bool IsEmp
        {
            get
            {
                return _is_emp;
            }
            set
            {
                // Setting the flag here touches no material; EnableEmp and EnableHeroEmp set it
                // and push Emp to the materials, and EnableSlow and EnableHeroSlow read it to hold
                // Slow back.
                _is_emp = value;
            }
        }
        /// <summary>
        /// Update Mesh Yaw Pitch Roll
        /// </summary>
        public bool YawPitchRollUpdate
        {
            get
            {
                return _ypr_update;
            }
            set
            {
                // Chooses which rotation build Update uses; Initialize sets it to true, so each
                // instance starts with the yaw-pitch-roll build until this is changed.
                _ypr_update = value;
            }
        }
        /// <summary>
        /// Blend State - <see cref="BlendState"/> 
        /// </summary>
        public BlendState BlendState
        {
            get
            {
                return _blend_state;
            }
            set
            {
                // Draw and DrawHexa put this on the graphics device and set Opaque again
                // afterwards; Additive also keeps every part out of DrawNormal and DrawDepth.
                _blend_state = value;
            }
        }
        /// <summary>
        /// Material Type
        /// </summary>
        public RenderManager.MaterialType MaterialType
        {
            get
            {
                return _material_type;
            }
            set
            {
                // Only the stored value changes; the materials created by GenerateTags stay as
                // they are. Default and None make DrawNormal, DrawDepth and DrawShadowCaster
                // return without drawing.
                _material_type = value;
            }
        }
        /// <summary>
        /// All Materials
        /// </summary>
        public List<SPG_BaseMaterial> CustomMaterial
        {
            get
            {
                return _custom_material;
            }
            set
            {
                // Many methods reach an entry through MaterialIndex, so a list set here has to
                // keep the same mesh-then-part order as the one GenerateTags builds.
                _custom_material = value;
            }
        }
        /// <summary>
        /// Drawble if Drawble and Visible are true
        /// </summary>
        public bool Drawable
        {
            get
            {
                return _drawable;
            }
            set
            {
                // When the game mode was Maze at Initialize, Draw and DrawSkySphere overwrite this
                // with the frustum test result on every call, so a value set here lasts only until
                // the next of those draws.
                _drawable = value;
            }
        }

        /// <summary>
        /// Bounding Sphere
        /// </summary>
        public BoundingSphere BoundingSphere
        {
            get
            {
                // Moves the model-space sphere by scale then position, without rotation. Example:
                // local centre (0,1,0) with radius 2, uniform scale 2 and position (10,0,0) give
                // centre (10,2,0) with radius 4.
                BoundingSphere ret =  _bounding_sphere.Transform(Matrix.CreateScale(_scale) * Matrix.CreateTranslation(_position));
                return ret;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SPG_CustomModel(Model mdl, RenderManager.MaterialType mat_type, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale)
        {

            // Position and rotation are cleared first; the caller's values reach the fields only
            // near the end of Initialize.
            _position = Vector3.Zero;
            _rotation = Vector3.Zero;

            // The Model is held by reference, so the tags and effect changes made through this
            // instance land on that shared Model object.
            _current_model = mdl;
            _material_type = mat_type;

            preload = true;
            
            // Initialize reads _current_model right away, so the model has to be assigned before
            // this call.
            Initialize(mat_type, ref position, ref rotation, ref scale);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public SPG_CustomModel(String file_path, RenderManager.MaterialType mat_type, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale, ContentManager content_manager)
        {
            _position = Vector3.Zero;
            _rotation = Vector3.Zero;

            // ContentManager.Load hands back its cached asset for a path it has already loaded, so
            // instances built from the same file share meshes, tags and effects.
            _current_model = content_manager.Load<Model>(file_path);

            preload = true;
            _material_type = mat_type;
            Initialize(mat_type, ref position, ref rotation, ref scale);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public SPG_CustomModel(String file_path, RenderManager.MaterialType mat_type, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale, ContentManager content_manager, bool allow_preload)
        {
            _position = Vector3.Zero;
            _rotation = Vector3.Zero;

            _current_model = content_manager.Load<Model>(file_path);

            _material_type = mat_type;

            // Unlike the other two constructors, this one lets the caller choose the caching flag.
            preload = allow_preload;

            Initialize(mat_type, ref position, ref rotation, ref scale);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Preload This Model Transformation for Faster Rendering
        /// </summary>
        public void SetStatic()
        {
            int i = 0;
            // Each mesh's world is its absolute bone matrix times the current _transform, so
            // SetStatic has to follow the Update that puts the model where it will stay.
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                // Same product that Update stores in the per-mesh cache, computed here once and
                // written straight into the materials.
                Matrix tmp_tr = _model_transforms[_current_model.Meshes[j].ParentBone.Index] * _transform;
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    Effect eff = _current_model.Meshes[j].MeshParts[k].Effect;
                    // Update Local Matrix
                    i = MaterialIndex(j, k);
                    // Material index counts the parts of all earlier meshes plus part index.
                    // With 2 parts per mesh, mesh 1 part 0 maps to entry 2. The index checks keep
                    // lookups inside the list when some parts produced no material.
                    if (_custom_material.Count > 0 && i < _custom_material.Count && _custom_material[i] != null)
                    {
                        // While IsStatic stays true, Draw skips the per-frame world update for
                        // this material, so later moves through Update no longer reach this part.
                        _custom_material[i].IsStatic = true;
                        // Set world
                        _custom_material[i].UpdateWorldEffectParameters(tmp_tr);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize(RenderManager.MaterialType mat_type, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale)
        {
            // Builds a first world matrix from the values the fields hold at this point, before
            // the caller's arguments are copied in below.
            _tmp_matrix = Matrix.Identity;
            // Scale goes first, then rotation, then translation. Example: scale 2, no rotation and
            // position (1,2,3) move vertex (1,0,0) to (2,0,0) and then to (3,2,3).
            Matrix.CreateScale(ref _scale, out _transform);

            // Create Yaw Pitch roll Matrix
            if(_ypr_update)
                _tmp_matrix = Matrix.CreateFromYawPitchRoll(_rotation.Y, _rotation.X, _rotation.Z);
            else
                _tmp_matrix = Matrix.CreateRotationY(_rotation.Y) * Matrix.CreateRotationX(_rotation.X) * Matrix.CreateRotationZ(_rotation.Z);
            
            // Apply rot to WorldMatrix
            Matrix.Multiply(ref _transform, ref _tmp_matrix, out _transform);

            // Translation is multiplied in last, so it is not scaled or rotated by the matrices
            // before it.
            _tmp_matrix = Matrix.CreateTranslation(_position);
            // Apply trans to WorldMatrix
            Matrix.Multiply(ref _transform, ref _tmp_matrix, out _transform);

            // Model Transformation
            _model_transforms = new Matrix[_current_model.Bones.Count];
            _model_transforms.Initialize();
            // Fills one entry per bone with that bone's transform combined with all of its
            // parents, giving each mesh's placement in model space.
            _current_model.CopyAbsoluteBoneTransformsTo(_model_transforms);

            // Default state of every new instance: shown, drawable, no Emp or Slow, yaw-pitch-roll
            // rotation and opaque blending.
            _drawable = true;
            _visible = true;
            _is_emp = false;
            _is_slow = false;
            _ypr_update = true;
            // Opaque also keeps the model eligible for DrawNormal and DrawDepth, which skip it
            // only when the blend state is Additive.
            _blend_state = BlendState.Opaque;

            // Test si on peut rendre ou pas par rapport a la camera dans le mode maze
            _need_drawable_test = GlobalDatas.GetCurrentGameMode() == GameMode.Maze;

            // The list has to exist before GenerateTags adds to it and before the Enable methods
            // called from there read it.
            _custom_material = new List<SPG_BaseMaterial>();

            // Runs with the bone matrices already copied and the material list empty, so entries
            // are appended in mesh-then-part order.
            GenerateTags(mat_type);
            // Only from here do the fields hold the caller's values; the next Update builds the
            // world matrix and per-mesh cache from them.
            _position = position;
            _rotation = rotation;
            _scale = scale;

            // Needs _model_transforms from above, since each mesh sphere is moved by its bone
            // matrix.
            BuildBoundingSphere();
            // Starts false so DrawShadowCaster draws the model unless the caller marks it
            // transparent.
            Transparent = false;   
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Build Model Bounding SPhere
        /// </summary>
        protected void BuildBoundingSphere()
        {
            // The zero-radius start at the origin is merged in, so the origin always lies inside
            // the result. Example: one mesh sphere at (5,0,0) with radius 1 merges to centre
            // (3,0,0) with radius 3.
            BoundingSphere ret = new BoundingSphere(Vector3.Zero, 0);

            // Create Result Bounding Sphere
            for (int i = 0; i < _current_model.Meshes.Count; ++i)
            {
                // Mesh spheres are given in bone space; transforming by the absolute bone matrix
                // puts them in model space before they are merged.
                BoundingSphere tmp = _current_model.Meshes[i].BoundingSphere.Transform(_model_transforms[_current_model.Meshes[i].ParentBone.Index]);
                ret = BoundingSphere.CreateMerged(ret, tmp);
            }

            _bounding_sphere = ret;

        }
        /// <summary>
        /// Generate Mesh Effects Tag Datas
        /// </summary>
        protected void GenerateTags(RenderManager.MaterialType mat_type)
        {
            // Holds one entry per mesh; Update overwrites entry j with mesh j's world, and the
            // draws read it by mesh index.
            _local_world = new List<Matrix>(_current_model.Meshes.Count);
            // Counts every part of every mesh, including parts that get no material, so it matches
            // what MaterialIndex returns for the same part.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                // A mesh with no parts stops construction; this also keeps the per-mesh part
                // counts that GetAverageAlpha divides by above zero.
                if (_current_model.Meshes[j].MeshParts.Count < 1)
                    throw new Exception("Invalid Mesh  " + _current_model.Meshes[j].Name);

                _local_world.Add(Matrix.Identity);

                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    // Get meshpart reference
                    ModelMeshPart meshpart = _current_model.Meshes[j].MeshParts[k];

                    // BasicEffect parts get a tag holding their texture and no material; the clone
                    // methods later read that texture back from the tag.
                    if (meshpart.Effect is BasicEffect)
                    {
                        BasicEffect eft = (BasicEffect)meshpart.Effect;
                        SPG_MeshTag tag = new SPG_MeshTag(eft.Texture);
                        meshpart.Tag = tag;
                    }
                    else if (meshpart.Effect is EffectMaterial)
                    {
                        // Enregistrement des proprietes
                        SPG_MeshTag tag = new SPG_MeshTag();

                        // An existing tag is kept, so only untagged parts receive a new, empty
                        // SPG_MeshTag.
                        if (meshpart.Tag == null)
                        {
                            meshpart.Tag = tag;
                        }

                        // Create Material
                        switch(mat_type)
                        {
                            // None and any type not listed both produce a plain SPG_BaseMaterial,
                            // so every EffectMaterial part adds exactly one entry.
                            case(RenderManager.MaterialType.None) :
                            default :
                                _custom_material.Add((SPG_BaseMaterial)new SPG_BaseMaterial(meshpart.Effect));
                                break;
                            case(RenderManager.MaterialType.Default) :
                                _custom_material.Add((SPG_BaseMaterial)new SPG_DefaultMaterial(meshpart.Effect));
                                break;
                            case(RenderManager.MaterialType.Lambert) :
                                _custom_material.Add((SPG_BaseMaterial)new SPG_LambertMaterial(meshpart.Effect));
                                break;
                            case(RenderManager.MaterialType.EnnemyLambert) :
                                _custom_material.Add((SPG_BaseMaterial)new SPG_EnnemyLambertMaterial(meshpart.Effect));
                                break;
                            case(RenderManager.MaterialType.JungleBossLambert) :
                                _custom_material.Add((SPG_BaseMaterial)new SPG_JungleBossLamberMapMaterial(meshpart.Effect));
                                break;
                            case(RenderManager.MaterialType.NormalMap) :
                                _custom_material.Add((SPG_BaseMaterial)new SPG_NormalMapMaterial(meshpart.Effect));
                                break;
                            case(RenderManager.MaterialType.HeroNormalMap) :
                                _custom_material.Add((SPG_BaseMaterial)new SPG_HeroNormalMapMaterial(meshpart.Effect));
                                break;
                            case(RenderManager.MaterialType.EnnemyNormalMap) :
                                _custom_material.Add(new SPG_EnnemyNormalMapMaterial(meshpart.Effect));
                                break;
                        }

                        // SelfIllume test
                        if (meshpart.Effect.Parameters["SelfIllumeMapEnabled"] != null)
                        {
                            // Runs while the list is still being filled, so only entries already
                            // added pass the index guard in that method; later parts of this mesh
                            // are reached when their own parameter is read.
                            EnableMeshSelfIllumeMap(_current_model.Meshes[j], meshpart.Effect.Parameters["SelfIllumeMapEnabled"].GetValueBoolean());
                        }

                        // Blink test
                        if (meshpart.Effect.Parameters["SelfIllumeBlinkFrequency"] != null && meshpart.Effect.Parameters["SelfIllumeBlinkMinValue"] != null)
                        {
                            float freq = meshpart.Effect.Parameters["SelfIllumeBlinkFrequency"].GetValueSingle();
                            float min = meshpart.Effect.Parameters["SelfIllumeBlinkMinValue"].GetValueSingle();

                            // Blinking turns on only when both values are above zero; a frequency
                            // of 2 with a minimum of 0 leaves the material unchanged.
                            if (freq > 0.0f && min > 0.0f)
                                BlinkMesh(_current_model.Meshes[j], freq, min);
                        }
                        // shadow castin test
                        if (meshpart.Effect.Parameters["CastShadow"] != null)
                        {
                            EnableMeshShadowCasting(_current_model.Meshes[j], meshpart.Effect.Parameters["CastShadow"].GetValueBoolean());
                        }
                        // Alpha Value Test
                        if (meshpart.Effect.Parameters["IsAlpha"] != null)
                        {
                            // i is this part's flat index; the guard keeps the write inside the
                            // list when fewer materials than parts exist so far.
                            if (i < _custom_material.Count)
                                _custom_material[i].IsAlpha = meshpart.Effect.Parameters["IsAlpha"].GetValueBoolean();
                        }
                        // Texture Translate Test
                        if (meshpart.Effect.Parameters["TextureScaling"] != null && meshpart.Effect.Parameters["TextureTranslation"] != null)
                        {
                            // Scale is assigned and the translation is passed through
                            // UpdateTextureTranslation, while the public TextureTranslate methods
                            // assign the property directly.
                            Vector2 scale = meshpart.Effect.Parameters["TextureScaling"].GetValueVector2();
                            Vector2 trans = meshpart.Effect.Parameters["TextureTranslation"].GetValueVector2();
                            if (i < _custom_material.Count)
                            {
                                ((SPG_DefaultMaterial)_custom_material[i]).TextureScale = scale;
                                ((SPG_DefaultMaterial)_custom_material[i]).UpdateTextureTranslation(trans);
                            }
                        }
                        // shadowtype
                        if (meshpart.Effect.Parameters["ShadowType"] != null)
                        {
                            // Copies the current shadow quality option into the effect once, when
                            // the model is built; a later change of that option is not pushed
                            // here.
                            meshpart.Effect.Parameters["ShadowType"].SetValue(GlobalDatas.Instance.OptionsDatas.ShadowQuality);
                        }
                    }

                    ++i;
                }
            }
        }
        #endregion

        #region Custom Methods

        /// <summary>
        /// Flat index is the part count of every earlier mesh plus the part number. Example: meshes
        /// with 3, 1 and 2 parts put mesh 2 part 1 at 3 + 1 + 1 = 5. The loop runs on every call.
        /// </summary>
        private int MaterialIndex(int mesh, int part)
        {
            int index = part;
            for (int i = 0; i < mesh; i++)
                index += _current_model.Meshes[i].MeshParts.Count;
            return index;
        }

        /// <summary>
        /// Return Corresponding Mesh
        /// </summary>
        public ModelMesh GetMesh(String name)
        {
            // Returns the first mesh whose name matches, or null when no mesh has that name.
            ModelMesh ret = null;

            for (int i = 0; i < _current_model.Meshes.Count; ++i)
            {
                ModelMesh tmp = _current_model.Meshes[i];
                if (_current_model.Meshes[i].Name == name)
                {
                    return _current_model.Meshes[i];
                }
            }
            return ret;
        }
        /// <summary>
        /// Allow Change Effect for a Mesh
        /// </summary>
        public void SetMeshEffect(ModelMesh mesh, Effect effect)
        {
            // While hidden, no effect is swapped and no tag cache changes.
            if (!_visible)
                return;

            for (int j = 0; j < mesh.MeshParts.Count; j++)
            {
                // The replaced effect goes into the tag so RestoreEffect can put it back; a second
                // swap before RestoreEffect overwrites the cache with the effect set by the first
                // swap.
                SPG_MeshTag tag = (SPG_MeshTag)mesh.MeshParts[j].Tag;
                if (tag != null)
                    tag.CachedEffect = mesh.MeshParts[j].Effect;

                // The same effect instance goes on every part, so a parameter changed on it
                // reaches all of these parts at once.
                mesh.MeshParts[j].Effect = effect;
            }
        }
        /// <summary>
        /// Allow Change Effect for a Mesh
        /// </summary>
        public void SetMeshEffect(String name, Effect effect)
        {
            if (!_visible)
                return;
            // Stops at the first mesh with that name; later meshes with the same name are left
            // alone.
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == name)
                {
                    SetMeshEffect(_current_model.Meshes[j], effect);
                    return;
                }
            }
        }
        /// <summary>
        /// Allow Change Effect for a Model
        /// </summary>
        public void SetModelEffect(Effect effect)
        {
            if (!_visible)
                return;
            for (int k = 0; k < _current_model.Meshes.Count; ++k)
            {
                // Each mesh goes through the single-mesh swap, so every part's previous effect is
                // cached in its tag.
                SetMeshEffect(_current_model.Meshes[k] ,effect);
            }
        }
        /// <summary>
        /// Allow Change Effect for a Mesh and Keep Values
        /// </summary>
        public void SetMeshEffectAndClone(ModelMesh mesh, Effect effect)
        {
            if (!_visible)
                return;

            for (int j = 0; j < mesh.MeshParts.Count; j++)
            {
                SPG_MeshTag tag = (SPG_MeshTag)mesh.MeshParts[j].Tag;
                // A clone per part gives each part its own parameter values, so the texture set
                // below differs per part without changing the effect passed in.
                Effect clon = effect.Clone();

                if (tag != null)
                {
                    tag.CachedEffect = mesh.MeshParts[j].Effect;
                    // TextureEnabled follows whether the tag carries a texture, so parts whose tag
                    // holds none draw untextured with the clone.
                    clon.Parameters["TextureEnabled"].SetValue(tag.Texture == null ? false : true);
                    if (tag.Texture != null)
                        clon.Parameters["Texture"].SetValue((Texture)tag.Texture);
                }
                mesh.MeshParts[j].Effect = clon;
            }
        }
        /// <summary>
        /// Allow Change Effect for a Mesh
        /// </summary>
        public void SetMeshEffectAndClone(String name, Effect effect)
        {
            if (!_visible)
                return;

            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == name)
                {
                    SetMeshEffectAndClone(_current_model.Meshes[j], effect);
                    return;
                }
            }
        }
        /// <summary>
        /// Allow Change Effect for a Model
        /// </summary>
        public void SetModelEffectAndClone(Effect effect)
        {
            if (!_visible)
                return;

            for (int k = 0; k < _current_model.Meshes.Count; ++k)
            {
                for (int j = 0; j < _current_model.Meshes[k].MeshParts.Count; j++)
                {
                    // Each part again gets its own clone so the per-part texture settings do not
                    // interfere.
                    Effect clon = effect.Clone();
                    // Unlike the per-mesh clone variant, the old effect is not cached in the tag
                    // here, so SaveEffect has to run first if RestoreEffect must bring it back.
                    SPG_MeshTag tag = (SPG_MeshTag)_current_model.Meshes[k].MeshParts[j].Tag;
                    if (tag != null)
                    {
                        // Texture parameters are written only when the clone has a TextureEnabled
                        // parameter.
                        if (clon.Parameters["TextureEnabled"] != null)
                        {
                            clon.Parameters["TextureEnabled"].SetValue(tag.Texture == null ? false : true);
                            if (tag.Texture != null)
                                clon.Parameters["Texture"].SetValue((Texture)tag.Texture);
                        }
                    }
                    _current_model.Meshes[k].MeshParts[j].Effect = clon;
                }
            }
        }

        /// <summary>
        /// Allow Access to Internal Material
        /// </summary>
        public SPG_BaseMaterial GetMaterial(ModelMesh mesh)
        {
            // Returns the material of the first part of the given mesh whose index lies inside the
            // list, or null when the mesh belongs to another model or no index fits.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            return _custom_material[i];
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Change Color on Effets
        /// </summary>
        public void ChangeColor(Vector3 color)
        {
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    ModelMeshPart meshpart = _current_model.Meshes[j].MeshParts[k];
                    // Writes to whatever effect the part holds now, which after a swap or a helper
                    // pass is the replacement rather than the part's own effect.
                    meshpart.Effect.Parameters["TargetColor"].SetValue(color);
                }
            }
        }
        /// <summary>
        /// Allow Shadow Casting for all
        /// </summary>
        public void EnableShadowCasting(bool enable)
        {
            // Only entries that are SPG_LambertMaterial or derive from it pass the type test; null
            // entries and other materials are skipped.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_LambertMaterial)
                    {
                        ((SPG_LambertMaterial)_custom_material[i]).CastShadow = enable;
                    }
                }
            }
        }
        /// <summary>
        /// Allow Shadow Catching for all
        /// </summary>
        public void EnableShadowCatching(bool enable)
        {
            // Differs from casting by also pushing the flag into the part's current effect through
            // UpdateCatchShadowParameter.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_LambertMaterial)
                    {
                        ((SPG_LambertMaterial)_custom_material[i]).CatchShadow = enable;
                        ((SPG_LambertMaterial)_custom_material[i]).UpdateCatchShadowParameter(_current_model.Meshes[j].MeshParts[k].Effect, enable);
                    }
                }
            }
        }
        /// <summary>
        /// Allow Shadow Casting for a Mesh
        /// </summary>
        public void EnableMeshShadowCasting(ModelMesh mesh, bool enable)
        {
            // The mesh is matched by reference, so a mesh taken from another model matches nothing
            // and nothing changes.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_LambertMaterial)
                        {
                            ((SPG_LambertMaterial)_custom_material[i]).CastShadow = enable;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Allow Shadow Catching for a Mesh
        /// </summary>
        public void EnableMeshShadowCatching(ModelMesh mesh, bool enable)
        {
            // Sets only the material flag; unlike EnableShadowCatching it does not push the value
            // into the part's effect.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_LambertMaterial)
                        {
                            ((SPG_LambertMaterial)_custom_material[i]).CatchShadow = enable;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Allow Shadow Casting & Catching for all
        /// </summary>
        public void EnableShadow(bool enable)
        {
            // Sets casting and catching together to the same value on every Lambert material.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_LambertMaterial)
                    {
                        ((SPG_LambertMaterial)_custom_material[i]).CatchShadow = enable;
                        ((SPG_LambertMaterial)_custom_material[i]).CastShadow = enable;
                    }
                }
            }
        }
        /// <summary>
        /// Allow Shadow Casting & Catching for a Mesh
        /// </summary>
        public void EnableMeshShadow(ModelMesh mesh, bool enable)
        {
            // Both shadow flags for the parts of one mesh, matched by reference.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_LambertMaterial)
                        {
                            ((SPG_LambertMaterial)_custom_material[i]).CatchShadow = enable;
                            ((SPG_LambertMaterial)_custom_material[i]).CastShadow = enable;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Allow Shadow Casting & Catching for a Mesh
        /// </summary>
        public void EnableMeshShadow(String meshname, bool enable)
        {
            // Keeps looping after a match, so every mesh carrying that name is changed, not just
            // the first.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == meshname)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_LambertMaterial)
                        {
                            ((SPG_LambertMaterial)_custom_material[i]).CatchShadow = enable;
                            ((SPG_LambertMaterial)_custom_material[i]).CastShadow = enable;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Allow Self Illume for all
        /// </summary>
        /// <param name="enable"></param>
        public void EnableSelfIllumeMap(bool enable)
        {
            // Only materials reporting HasSelfIllume are changed; the mesh variants below write
            // the flag without that check.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count && ((SPG_DefaultMaterial)_custom_material[i]).HasSelfIllume)
                    {
                        ((SPG_DefaultMaterial)_custom_material[i]).SelfIllumeEnable = enable;
                    }
                }
            }
        }
        /// <summary>
        /// Allow Self Illume for a Mesh
        /// </summary>
        /// <param name="enable"></param>
        public void EnableMeshSelfIllumeMap(ModelMesh mesh, bool enable)
        {
            // Also called from GenerateTags with the shader's own SelfIllumeMapEnabled value.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            ((SPG_DefaultMaterial)_custom_material[i]).SelfIllumeEnable = enable;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Allow Self Illume for a Mesh
        /// </summary>
        /// <param name="enable"></param>
        public void EnableMeshSelfIllumeMap(String mesh_name, bool enable)
        {
            // Like the mesh variant but matched by name; every mesh with that name is changed.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == mesh_name)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            ((SPG_DefaultMaterial)_custom_material[i]).SelfIllumeEnable = enable;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Change Alpha Direction
        /// 1 - Transparent -> Normal
        /// -1 - Normal -> Transparent
        /// </summary>
        public void AlphaDirection(float direction)
        {
             // Writes the same direction to every in-range material, following the summary's 1 and
             // -1 meanings.
             int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_DefaultMaterial)_custom_material[i]).AlphaDirection = direction;
                    }
                }
            }
        }
        /// <summary>
        /// Sets alpha threshold where alpha testing will cut out pixels
        /// </summary>
        public void AlphaThreshold(float threshold)
        {
             // Writes the same threshold to every in-range material.
             int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_DefaultMaterial)_custom_material[i]).AlphaThreshold = threshold;
                    }
                }
            }
        }
        /// <summary>
        /// Allow Self Illume Blinking
        /// </summary>
        public void Blink(float freq, float min)
        {
             // Frequency and minimum are written to every in-range material; GenerateTags reaches
             // the per-mesh version only when both shader values are above zero, but this method
             // has no such check.
             int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_DefaultMaterial)_custom_material[i]).BlinkFrequency = freq;
                        ((SPG_DefaultMaterial)_custom_material[i]).BlinkMinValue = min;
                    }
                }
            }
        }
        /// <summary>
        /// Allow Self Illume Blinking for a Mesh
        /// </summary>
        public void BlinkMesh(ModelMesh mesh, float freq, float min)
        {
            // Called from GenerateTags while the list is filling, so only entries already added
            // are reached.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count && _custom_material[i] != null)
                        {
                            ((SPG_DefaultMaterial)_custom_material[i]).BlinkFrequency = freq;
                            ((SPG_DefaultMaterial)_custom_material[i]).BlinkMinValue = min;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Allow Self Illume Blinking for a Mesh
        /// </summary>
        public void BlinkMesh(String mesh_name, float freq, float min)
        {
            // Matched by name, with every mesh of that name changed.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == mesh_name)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            ((SPG_DefaultMaterial)_custom_material[i]).BlinkFrequency = freq;
                            ((SPG_DefaultMaterial)_custom_material[i]).BlinkMinValue = min;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Allow Texture Scaling for a Mesh
        /// </summary>
        public void TextureScale(Vector2 tex_scale)
        {
            // Replaces the scale, while AddTextureScale adds to it. Example: a scale of (1,1)
            // followed by AddTextureScale((0.5,0)) gives (1.5,1).
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_DefaultMaterial)_custom_material[i]).TextureScale = tex_scale;
                    }
                }
            }
        }
        /// <summary>
        /// Allow Texture Scaling for a Mesh
        /// </summary>
        public void AddTextureScale(Vector2 tex_scale)
        {
            // Adds to the scale each material already holds, so repeated calls keep growing it.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_DefaultMaterial)_custom_material[i]).TextureScale += tex_scale;
                    }
                }
            }
        }
        /// <summary>
        /// Allow Texture Translate Animation
        /// </summary>
        public void TextureTranslate(Vector2 tex_translate)
        {
            // Replaces the translation on every in-range material.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_DefaultMaterial)_custom_material[i]).TextureTranslation = tex_translate;
                    }
                }
            }
        }
        /// <summary>
        /// Allow Texture Translate Animation for a Mesh
        /// </summary>
        public void MeshTextureTranslate(String mesh_name, Vector2 tex_translate)
        {
            // Changes only parts of meshes with the given name; every such mesh is changed.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == mesh_name)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                             ((SPG_DefaultMaterial)_custom_material[i]).TextureTranslation = tex_translate;
                         }
                    }
                }
            }
        }
        /// <summary>
        /// Allow Texture Translate Animation
        /// </summary>
        public void AddTextureTranslate(Vector2 tex_translate)
        {
            // Adds to the existing offset, so calling it each frame scrolls the texture. Example:
            // adding (0.01,0) on 60 calls moves the offset by (0.6,0).
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_DefaultMaterial)_custom_material[i]).TextureTranslation += tex_translate;
                    }
                }
            }
        }
        /// <summary>
        /// Allow Get Average of alpha
        /// </summary>
        public float GetAverageAlpha()
        {
            // Takes the mean of per-mesh means. Example: mesh 0 with part alphas 1.0 and 0.5 gives
            // 0.75, mesh 1 with one part at 0.25 gives 0.25, and the result is (0.75 + 0.25) / 2 =
            // 0.5.
            float toret = 0.0f;
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                float mesh_sum = 0.0f;
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        mesh_sum += ((SPG_DefaultMaterial)_custom_material[i]).Alpha;
                    }
                }
                // Parts without a material still count in the divisor, adding 0 to the sum.
                toret += mesh_sum / _current_model.Meshes[j].MeshParts.Count;
            }
            // With no meshes this is 0 / 0 in float arithmetic, which gives NaN.
            return toret / _current_model.Meshes.Count;
        }
        /// <summary>
        /// Set Alpha For All Meshes
        /// </summary>
        public void SetAlpha(float alpha)
        {
            // Each in-range material gets the value, and IsAlpha is derived from it.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        _custom_material[i].Alpha = alpha;
                        // Anything below 1.0 marks the material as alpha: 1.0 gives false, 0.99
                        // gives true. An alpha material is kept out of DrawNormal and DrawDepth.
                        _custom_material[i].IsAlpha = alpha < 1.0f;
                    }
                }
            }
        }
        /// <summary>
        /// Set Alpha For a Mesh
        /// </summary>
        public void SetMeshAlpha(ModelMesh mesh, float alpha)
        {
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            // Same alpha value and IsAlpha rule as SetAlpha, limited to the mesh
                            // matched by reference.
                            _custom_material[i].Alpha = alpha;
                            _custom_material[i].IsAlpha = alpha < 1.0f;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Set Alpha For a Mesh
        /// </summary>
        public void SetMeshAlpha(String mesh_name, float alpha)
        {
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == mesh_name)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            // Same rule, limited to meshes whose name matches; every such mesh is
                            // changed.
                            _custom_material[i].Alpha = alpha;
                            _custom_material[i].IsAlpha = alpha < 1.0f;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Enable Mesh Alpha
        /// </summary>
        public void EnableMeshAlpha(ModelMesh mesh, bool val)
        {
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            // Sets only the flag; the stored alpha value stays as it is.
                            _custom_material[i].IsAlpha = val;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Delete Emp or Slow (Effect)
        /// </summary>
        public void DeleteHit()
        {
            // Clears Hit and its timer on enemy Lambert materials only; other materials are
            // untouched.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_EnnemyLambertMaterial)
                    {
                        ((SPG_EnnemyLambertMaterial)_custom_material[i]).Hit = false;
                        ((SPG_EnnemyLambertMaterial)_custom_material[i]).HitTimer = 0.0f;
                    }
                }
            }
        }
        /// <summary>
        /// Start Emp or Slow Animation for a Mesh
        /// </summary>
        public void HitMesh(ModelMesh mesh)
        {
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        // Setting the timer to 0 restarts the effect even when it is already
                        // running.
                        if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_EnnemyLambertMaterial)
                        {
                            ((SPG_EnnemyLambertMaterial)_custom_material[i]).Hit = true;
                            ((SPG_EnnemyLambertMaterial)_custom_material[i]).HitTimer = 0.0f;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Start Emp or Slow Animation for a Mesh
        /// </summary>
        public void HitMesh(String mesh_name)
        {
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == mesh_name)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_EnnemyLambertMaterial)
                        {
                            ((SPG_EnnemyLambertMaterial)_custom_material[i]).Hit = true;
                            ((SPG_EnnemyLambertMaterial)_custom_material[i]).HitTimer = 0.0f;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Start Emp or Slow Animation
        /// </summary>
        public void Hit()
        {
            // Starts the hit on every enemy Lambert material of the model, again with the timer
            // reset to 0.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_EnnemyLambertMaterial)
                    {
                        ((SPG_EnnemyLambertMaterial)_custom_material[i]).Hit = true;
                        ((SPG_EnnemyLambertMaterial)_custom_material[i]).HitTimer = 0.0f;
                    }
                }
            }
        }
        /// <summary>
        /// Enable Emp for Jungle Boss
        /// </summary>
        /// <param name="enable"></param>
        public void EnableJungleBossBerserk(bool enable)
        {
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    // Only jungle boss materials are changed; the colour is one of two fixed RGBA
                    // vectors chosen by enable.
                    if (i < _custom_material.Count && _custom_material[i] != null && _custom_material[i] is SPG_JungleBossLamberMapMaterial)
                    {
                        ((SPG_JungleBossLamberMapMaterial)_custom_material[i]).Slow = enable;
                        ((SPG_JungleBossLamberMapMaterial)_custom_material[i]).ChangeSlowColor(enable ? new Vector4(1.0f, 0.5f, 0.0f, 1.0f) : new Vector4(0.0f, 0.8f, 0.2f, 0.0f));
                    }
                }
            }
        }
        /// <summary>
        /// Enable Emp for Ennemy
        /// </summary>
        /// <param name="enable"></param>
        public void EnableEmp(bool enable)
        {
            // The flag is stored first so EnableSlow can see that Emp is active.
            _is_emp = enable;
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_EnnemyLambertMaterial)_custom_material[i]).Emp = enable;
                        // Puts back a slow that was held off during Emp. Example: EnableEmp(true),
                        // then EnableSlow(true) stores only the flag, and EnableEmp(false) clears
                        // Emp and sets Slow on the materials.
                        if (!enable && _is_slow)
                        {
                            ((SPG_EnnemyLambertMaterial)_custom_material[i]).Slow = _is_slow;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Enable Emp for a Mesh
        /// </summary>
        /// <param name="enable"></param>
        public void EnableEmpMesh(ModelMesh mesh, bool enable)
        {
            // Changes the materials only; _is_emp is left as it was, so EnableSlow does not see
            // this Emp.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j] == mesh)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            ((SPG_EnnemyLambertMaterial)_custom_material[i]).Emp = enable;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Enable Emp for a Mesh
        /// </summary>
        /// <param name="enable"></param>
        public void EnableEmpMesh(String mesh_name, bool enable)
        {
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == mesh_name)
                {
                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            ((SPG_EnnemyLambertMaterial)_custom_material[i]).Emp = enable;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Enable Slow
        /// </summary>
        public void EnableSlow(bool enable)
        {
            // The flag is kept even when Emp blocks the material change, so a later
            // EnableEmp(false) can still apply it.
            _is_slow = enable;
            if (_is_emp)
                return;
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_EnnemyLambertMaterial)_custom_material[i]).Slow = enable;
                    }
                }
            }
        }
        /// <summary>
        /// Enable Hero Emp
        /// </summary>
        public void EnableHeroEmp(bool enable)
        {
            // Same interplay as EnableEmp, for hero materials, sharing the same _is_emp and
            // _is_slow flags.
            _is_emp = enable;
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_HeroNormalMapMaterial)_custom_material[i]).Emp = enable;
                        if (!enable && _is_slow)
                        {
                            ((SPG_HeroNormalMapMaterial)_custom_material[i]).Slow = _is_slow;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Enable Hero Slow
        /// </summary>
        public void EnableHeroSlow(bool enable)
        {
            // As EnableSlow: the flag is stored, but materials change only when no Emp is active.
            _is_slow = enable;
            if (_is_emp)
                return;
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_HeroNormalMapMaterial)_custom_material[i]).Slow = enable;
                    }
                }
            }
        }
        /// <summary>
        /// Enable Hero Berserk
        /// </summary>
        public void EnableHeroBerserk(bool enable)
        {
            // Clears Slow on the materials but leaves _is_slow, so a later EnableHeroEmp(false)
            // with _is_slow set turns Slow back on.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count)
                    {
                        ((SPG_HeroNormalMapMaterial)_custom_material[i]).Slow = false;
                        ((SPG_HeroNormalMapMaterial)_custom_material[i]).Berserk = enable;
                    }
                }
            }
        }
        /// <summary>
        /// Set Texture
        /// </summary>
        /// <param name="texture"></param>
        public void SetTexture(Texture2D texture)
        {
            // Writes to the current effect of every part; the texture kept in BasicEffect tags
            // stays as it was.
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    Effect eft = _current_model.Meshes[j].MeshParts[k].Effect;
                    eft.Parameters["Texture"].SetValue((Texture)texture);
                }
            }
        }
        /// <summary>
        /// Set Self illume Map
        /// </summary>
        public void SetSelfIllume(Texture2D texture)
        {
            // Sets the self-illumination map on the current effect of every part, with no index
            // check.
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    Effect eft = _current_model.Meshes[j].MeshParts[k].Effect;
                    eft.Parameters["SelfIllumeMap"].SetValue((Texture)texture);
                }
            }
        }
        /// <summary>
        /// Set Self illume Map
        /// </summary>
        public void SetMeshSelfIllume(String mesh_name, Texture2D texture)
        {
            // Only parts whose flat index lies inside the material list get the map, on their
            // current effect.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                if (_current_model.Meshes[j].Name == mesh_name)
                {

                    for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                    {
                        i = MaterialIndex(j, k);
                        if (i < _custom_material.Count)
                        {
                            Effect eft = _current_model.Meshes[j].MeshParts[k].Effect;
                            eft.Parameters["SelfIllumeMap"].SetValue((Texture)texture);
                        }
                    }
                }
            }
        }

        #endregion
        
        #region Additionnal Methods
        
        /// <summary>
        /// Update Lighting parameters
        /// </summary>
        public void UpdateLighting()
        {
            // Every non-null in-range material is cast to SPG_LambertMaterial, so this needs a
            // model built with a Lambert-based material type.
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    ModelMeshPart meshpart = _current_model.Meshes[j].MeshParts[k];
                    // Update Local Matrix
                    i = MaterialIndex(j, k);
                    if (_custom_material.Count > 0 && i < _custom_material.Count && _custom_material[i] != null)
                    {
                        ((SPG_LambertMaterial)_custom_material[i]).UpdateLighting();
                    }
                }
            }
        }

        /// <summary>
        /// Update Matrix
        /// </summary>
        public virtual void Update()
        {
            // Transform from Scale, Rotation, Location to the World Matrix
            Matrix.CreateScale(ref _scale, out _transform);

            // Create Yaw Pitch roll Matrix
            if (_ypr_update)
                _tmp_matrix = Matrix.CreateFromYawPitchRoll(_rotation.Y, _rotation.X, _rotation.Z);
            else
                _tmp_matrix = Matrix.CreateRotationY(_rotation.Y) * Matrix.CreateRotationX(_rotation.X) * Matrix.CreateRotationZ(_rotation.Z);
 
            // Apply rot to WorldMatrix
            Matrix.Multiply(ref _transform, ref _tmp_matrix, out _transform);

            _tmp_matrix = Matrix.CreateTranslation(_position);

            // Apply trans to WorldMatrix
            Matrix.Multiply(ref _transform, ref _tmp_matrix, out _transform);

            // Per-mesh world = absolute bone matrix × model world; Draw, DrawNormal, DrawDepth and
            // DrawShadowCaster read these entries.
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                // Update Local Matrix
                _local_world[j] = _model_transforms[_current_model.Meshes[j].ParentBone.Index] * _transform;
            }
        }
        /// <summary>
        /// Save Effect Data to draw in other mode
        /// </summary>
        public void SaveEffect()
        {
            // Stores each tagged part's current effect, to be called before passes that overwrite
            // effects without caching them.
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    SPG_MeshTag tag = (SPG_MeshTag)_current_model.Meshes[j].MeshParts[k].Tag;
                    if (tag != null)
                    {

                        tag.CachedEffect = _current_model.Meshes[j].MeshParts[k].Effect;
                    }
                }
            }
        }

        /// <summary>
        /// Restore Effect Data to draw in other mode
        /// </summary>
        public void RestoreEffect()
        {
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    SPG_MeshTag tag = (SPG_MeshTag)_current_model.Meshes[j].MeshParts[k].Tag;
                    // Restores only parts with a cached effect, then clears the cache, so a second
                    // RestoreEffect leaves the parts as they are.
                    if (tag != null && tag.CachedEffect != null)
                    {
                        _current_model.Meshes[j].MeshParts[k].Effect = tag.CachedEffect;
                        tag.CachedEffect = null;
                    }
                }
            }
        }

        /// <summary>
        /// Update Draw
        /// </summary>
        public virtual void Draw()
        {   
            // Check Bounding Sphere Visibility
            if (_need_drawable_test)
            {
                // Disjoint hides the model; Intersects or Contains keep it drawable. The test uses
                // the BoundingSphere property, which leaves rotation out.
                _drawable = FlatRedBall.Graphics.Renderer.Camera.BoundingFrustum.Contains(BoundingSphere) == Microsoft.Xna.Framework.ContainmentType.Disjoint ? false : true;
            }

            if (!_visible || !_drawable)
            {
                return;
            }

            int i = 0;
            // The instance's blend state stays on the device for the whole model and is set back
            // to Opaque at the end.
            FlatRedBallServices.GraphicsDevice.BlendState = _blend_state;

            // With high texture quality the first three samplers use anisotropic wrap; samplers 3
            // and 4 use the same clamp sampler in both branches.
            if (GlobalDatas.Instance.OptionsDatas.TextureQuality)
            {
                FlatRedBallServices.GraphicsDevice.SamplerStates[0] = RenderManager.Instance.SamplerAnisotropicWrap; 
                FlatRedBallServices.GraphicsDevice.SamplerStates[1] = RenderManager.Instance.SamplerAnisotropicWrap; 
                FlatRedBallServices.GraphicsDevice.SamplerStates[2] = RenderManager.Instance.SamplerAnisotropicWrap; 
                FlatRedBallServices.GraphicsDevice.SamplerStates[3] = RenderManager.Instance.SamplerLinearClampPoint;
                FlatRedBallServices.GraphicsDevice.SamplerStates[4] = RenderManager.Instance.SamplerLinearClampPoint;
           }
           else
            { 
                FlatRedBallServices.GraphicsDevice.SamplerStates[0] = RenderManager.Instance.SamplerLinearWrap; 
                FlatRedBallServices.GraphicsDevice.SamplerStates[1] = RenderManager.Instance.SamplerLinearWrap; 
                FlatRedBallServices.GraphicsDevice.SamplerStates[2] = RenderManager.Instance.SamplerLinearWrap;
                FlatRedBallServices.GraphicsDevice.SamplerStates[3] = RenderManager.Instance.SamplerLinearClampPoint;
                FlatRedBallServices.GraphicsDevice.SamplerStates[4] = RenderManager.Instance.SamplerLinearClampPoint;
            }
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    Effect eff = _current_model.Meshes[j].MeshParts[k].Effect;
                    i = MaterialIndex(j, k);
                    // Material parameters go first, then view-projection, then world unless the
                    // material is static.
                    if(_custom_material.Count > 0 && i < _custom_material.Count && _custom_material[i] != null)
                    {
                        // Update Material Effect information
                        _custom_material[i].UpdateEffectParameters();
                        _custom_material[i].UpdateViewProjEffectParameters();  
                        // Static materials keep the world that SetStatic wrote, so Update moves
                        // are ignored for them.
                        if (!_custom_material[i].IsStatic)
                        {
                            _custom_material[i].UpdateWorldEffectParameters(_local_world[j]);
                        }
                    }

                    for (int l = 0; l < eff.CurrentTechnique.Passes.Count; l++)
                    {
                            // Draw with pass
                            eff.CurrentTechnique.Passes[l].Apply();
                            _current_model.Meshes[j].Draw();
                    }
                }
            }
            // Opaque is set again so the next object drawn does not inherit this model's blend
            // state.
            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
        }
        /// <summary>
        /// Draw Normal Mapping
        /// </summary>
        public void DrawNormal()
        {   
            // Models with Default or None materials, hidden or culled ones, are left out of the
            // normal pass.
            if(!_visible || !_drawable || _material_type == RenderManager.MaterialType.Default || _material_type == RenderManager.MaterialType.None)
                return;
            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {         
                    i = MaterialIndex(j, k);
                    // Skips additive models and alpha materials; parts without a material entry in
                    // range are skipped too.
                    if (_blend_state != BlendState.Additive && i < _custom_material.Count && !_custom_material[i].IsAlpha)
                    {
                        // The part's effect is replaced by the shared normal effect and left that
                        // way; SaveEffect before and RestoreEffect after are needed for Draw to
                        // use the part's own effect again.
                        _current_model.Meshes[j].MeshParts[k].Effect = RenderManager.Instance.NormalEffect ;

                        // The world comes from the per-mesh cache, so Update must have run this
                        // frame.
                        RenderManager.Instance.SetNormalParameters(_local_world[j]);
                        _current_model.Meshes[j].MeshParts[k].Effect.CurrentTechnique.Passes[0].Apply();
                        _current_model.Meshes[j].Draw();    
                    }

                }
            }
        }
        /// <summary>
        /// Draw Depth
        /// </summary>
        public void DrawDepth()
        {
            if (!_visible || !_drawable || _material_type == RenderManager.MaterialType.Default || _material_type == RenderManager.MaterialType.None)
                return;

            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (_blend_state != BlendState.Additive && i < _custom_material.Count && !_custom_material[i].IsAlpha)
                    {
                        // Same replacement and restore rule as the normal pass, with the shared
                        // depth effect.
                        _current_model.Meshes[j].MeshParts[k].Effect = RenderManager.Instance.DepthEffect;
                        RenderManager.Instance.SetDepthWorldParameter(_local_world[j]);
                        _current_model.Meshes[j].MeshParts[k].Effect.CurrentTechnique.Passes[0].Apply();
                        _current_model.Meshes[j].Draw();
                    }

                }
            }
        }
        /// <summary>
        /// Draw Shadow Caster
        /// </summary>
        public void DrawShadowCaster()
        {
            // A transparent model casts no shadow, whatever CastShadow its materials hold.
            if (Transparent)
                return;
            if (!_visible || !_drawable || _material_type == RenderManager.MaterialType.Default || _material_type == RenderManager.MaterialType.None)
                return;

            int i = 0;
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    i = MaterialIndex(j, k);
                    if (i < _custom_material.Count && _custom_material[i] != null)
                    {
                        // Non-Lambert materials give null here and are skipped.
                        SPG_LambertMaterial lambert = _custom_material[i] as SPG_LambertMaterial;

                        if (lambert != null && lambert.CastShadow)
                        {
                            // The part keeps the shared shadow depth effect after this, as in the
                            // other helper passes.
                            _current_model.Meshes[j].MeshParts[k].Effect = RenderManager.Instance.ShadowDepthEffect;
                            RenderManager.Instance.SetShadowDepthWorldParameter(_local_world[j]);
                            _current_model.Meshes[j].MeshParts[k].Effect.CurrentTechnique.Passes[0].Apply();
                            _current_model.Meshes[j].Draw(); 
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Draw for Hexa Buffer Draw
        /// </summary>
        public virtual void DrawHexa()
        {
            // Has no frustum test and ignores the drawable flag; only visibility stops it.
            if (!_visible)
                return;

            int i = 0;
            FlatRedBallServices.GraphicsDevice.BlendState = _blend_state;
            FlatRedBallServices.GraphicsDevice.SamplerStates[0] = RenderManager.Instance.SamplerLinearWrap;
            Matrix tmp_tr = Matrix.Identity;

            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
               // The world is built here from _transform instead of the per-mesh cache, so only
               // _transform has to be current.
               tmp_tr = _model_transforms[_current_model.Meshes[j].ParentBone.Index] * _transform;
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    Effect eff = _current_model.Meshes[j].MeshParts[k].Effect;
 
                    for (int l = 0; l < eff.CurrentTechnique.Passes.Count; l++)
                    {
                        i = MaterialIndex(j, k);
                        if (_custom_material.Count > 0 && i < _custom_material.Count && _custom_material[i] != null)
                        {
                            // Update Material Effect information
                            _custom_material[i].UpdateViewProjEffectParameters();
                            // Every material gets the world on each pass here, whether or not it
                            // is static.
                            _custom_material[i].UpdateWorldEffectParameters(tmp_tr);
                            _custom_material[i].UpdateEffectParameters();
                        }
                        // Draw with pass
                        eff.CurrentTechnique.Passes[l].Apply();
                        _current_model.Meshes[j].Draw();
                    }
                }
            }
            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
        }
        /// <summary>
        /// Render Skysphere manually
        /// </summary>
        /// <param name="ViewProjection"></param>
        public void DrawSkySphere(Matrix ViewProjection)
        {  
            // Check Bounding Sphere Visibility
            if (_need_drawable_test)
            {
                // Same culling as Draw, using the bounding sphere without rotation.
                _drawable = FlatRedBall.Graphics.Renderer.Camera.BoundingFrustum.Contains(BoundingSphere) == Microsoft.Xna.Framework.ContainmentType.Disjoint ? false : true;
            }
            if (!_visible || !_drawable)
            {
                return;
            }
            int i = 0;

            // Sets only sampler 0 and leaves the blend state as the device has it.
            FlatRedBallServices.GraphicsDevice.SamplerStates[0] = RenderManager.Instance.SamplerLinearWrap;
          
            for (int j = 0; j < _current_model.Meshes.Count; ++j)
            {
                for (int k = 0; k < _current_model.Meshes[j].MeshParts.Count; ++k)
                {
                    Effect eff = _current_model.Meshes[j].MeshParts[k].Effect;
                    for (int l = 0; l < eff.CurrentTechnique.Passes.Count; l++)
                    {
                        // Update Local Matrix
                        i = MaterialIndex(j, k);
                        if (_custom_material.Count > 0 && i < _custom_material.Count && _custom_material[i] != null)
                        {
                            // World and the caller's view-projection go to the material in one
                            // call, once per pass.
                            _custom_material[i].UpdateEffectParameters(_model_transforms[_current_model.Meshes[j].ParentBone.Index] * _transform, ViewProjection);
                        }
                        // Pass
                        eff.CurrentTechnique.Passes[l].Apply();
                        _current_model.Meshes[j].Draw();
                    }
                }
            }
        }

        /// <summary>
        /// Destroy Model
        /// </summary>
        public void Destroy()
        {
            // Clears transform data and drops the model; any later method that reads
            // _current_model throws a NullReferenceException.
            _position = Vector3.Zero;
            _rotation = Vector3.Zero;
            _scale = Vector3.Zero;

            _transform = Matrix.Identity;
            _current_model = null;
            // Empties the list; the material objects themselves are not disposed here.
            _custom_material.Clear();
        }
        public bool enable { get; set; }
        #endregion
    }
}
