/*
 * Draws many copies of one loaded model with hardware instancing: each mesh part's geometry is
 * sent once, along with a stream of per-instance world matrices. The caller chooses the material
 * type, calls LoadModel, then adds or removes SPG_Instance objects. Each frame, Update copies
 * every instance's transform and extra vector into two parallel arrays that are kept as long as
 * the instance list. Draw uploads the matrix-plus-vector array. DrawNormal, DrawDepth and
 * DrawShadowCaster upload the matrix-only array and swap in shared effects, so SaveEffect before
 * those passes and RestoreEffect after them keep each part's own effect for Draw. Materials sit in
 * one flat list addressed through MaterialIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    /// <summary>
    /// All instances share one Model, one material list and one bone-transform array; only the
    /// per-instance matrix and vector differ from copy to copy.
    /// </summary>
    public class SPG_InstancedModels
    {
        /// <summary>
        /// Per-instance record for the main pass. Its layout, a 64-byte Matrix followed by a
        /// 12-byte Vector3 (76 bytes in total), matches _main_instance_vertex_declaration element
        /// by element, so the struct and that declaration must change together.
        /// </summary>
        private struct InstanceData
        {
            public Matrix _transform;
            public Vector3 _infos;
        }

        /// <summary>
        /// These four values index _instance_vertex_buffer, one slot per render pass, so the passes
        /// never write into each other's per-instance buffer.
        /// </summary>
        private const int MAIN = 0;
        private const int NORMAL = 1;
        private const int DEPTH = 2;
        private const int SHADOW_DEPTH = 3;
        /// <summary>
        /// Instance counts in this file are bounded only by the lengths of the lists and arrays.
        /// </summary>
        private const int MAX_INSTANCE_COUNT = 70;
        /// <summary>
        /// Must stay one more than the highest pass index above, because InitializeBuffers,
        /// AddInstance and Destroy loop over exactly this many slots.
        /// </summary>
        private const int VERTEX_BUFFER_COUNT= 4;

        /// <summary>
        /// Stays null until LoadModel runs; nearly every method after that dereferences it without
        /// checking.
        /// </summary>
        Model _instanced_model;
        public Model InstancedModel
        {
            get { return _instanced_model; }
        }

        /// <summary>
        /// List position i matches slot i of _instance_transforms and _instance_data in Update, and
        /// RemoveInstance keeps each instance's Index equal to its position.
        /// </summary>
        List<SPG_Instance> _instances;

        /// <summary>
        /// This counts instances, tracking the constructor, AddInstance, RemoveInstance and
        /// RemoveLastInstance.
        /// </summary>
        int _nb_instances;
        public int NbInstances
        {
            get { return _nb_instances; }
        }

        int _id;
        /// <summary>
        /// Starts true and is cleared by the first SaveEffect call, which limits the one-time
        /// world-parameter push inside that method.
        /// </summary>
        bool _first_pass;
        
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        //  This array holds all the instance transforms for the current model.  It is loaded
        //  into a VertexBuffer so that each mesh part is drawn with a single call.
        Matrix[] _instance_transforms;

        /// <summary>
        /// Kept at the same length as _instances by AddInstance, RemoveInstance and
        /// RemoveLastInstance. Only Draw uploads it; the other passes use _instance_transforms.
        /// </summary>
        InstanceData[] _instance_data;

        //There's no need for any more information for non-animated objects: each each element in the array is
        //a world transformation for the corresponding mesh.
        Matrix[] _instanced_model_bones;
        /// <summary>
        /// Filled by LoadModel with each bone's absolute transform. It is indexed by
        /// ParentBone.Index in BuildBoundingSphere, in SaveEffect and in every depth, normal and
        /// shadow pass, so a replacement array needs at least one entry per bone of the model.
        /// </summary>
        public Matrix[] ModelTransforms
        {
            get
            {
                return _instanced_model_bones;
            }
            set
            {
                _instanced_model_bones = value;
            }
        }

        //These buffers will contain the per instance data for each pass.
        DynamicVertexBuffer[] _instance_vertex_buffer;


        //These are our declarations for the DynamicVertexBuffers, filled with per instance data.
        static VertexDeclaration _instance_vertex_declaration;
        static VertexDeclaration _main_instance_vertex_declaration;

        /// <summary>
        /// Each pass has its own two-slot binding array. Slot 0 receives the current mesh part's
        /// geometry inside the draw loop, and slot 1 is the per-instance buffer bound once in
        /// InitializeBuffers.
        /// </summary>
        private readonly VertexBufferBinding[] _vertex_buffer_bindings_main =
            new VertexBufferBinding[2];

        private readonly VertexBufferBinding[] _vertex_buffer_bindings_normal =
            new VertexBufferBinding[2];

        private readonly VertexBufferBinding[] _vertex_buffer_bindings_depth =
            new VertexBufferBinding[2];

        private readonly VertexBufferBinding[] _vertex_buffer_bindings_shadow_depth = 
            new VertexBufferBinding[2];

        /// <summary>
        /// Holds one entry per mesh part, in mesh-then-part order. MaterialIndex assumes that
        /// order, so a list assigned through the setter must follow it.
        /// </summary>
        List<SPG_BaseMaterial> _custom_material;
        public List<SPG_BaseMaterial> CustomMaterial
        {
            get { return _custom_material; }
            set { _custom_material = value; }
        }

        /// <summary>
        /// LoadModel reads this to choose the material class for each part, so it must be set
        /// before loading. The Default and None values also make the depth, normal and shadow
        /// passes return early.
        /// </summary>
        RenderManager.MaterialType _material_type;
        public RenderManager.MaterialType MaterialType
        {
            get { return _material_type; }
            set { _material_type = value; }
        }

        BlendState _blend_state;
        /// <summary>
        /// Applied by Draw before drawing. When it is the shared BlendState.Additive object,
        /// DrawNormal and DrawDepth skip every part.
        /// </summary>
        public BlendState BlendState
        {
            get { return _blend_state; }
            set { _blend_state = value; }
        }


        /// <summary>
        /// Holds default values until BuildBoundingSphere runs. BoundingSphere is a struct, so each
        /// instance receives the value current at its creation, and later rebuilds do not reach
        /// existing instances.
        /// </summary>
        BoundingSphere _bounding_sphere;

        protected double _timer_start;

        /// <summary>
        /// Both declarations describe a matrix as four Vector4 elements at 16-byte steps on
        /// BlendWeight channels 0 to 3. The main one adds a Vector3 at byte 64 on channel 4, which
        /// lines up with InstanceData._infos.
        /// </summary>
        static SPG_InstancedModels()
        {
            _instance_vertex_declaration = new VertexDeclaration(
                new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
                new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
                new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
                new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3));

            _main_instance_vertex_declaration = new VertexDeclaration(
                new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
                new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
                new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
                new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3),
                new VertexElement(64, VertexElementFormat.Vector3, VertexElementUsage.BlendWeight, 4));
        }

        /// <summary>
        /// Starts with zero instances and empty arrays. It allocates the buffer slots but leaves
        /// them null and does not call InitializeBuffers, so the first AddInstance creates the GPU
        /// buffers. The material type defaults to Lambert.
        /// </summary>
        public SPG_InstancedModels()
        {
            _nb_instances = 0;
            _instances = new List<SPG_Instance>();

            // Array.Resize on a null array creates a new array of the requested length, here zero.
            System.Array.Resize(ref _instance_transforms, _nb_instances);

            System.Array.Resize(ref _instance_data, _nb_instances);

            _material_type = RenderManager.MaterialType.Lambert;
            _blend_state = BlendState.NonPremultiplied;

            _timer_start = FlatRedBall.TimeManager.SecondsSince(0);

            _first_pass = true;

            _instance_vertex_buffer = new DynamicVertexBuffer[VERTEX_BUFFER_COUNT];

        }

        /// <summary>
        /// Creates nb_instance instances that all share the same position, rotation and scale,
        /// numbered 0 to nb_instance-1, and then creates the GPU buffers at that size.
        /// </summary>
        public SPG_InstancedModels(RenderManager.MaterialType mat_type, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale, int nb_instance)
        {
            _nb_instances = nb_instance;

            _instances = new List<SPG_Instance>(_nb_instances);

            for (int i = 0; i < nb_instance; i++)
            {
                // The model is not loaded yet at this point, so _bounding_sphere still holds its
                // default value when it is passed to each instance.
                _instances.Add(new SPG_Instance(ref position, ref rotation, ref scale, i, _bounding_sphere));
            }

            System.Array.Resize(ref _instance_transforms, _nb_instances);

            System.Array.Resize(ref _instance_data, _nb_instances);

            // The arrays start as identity matrices with zero info vectors, so drawing before the
            // first Update uses untransformed copies.
            for (int i = 0; i < _nb_instances; i++)
            {
                _instance_transforms[i] = Matrix.Identity;
                _instance_data[i]._transform = Matrix.Identity;
                _instance_data[i]._infos = Vector3.Zero;
            }

            _material_type = mat_type;
            _blend_state = BlendState.NonPremultiplied;

            _timer_start = FlatRedBall.TimeManager.SecondsSince(0);

            _first_pass = true;

            _instance_vertex_buffer = new DynamicVertexBuffer[VERTEX_BUFFER_COUNT];

            // Buffer sizes are read from the array lengths, so the arrays must be resized before
            // this call.
            InitializeBuffers();
        }

        protected void BuildBoundingSphere()
        {
            // The merge starts from a zero-radius sphere at the origin, so the origin is always
            // inside the result. For example, one mesh sphere at (10,0,0) with radius 1 merges
            // into a sphere centred at (5.5,0,0) with radius 5.5. This method needs LoadModel to
            // have filled _instanced_model and _instanced_model_bones.
            BoundingSphere sphere = new BoundingSphere(Vector3.Zero, 0.0f);

            // Compute a combined bounding sphere for all the meshes in the model.
            for (int i = 0; i < _instanced_model.Meshes.Count; i++)
            {
                // Take the mesh's local space bounding sphere, and
                // transform it into world space.
                BoundingSphere meshSphere = _instanced_model.Meshes[i].BoundingSphere.Transform(_instanced_model_bones[_instanced_model.Meshes[i].ParentBone.Index]);

                // Merge the transformed mesh bounding sphere into the total result.
                sphere = BoundingSphere.CreateMerged(sphere, meshSphere);
            }

            // Only instances created after this assignment receive the new sphere.
            _bounding_sphere = sphere;
        }

        public void LoadModel(String model_path, ContentManager content_manager)
        {
            //Load our test model from our Content pipeline.
            _instanced_model = content_manager.Load<Model>(model_path);

            //We also create an array to hold the model's transforms, and call 
            //Model.CopyAbsoluteBoneTranforms to each bone transform to it.
            _instanced_model_bones = new Matrix[_instanced_model.Bones.Count];
            // Absolute transforms place each bone relative to the model root, so a mesh's
            // ParentBone entry moves that mesh from its local space into model space.
            _instanced_model.CopyAbsoluteBoneTransformsTo(_instanced_model_bones);

            // The capacity is only a hint. One material is appended per mesh part, not per mesh,
            // so the list can grow past this size.
            _custom_material = new List<SPG_BaseMaterial>(_instanced_model.Meshes.Count);

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    ModelMeshPart current_mesh_part = _instanced_model.Meshes[mesh].MeshParts[part];

                    // SaveEffect and RestoreEffect use this tag to hold the part's own effect
                    // while shared effects are swapped in. Reloading the model replaces the tag
                    // and drops any cached effect.
                    current_mesh_part.Tag = new SPG_MeshTag();

                    // None, JungleBossLambert and any unlisted type all fall back to
                    // SPG_BaseMaterial. Each material wraps the part's own effect from the loaded
                    // model.
                    switch (_material_type)
                    {
                        case RenderManager.MaterialType.None:
                            {
                                _custom_material.Add(new SPG_BaseMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.Default:
                            {
                                _custom_material.Add(new SPG_DefaultMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.Lambert:
                            {
                                _custom_material.Add(new SPG_LambertMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.EnnemyLambert:
                            {
                                _custom_material.Add(new SPG_EnnemyLambertMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.JungleBossLambert:
                            {
                                _custom_material.Add(new SPG_BaseMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.NormalMap:
                            {
                                _custom_material.Add(new SPG_NormalMapMaterial(current_mesh_part.Effect));
                                break;
                            }
                        default:
                            {
                                _custom_material.Add(new SPG_BaseMaterial(current_mesh_part.Effect));
                                break;
                            }
                    }

                    RenderManager.Instance.RendererBatch.LightRenderer.InitializeInstancedModelRendering(current_mesh_part.Effect);

                    // The parameter indexer returns null when the effect does not declare that
                    // name, so each of the settings below is applied only when the model's effect
                    // carries it.
                    if (current_mesh_part.Effect.Parameters["SelfIllumeMapEnabled"] != null)
                        EnableMeshSelfIllumeMap(_instanced_model.Meshes[mesh], current_mesh_part.Effect.Parameters["SelfIllumeMapEnabled"].GetValueBoolean());
                    
                    if ((current_mesh_part.Effect.Parameters["SelfIllumeBlinkFrequency"] != null) &&
                        current_mesh_part.Effect.Parameters["SelfIllumeBlinkMinValue"] != null)
                    {
                        float freq = current_mesh_part.Effect.Parameters["SelfIllumeBlinkFrequency"].GetValueSingle();
                        float min = current_mesh_part.Effect.Parameters["SelfIllumeBlinkMinValue"].GetValueSingle();
                        // Blinking is enabled only when both values are positive, and Blink then
                        // applies them to every part of the whole model, not just to this part.
                        if (freq > 0 && min > 0)
                            Blink(freq, min);
                    }

                    // The value feeds the CastShadow flag on Lambert materials, which
                    // DrawShadowCaster reads to decide which parts to draw.
                    if (current_mesh_part.Effect.Parameters["CastShadow"] != null)
                        EnableMeshShadowCasting(_instanced_model.Meshes[mesh], current_mesh_part.Effect.Parameters["CastShadow"].GetValueBoolean());

                    if (current_mesh_part.Effect.Parameters["Alpha"] != null)
                        SetMeshAlpha(_instanced_model.Meshes[mesh], current_mesh_part.Effect.Parameters["Alpha"].GetValueSingle());

                    // Shadow quality comes from the global options and is written into the effect,
                    // not read from it.
                    if (current_mesh_part.Effect.Parameters["ShadowType"] != null)
                        current_mesh_part.Effect.Parameters["ShadowType"].SetValue(GlobalDatas.Instance.OptionsDatas.ShadowQuality);
                }
            }
        }

        //same function but without content reference!!!
        public void LoadModel(String model_path)
        {
            //Load our test model from our Content pipeline.
            _instanced_model = RenderManager.Instance.Content.Load<Model>("Models/"+model_path);

            //We also create an array to hold the model's transforms, and call 
            //Model.CopyAbsoluteBoneTranforms to each bone transform to it.
            _instanced_model_bones = new Matrix[_instanced_model.Bones.Count];
            // Works like the other overload but loads through RenderManager's content manager with
            // "Models/" prepended to the path. It also does not write the ShadowType parameter.
            _instanced_model.CopyAbsoluteBoneTransformsTo(_instanced_model_bones);

            _custom_material = new List<SPG_BaseMaterial>(_instanced_model.Meshes.Count);


            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    ModelMeshPart current_mesh_part = _instanced_model.Meshes[mesh].MeshParts[part];

                    current_mesh_part.Tag = new SPG_MeshTag();

                    switch (_material_type)
                    {
                        case RenderManager.MaterialType.None:
                            {
                                _custom_material.Add(new SPG_BaseMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.Default:
                            {
                                _custom_material.Add(new SPG_DefaultMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.Lambert:
                            {
                                _custom_material.Add(new SPG_LambertMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.EnnemyLambert:
                            {
                                _custom_material.Add(new SPG_EnnemyLambertMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.JungleBossLambert:
                            {
                                _custom_material.Add(new SPG_BaseMaterial(current_mesh_part.Effect));
                                break;
                            }
                        case RenderManager.MaterialType.NormalMap:
                            {
                                _custom_material.Add(new SPG_NormalMapMaterial(current_mesh_part.Effect));
                                break;
                            }
                        default:
                            {
                                _custom_material.Add(new SPG_BaseMaterial(current_mesh_part.Effect));
                                break;
                            }
                    }

                    RenderManager.Instance.RendererBatch.LightRenderer.InitializeInstancedModelRendering(current_mesh_part.Effect);

                    if (current_mesh_part.Effect.Parameters["SelfIllumeMapEnabled"] != null)
                        EnableMeshSelfIllumeMap(_instanced_model.Meshes[mesh], current_mesh_part.Effect.Parameters["SelfIllumeMapEnabled"].GetValueBoolean());

                    if ((current_mesh_part.Effect.Parameters["SelfIllumeBlinkFrequency"] != null) &&
                        current_mesh_part.Effect.Parameters["SelfIllumeBlinkMinValue"] != null)
                    {
                        float freq = current_mesh_part.Effect.Parameters["SelfIllumeBlinkFrequency"].GetValueSingle();
                        float min = current_mesh_part.Effect.Parameters["SelfIllumeBlinkMinValue"].GetValueSingle();
                        if (freq > 0 && min > 0)
                            Blink(freq, min);
                    }

                    if (current_mesh_part.Effect.Parameters["CastShadow"] != null)
                        EnableMeshShadowCasting(_instanced_model.Meshes[mesh], current_mesh_part.Effect.Parameters["CastShadow"].GetValueBoolean());

                    if (current_mesh_part.Effect.Parameters["Alpha"] != null)
                        SetMeshAlpha(_instanced_model.Meshes[mesh], current_mesh_part.Effect.Parameters["Alpha"].GetValueSingle());
                }
            }
        }

        public void LoadContent()
        {          
        }

        /// <summary>
        /// Creates one buffer per pass, each sized to the current array length: the main buffer
        /// from _instance_data with the 76-byte layout, the other three from _instance_transforms
        /// with the 64-byte layout. Buffers already in the slots are overwritten without disposal,
        /// so callers must dispose them first, as AddInstance does.
        /// </summary>
        public void InitializeBuffers()
        {
            // WriteOnly suits these buffers because the CPU only ever writes them with SetData,
            // once per part per pass.
            _instance_vertex_buffer[MAIN] = new DynamicVertexBuffer(FlatRedBall.FlatRedBallServices.GraphicsDevice, _main_instance_vertex_declaration, _instance_data.Length, BufferUsage.WriteOnly);
            _instance_vertex_buffer[NORMAL] = new DynamicVertexBuffer(FlatRedBall.FlatRedBallServices.GraphicsDevice, _instance_vertex_declaration, _instance_transforms.Length, BufferUsage.WriteOnly);
            _instance_vertex_buffer[DEPTH] = new DynamicVertexBuffer(FlatRedBall.FlatRedBallServices.GraphicsDevice, _instance_vertex_declaration, _instance_transforms.Length, BufferUsage.WriteOnly);
            _instance_vertex_buffer[SHADOW_DEPTH] = new DynamicVertexBuffer(FlatRedBall.FlatRedBallServices.GraphicsDevice, _instance_vertex_declaration, _instance_transforms.Length, BufferUsage.WriteOnly);

            // An instance frequency of 1 advances this stream once per instance, while slot 0 is
            // bound with frequency 0 so that it advances once per vertex.
            _vertex_buffer_bindings_main[1] = new VertexBufferBinding(_instance_vertex_buffer[MAIN], 0, 1);
            _vertex_buffer_bindings_normal[1] = new VertexBufferBinding(_instance_vertex_buffer[NORMAL], 0, 1);
            _vertex_buffer_bindings_depth[1] = new VertexBufferBinding(_instance_vertex_buffer[DEPTH], 0, 1);
            _vertex_buffer_bindings_shadow_depth[1] = new VertexBufferBinding(_instance_vertex_buffer[SHADOW_DEPTH], 0, 1);

        }

        /// <summary>
        /// Runs each instance's own Update and then copies its Transform and VertexInfos into slot
        /// i. This relies on both arrays being at least as long as the list, which the add and
        /// remove methods maintain.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < _instances.Count; i++)
            {
                _instances[i].Update();

                _instance_transforms[i] = _instances[i].Transform;

                _instance_data[i]._transform = _instances[i].Transform;
                _instance_data[i]._infos = _instances[i].VertexInfos;
            }

        }

        public void AddInstance(ref Vector3 position, ref Vector3 rotation, ref Vector3 scale)
        {
            // The new instance's index is the counter value before it is incremented, which equals
            // its list position while the counter and the list agree. For example, with 3
            // instances the new one gets index 3 and lands at position 3.
            _instances.Add(new SPG_Instance(ref position, ref rotation, ref scale, _nb_instances, _bounding_sphere));

            // Array.Resize keeps the existing entries. The new slot holds default values until the
            // next Update fills it.
            System.Array.Resize(ref _instance_transforms, _instances.Count);

            System.Array.Resize(ref _instance_data, _instances.Count);
            
            // Buffer size is fixed when the buffer is created, so every addition disposes the old
            // buffers and recreates them one element larger. Null slots, as left by the
            // parameterless constructor, are skipped.
            for (int i = 0; i < VERTEX_BUFFER_COUNT; i++)
            {
                if (_instance_vertex_buffer[i] != null)
                    _instance_vertex_buffer[i].Dispose();
            }

            InitializeBuffers();

            _nb_instances++;
        }

        public void RemoveInstance(int index)
        {
            // Out-of-range values are rejected and throw "Invalid index".
            // Indices above the removed one are decremented so that each instance's Index stays
            // equal to its list position.
            if (index >= 0 && index < _instances.Count)
            {
                // For example, removing index 1 from four instances shifts the former instances 2
                // and 3 down to positions and indices 1 and 2.
                _instances.RemoveAt(index);
                for (int i = index; i < _instances.Count; i++)
                {
                    _instances[i].Index--;
                }

                // The GPU buffers are not recreated here. They keep their larger capacity, and the
                // draw calls pass the shrunken array length as both the upload count and the
                // instance count.
                System.Array.Resize(ref _instance_transforms, _instances.Count);

                System.Array.Resize(ref _instance_data, _instances.Count);
            }
            else
                throw( new Exception("Invalid index"));

            // This is reached only when the removal succeeded, because the throw above leaves the
            // method first.
            _nb_instances--;
        }

        /// <summary>
        /// Throws when the list is empty. _nb_instances is decremented here.
        /// </summary>
        public void RemoveLastInstance()
        {
            _instances.RemoveAt(_instances.Count - 1);

            _nb_instances--;

            // As in RemoveInstance, the arrays shrink to the new list count while the GPU buffers
            // keep their earlier size.
            System.Array.Resize(ref _instance_transforms, _instances.Count);

            System.Array.Resize(ref _instance_data, _instances.Count);
        }

        public SPG_Instance GetInstance(int index)
        {
            // Indices at or past the end return null. A negative index still reaches the List
            // indexer and throws.
            if (index < _instances.Count)
            {
                return _instances[index];
            }
            else
                return null;
        }

        public SPG_Instance GetLastInstance()
        {
            // Throws when there are no instances, because index -1 is out of range.
            return _instances[_instances.Count - 1];
        }

        /// <summary>
        /// Turns a (mesh, part) pair into a position in _custom_material by adding the part counts
        /// of all earlier meshes. For example, meshes with 2 and 4 parts give 6 entries, and mesh 1
        /// part 3 maps to 2 + 3 = 5. The cost grows with the mesh number.
        /// </summary>
        private int MaterialIndex(int mesh, int part)
        {
            int index = part;
            for (int i = 0; i < mesh; i++)
                index += _instanced_model.Meshes[i].MeshParts.Count;
            return index;
        }

        //for lambert and ennemy lambert shaders
        public void UpdateLighting()
        {
            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    // This flat index assumes materials were added mesh by mesh, part by part. It
                    // counts the parts of all earlier meshes. For example, with 3 parts per mesh,
                    // mesh 2 part 1 maps to 3 + 3 + 1 = 7. The same rule applies in every loop
                    // below that computes an index this way.
                    index = MaterialIndex(mesh, part);

                    if (_custom_material[index] != null)
                        (_custom_material[index] as SPG_LambertMaterial).UpdateLighting();
                    
                }
            }
        }

        /// <summary>
        /// Caches each part's current effect in its tag. It must be called while the parts still
        /// hold their own effects, before any depth, normal or shadow pass replaces them; otherwise
        /// a shared effect would be cached and later restored.
        /// </summary>
        public void SaveEffect()
        {
            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    SPG_MeshTag tag = _instanced_model.Meshes[mesh].MeshParts[part].Tag as SPG_MeshTag;

                    if (tag != null)
                        tag.CachedEffect = _instanced_model.Meshes[mesh].MeshParts[part].Effect;

                    // _first_pass is cleared after both loops. As a result, world parameters
                    // are pushed once for the lifetime of this object, to every mesh
                    // part's material.
                    if (_first_pass)
                    {
                        index = MaterialIndex(mesh, part);

                        if (_custom_material[index] != null)
                            _custom_material[index].UpdateWorldEffectParameters(_instanced_model_bones[_instanced_model.Meshes[mesh].ParentBone.Index]);
                    }
                }
            }

            _first_pass = false;
        }

        /// <summary>
        /// Puts each cached effect back on its part. Parts without a tag or without a cached effect
        /// keep whatever effect they hold. Draw applies current_mesh_part.Effect, so skipping this
        /// step after a replacement pass would make Draw use the shared effect.
        /// </summary>
        public void RestoreEffect()
        {
            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    SPG_MeshTag tag = _instanced_model.Meshes[mesh].MeshParts[part].Tag as SPG_MeshTag;
                    if(tag != null)
                        if (tag.CachedEffect != null)
                            _instanced_model.Meshes[mesh].MeshParts[part].Effect = tag.CachedEffect;
                }
            }
        }

        //Draw the model using the instanced shader
        public void Draw()
        {
            // Draws every mesh part once for all instances, using each part's own effect and
            // material.
            int index = 0;

            FlatRedBall.FlatRedBallServices.GraphicsDevice.BlendState = _blend_state;
            
            // Slots 0 to 2 get wrap sampling, anisotropic when the TextureQuality option is on and
            // linear otherwise. Slots 3 and 4 get the same linear-clamp-point state in both
            // branches.
            if (GlobalDatas.Instance.OptionsDatas.TextureQuality)
            {
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[0] = RenderManager.Instance.SamplerAnisotropicWrap;
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[1] = RenderManager.Instance.SamplerAnisotropicWrap;
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[2] = RenderManager.Instance.SamplerAnisotropicWrap;
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[3] = RenderManager.Instance.SamplerLinearClampPoint;
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[4] = RenderManager.Instance.SamplerLinearClampPoint;
            }
            else
            {
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[0] = RenderManager.Instance.SamplerLinearWrap;
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[1] = RenderManager.Instance.SamplerLinearWrap;
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[2] = RenderManager.Instance.SamplerLinearWrap;
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[3] = RenderManager.Instance.SamplerLinearClampPoint;
                FlatRedBall.FlatRedBallServices.GraphicsDevice.SamplerStates[4] = RenderManager.Instance.SamplerLinearClampPoint;
            }

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    ModelMeshPart current_mesh_part = _instanced_model.Meshes[mesh].MeshParts[part];

                    // XNA does not allow SetData on a vertex buffer that is still bound to the
                    // device, so all bindings are cleared before the upload.
                    FlatRedBall.FlatRedBallServices.GraphicsDevice.SetVertexBuffers((VertexBufferBinding[])null);
                    
                    // The whole instance array is uploaded again for each part. Discard lets the
                    // driver hand back fresh memory instead of waiting on earlier draws that still
                    // read the buffer.
                    _instance_vertex_buffer[MAIN].SetData(_instance_data, 0, _instance_data.Length, SetDataOptions.Discard);

                    // The geometry offset is passed through the binding's VertexOffset, which is
                    // why the draw call below uses 0 as its base vertex.
                    _vertex_buffer_bindings_main[0] = new VertexBufferBinding(current_mesh_part.VertexBuffer, current_mesh_part.VertexOffset, 0);

                    FlatRedBall.FlatRedBallServices.GraphicsDevice.SetVertexBuffers(_vertex_buffer_bindings_main);

                    FlatRedBall.FlatRedBallServices.GraphicsDevice.Indices = current_mesh_part.IndexBuffer;

                    index = MaterialIndex(mesh, part);

                    // View, projection and other effect parameters are pushed for every part on
                    // every draw. World parameters are pushed only once, through SaveEffect.
                    if (_custom_material[index] != null)
                    {
                        _custom_material[index].UpdateViewProjEffectParameters();
                        
                        _custom_material[index].UpdateEffectParameters();
                    }
                    
                    //Now just draw our shared geometry once per part, passing in the number of instances to draw.
                    current_mesh_part.Effect.CurrentTechnique.Passes[0].Apply();
                    // The instance count is the array length, which follows the instance list
                    // after add and remove, not the possibly larger buffer capacity.
                    FlatRedBall.FlatRedBallServices.GraphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0,
                            current_mesh_part.NumVertices, current_mesh_part.StartIndex,
                            current_mesh_part.PrimitiveCount, _instance_data.Length);
                }
            }

            // The blend state is reset to Opaque so that later drawing does not inherit this
            // model's blend state.
            FlatRedBall.FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
        }

        /// <summary>
        /// Writes normals for the instances using RenderManager's shared instanced normal effect,
        /// with the matrix-only buffer.
        /// </summary>
        public void DrawNormal()
        {
            // Models with a Default or None material type produce no output in this pass, or in
            // the depth and shadow passes.
            if (_material_type == RenderManager.MaterialType.Default || _material_type == RenderManager.MaterialType.None)
                return;

            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    index = MaterialIndex(mesh, part);

                    // Parts are skipped when the model uses the shared BlendState.Additive object
                    // or when their material is flagged IsAlpha. The check compares object
                    // references, so only that exact additive state counts.
                    if(_blend_state != BlendState.Additive && _custom_material[index].IsAlpha == false)
                    {
                        ModelMeshPart current_mesh_part = _instanced_model.Meshes[mesh].MeshParts[part];

                        FlatRedBall.FlatRedBallServices.GraphicsDevice.SetVertexBuffers((VertexBufferBinding[])null);

                        _instance_vertex_buffer[NORMAL].SetData(_instance_transforms, 0, _instance_transforms.Length, SetDataOptions.Discard);

                        _vertex_buffer_bindings_normal[0] = new VertexBufferBinding(current_mesh_part.VertexBuffer, current_mesh_part.VertexOffset, 0);

                        FlatRedBall.FlatRedBallServices.GraphicsDevice.SetVertexBuffers(_vertex_buffer_bindings_normal);

                        FlatRedBall.FlatRedBallServices.GraphicsDevice.Indices = current_mesh_part.IndexBuffer;

                        // The part's effect is replaced and stays replaced after this method
                        // returns, until RestoreEffect puts the cached one back.
                        current_mesh_part.Effect = RenderManager.Instance.InstancedNormalEffect;

                        // The shared effect receives this mesh's bone transform as its world
                        // parameter, so a mesh with a non-identity parent bone is placed correctly
                        // relative to each instance matrix.
                        RenderManager.Instance.SetInstancedNormalWorldParameters(_instanced_model_bones[_instanced_model.Meshes[mesh].ParentBone.Index]);
                        
                        //Now just draw our shared geometry once per part, passing in the number of instances to draw.
                        current_mesh_part.Effect.CurrentTechnique.Passes[0].Apply();
                        FlatRedBall.FlatRedBallServices.GraphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0,
                                current_mesh_part.NumVertices, current_mesh_part.StartIndex,
                                current_mesh_part.PrimitiveCount, _instance_transforms.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Has the same skip rules, buffer handling and effect swapping as DrawNormal, but uses the
        /// shared instanced depth effect and its own buffer slot.
        /// </summary>
        public void DrawDepth()
        {
            if (_material_type == RenderManager.MaterialType.Default || _material_type == RenderManager.MaterialType.None)
                return;

            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    index = MaterialIndex(mesh, part);

                    if (_blend_state != BlendState.Additive && _custom_material[index].IsAlpha == false)
                    {
                        ModelMeshPart current_mesh_part = _instanced_model.Meshes[mesh].MeshParts[part];

                        //Draw for each mesh part.

                        FlatRedBall.FlatRedBallServices.GraphicsDevice.SetVertexBuffers((VertexBufferBinding[])null);

                        _instance_vertex_buffer[DEPTH].SetData(_instance_transforms, 0, _instance_transforms.Length, SetDataOptions.Discard);

                        _vertex_buffer_bindings_depth[0] = new VertexBufferBinding(current_mesh_part.VertexBuffer, current_mesh_part.VertexOffset, 0);

                        FlatRedBall.FlatRedBallServices.GraphicsDevice.SetVertexBuffers(_vertex_buffer_bindings_depth);

                        FlatRedBall.FlatRedBallServices.GraphicsDevice.Indices = current_mesh_part.IndexBuffer;

                        current_mesh_part.Effect = RenderManager.Instance.InstancedDepthEffect;

                        RenderManager.Instance.SetInstancedDepthWorldParameter(_instanced_model_bones[_instanced_model.Meshes[mesh].ParentBone.Index]);

                        //Now just draw our shared geometry once per part, passing in the number of instances to draw.
                        current_mesh_part.Effect.CurrentTechnique.Passes[0].Apply();
                        FlatRedBall.FlatRedBallServices.GraphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0,
                            current_mesh_part.NumVertices, current_mesh_part.StartIndex,
                            current_mesh_part.PrimitiveCount, _instance_transforms.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Draws only the parts whose material is an SPG_LambertMaterial (or a type derived from
        /// it) with CastShadow set. Unlike DrawNormal and DrawDepth, it ignores the blend state and
        /// IsAlpha.
        /// </summary>
        public void DrawShadowCaster()
        {
            if (_material_type == RenderManager.MaterialType.Default || _material_type == RenderManager.MaterialType.None)
                return;

            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    index = MaterialIndex(mesh, part);

                    if(_custom_material[index] != null)
                    {
                        if (_custom_material[index] is SPG_LambertMaterial)
                        {
                            if ((_custom_material[index] as SPG_LambertMaterial).CastShadow)
                            {
                                ModelMeshPart current_mesh_part = _instanced_model.Meshes[mesh].MeshParts[part];

                                //Draw for each mesh part.

                                FlatRedBall.FlatRedBallServices.GraphicsDevice.SetVertexBuffers((VertexBufferBinding[])null);

                                _instance_vertex_buffer[SHADOW_DEPTH].SetData(_instance_transforms, 0, _instance_transforms.Length, SetDataOptions.Discard);

                                _vertex_buffer_bindings_shadow_depth[0] = new VertexBufferBinding(current_mesh_part.VertexBuffer, current_mesh_part.VertexOffset, 0);

                                FlatRedBall.FlatRedBallServices.GraphicsDevice.SetVertexBuffers(_vertex_buffer_bindings_shadow_depth);

                                FlatRedBall.FlatRedBallServices.GraphicsDevice.Indices = current_mesh_part.IndexBuffer;

                                // Like the other replacement passes, this leaves the shared
                                // shadow-depth effect on the part until RestoreEffect runs.
                                current_mesh_part.Effect = RenderManager.Instance.InstancedShadowDepthEffect;

                                RenderManager.Instance.SetInstancedShadowDepthWorldParameter(_instanced_model_bones[_instanced_model.Meshes[mesh].ParentBone.Index]);

                                //Now just draw our shared geometry once per part, passing in the number of instances to draw.
                                current_mesh_part.Effect.CurrentTechnique.Passes[0].Apply();
                                FlatRedBall.FlatRedBallServices.GraphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0,
                                    current_mesh_part.NumVertices, current_mesh_part.StartIndex,
                                    current_mesh_part.PrimitiveCount, _instance_transforms.Length);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Releases the GPU buffers and drops the model and bone arrays. Afterwards the buffer
        /// array is null, so AddInstance or any draw method on this object would dereference null.
        /// </summary>
        public void Destroy()
        {
            if (_instances != null)
                _instances.Clear();

            for (int i = 0; i < VERTEX_BUFFER_COUNT; i++)
            {
                if (_instance_vertex_buffer[i] != null)
                    _instance_vertex_buffer[i].Dispose();
            }

            _instance_vertex_buffer = null;

            _instanced_model = null;
            _instanced_model_bones = null;
        }

        /// <summary>
        /// Every part's material must be an SPG_DefaultMaterial or derived from it, because the
        /// result of the as-cast is used without a check. The same precondition applies to
        /// TextureTranslation, GetAverageAlpha, EnableMeshSelfIllumeMap and Blink.
        /// </summary>
        public void TextureScale(Vector2 tex_scale)
        {
            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    index = MaterialIndex(mesh, part);

                    (_custom_material[index] as SPG_DefaultMaterial).TextureScale = tex_scale;
                }
            }
        }

        public void TextureTranslation(Vector2 tex_translation)
        {
            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    index = MaterialIndex(mesh, part);

                    (_custom_material[index] as SPG_DefaultMaterial).UpdateTextureTranslation(tex_translation);
                }
            }
        }

        /// <summary>
        /// Each part's alpha is divided by its mesh's part count before summing. The result is then
        /// divided by the mesh count. For one mesh with parts at 1.0 and 0.5, the result is
        /// (1.0 + 0.5) / 2 / 1 = 0.75.
        /// </summary>
        public float GetAverageAlpha()
        {
            float average_alpha = 0;
            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    index = MaterialIndex(mesh, part);

                    average_alpha += (_custom_material[index] as SPG_DefaultMaterial).Alpha / _instanced_model.Meshes[mesh].MeshParts.Count;
                }
            }

            // Each mesh weighs the same whatever its part count. For example, one single-part mesh
            // at alpha 1 and one four-part mesh at alpha 0 give (1 + 0) / 2 = 0.5. A model with no
            // meshes gives 0 / 0, which is NaN for floats.
            return average_alpha / (float)_instanced_model.Meshes.Count;
        }

        /// <summary>
        /// IsAlpha is only ever set here, never cleared. Raising alpha back to 1 leaves the flag as
        /// it was, so those parts stay out of DrawNormal and DrawDepth until EnableMeshAlpha clears
        /// it.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    index = MaterialIndex(mesh, part);

                    _custom_material[index].Alpha = alpha;
                    if (alpha < 1.0f)
                        _custom_material[index].IsAlpha = true;
                }
            }


        }

        /// <summary>
        /// Meshes are matched by reference, and only the parts of the matched mesh change.
        /// LoadModel calls this with the value of each effect's Alpha parameter.
        /// </summary>
        public void SetMeshAlpha(ModelMesh mesh, float alpha)
        {
            int index = 0;

            for (int i = 0; i < _instanced_model.Meshes.Count; i++)
            {
                if (_instanced_model.Meshes[i] == mesh)
                {
                    for (int part = 0; part < _instanced_model.Meshes[i].MeshParts.Count; part++)
                    {
                        index = MaterialIndex(i, part);

                        _custom_material[index].Alpha = alpha;
                        if (alpha < 1.0f)
                            _custom_material[index].IsAlpha = true;
                    }
                }
            }
        }

        /// <summary>
        /// Every mesh whose name equals mesh_name is updated, so duplicate names all receive the
        /// alpha. A name that matches nothing changes nothing.
        /// </summary>
        public void SetMeshAlpha(String mesh_name, float alpha)
        {
            int index = 0;

            for (int i = 0; i < _instanced_model.Meshes.Count; i++)
            {
                if (_instanced_model.Meshes[i].Name == mesh_name)
                {
                    for (int part = 0; part < _instanced_model.Meshes[i].MeshParts.Count; part++)
                    {
                        index = MaterialIndex(i, part);

                        _custom_material[index].Alpha = alpha;
                        if (alpha < 1.0f)
                            _custom_material[index].IsAlpha = true;
                    }
                }
            }
        }
        /// <summary>
        /// This is the only method here that can clear IsAlpha, which controls whether DrawNormal
        /// and DrawDepth draw the mesh's parts.
        /// </summary>
        public void EnableMeshAlpha(ModelMesh mesh, bool val)
        {
            int index = 0;

            for (int i = 0; i < _instanced_model.Meshes.Count; i++)
            {
                if (_instanced_model.Meshes[i] == mesh)
                {
                    for (int part = 0; part < _instanced_model.Meshes[i].MeshParts.Count; part++)
                    {
                        index = MaterialIndex(i, part);

                        _custom_material[index].IsAlpha = val;
                    }
                }
            }
        }

        /// <summary>
        /// Only the parts of the matched mesh change. LoadModel calls this with the effect's
        /// SelfIllumeMapEnabled value.
        /// </summary>
        public void EnableMeshSelfIllumeMap(ModelMesh mesh, bool enable)
        {
            int index = 0;

            for (int i = 0; i < _instanced_model.Meshes.Count; i++)
            {
                if (_instanced_model.Meshes[i] == mesh)
                {
                    for (int part = 0; part < _instanced_model.Meshes[i].MeshParts.Count; part++)
                    {
                        index = MaterialIndex(i, part);

                        (_custom_material[index] as SPG_DefaultMaterial).SelfIllumeEnable = enable;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the frequency and minimum value to every part of the model, not to a single
        /// mesh.
        /// </summary>
        public void Blink(float freq, float min)
        {
            int index = 0;

            for (int mesh = 0; mesh < _instanced_model.Meshes.Count; mesh++)
            {
                for (int part = 0; part < _instanced_model.Meshes[mesh].MeshParts.Count; part++)
                {
                    index = MaterialIndex(mesh, part);

                    (_custom_material[index] as SPG_DefaultMaterial).BlinkFrequency = freq;
                    (_custom_material[index] as SPG_DefaultMaterial).BlinkMinValue = min;
                }
            }
        }

        /// <summary>
        /// Parts whose material is not an SPG_LambertMaterial are left unchanged. The flag set here
        /// is what DrawShadowCaster checks.
        /// </summary>
        public void EnableMeshShadowCasting(ModelMesh mesh, bool enable)
        {
            int index = 0;

            for (int i = 0; i < _instanced_model.Meshes.Count; i++)
            {
                if (_instanced_model.Meshes[i] == mesh)
                {
                    for (int part = 0; part < _instanced_model.Meshes[i].MeshParts.Count; part++)
                    {
                        index = MaterialIndex(i, part);

                        if (_custom_material[index] != null)
                        {
                            if (_custom_material[index] is SPG_LambertMaterial)
                                (_custom_material[index] as SPG_LambertMaterial).CastShadow = enable;

                        }
                    }
                }
            }
        }
    }
}
