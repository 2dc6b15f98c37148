// Stand-in for the FlatRedBall engine: FlatRedBallServices, the engine's entry point. It keeps
// the game, graphics device and options, hands out named content managers, and runs the
// engine's per-frame update (clock, input, instructions, managed objects and shapes) and draw
// (the registered drawable batches).
using System;
using System.Collections.Generic;
using FlatRedBall.Content;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FlatRedBall
{
    public static class FlatRedBallServices
    {
        #region Fields

        /// <summary>Name of the content manager whose content stays loaded for the whole game.</summary>
        public const string GlobalContentManager = "Global";

        static Game mGame;
        static GraphicsDeviceManager mGraphics;
        static GraphicsOptions mGraphicsOptions;

        static readonly Random mRandom = new Random();

        static readonly object mContentManagersLock = new object();
        static readonly Dictionary<string, ContentManager> mContentManagers = new Dictionary<string, ContentManager>();

        #endregion

        #region Properties

        public static Game Game
        {
            get { return mGame; }
        }

        public static GraphicsDevice GraphicsDevice
        {
            get { return mGraphics == null ? null : mGraphics.GraphicsDevice; }
        }

        public static GraphicsOptions GraphicsOptions
        {
            get { return mGraphicsOptions; }
        }

        public static Random Random
        {
            get { return mRandom; }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Starts the engine on the game's graphics device: the camera takes the aspect ratio
        /// of the viewport and input is set up.
        /// </summary>
        public static void InitializeFlatRedBall(Game game, GraphicsDeviceManager graphics, GraphicsOptions graphicsOptions)
        {
            mGame = game;
            mGraphics = graphics;
            mGraphicsOptions = graphicsOptions;

            Renderer.Camera.AspectRatio = graphics.GraphicsDevice.Viewport.AspectRatio;

            InputManager.Initialize();
        }

        #endregion

        #region Content

        /// <summary>The content manager with that name, made on first use.</summary>
        public static ContentManager GetContentManagerByName(string contentManagerName)
        {
            lock (mContentManagersLock)
            {
                ContentManager contentManager;
                if (!mContentManagers.TryGetValue(contentManagerName, out contentManager))
                {
                    IServiceProvider services = mGame != null ? (IServiceProvider)mGame.Services : new GameServiceContainer();
                    contentManager = new ContentManager(contentManagerName, services);
                    mContentManagers.Add(contentManagerName, contentManager);
                }
                return contentManager;
            }
        }

        /// <summary>Loads an asset (once) into the named content manager; see ContentManager.Load.</summary>
        public static T Load<T>(string assetName, string contentManagerName)
        {
            return GetContentManagerByName(contentManagerName).Load<T>(assetName);
        }

        /// <summary>True when the asset is loaded in the named content manager.</summary>
        public static bool IsLoaded<T>(string assetName, string contentManagerName)
        {
            ContentManager contentManager;
            lock (mContentManagersLock)
            {
                if (!mContentManagers.TryGetValue(contentManagerName, out contentManager))
                {
                    return false;
                }
            }
            return contentManager.IsAssetLoaded(assetName);
        }

        /// <summary>
        /// Unloads the named content manager: its unload methods run and its assets are loaded
        /// afresh on next use. For the screen manager, when a screen using it ends.
        /// </summary>
        public static void Unload(string contentManagerName)
        {
            ContentManager contentManager;
            lock (mContentManagersLock)
            {
                if (!mContentManagers.TryGetValue(contentManagerName, out contentManager))
                {
                    return;
                }
            }
            contentManager.Unload();
        }

        #endregion

        #region Per-frame

        /// <summary>
        /// Advances the engine by one frame: the clock, the input states, the due instructions,
        /// the automatically updated objects and camera, and the automatically updated shapes.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            TimeManager.Update(gameTime);
            InputManager.Update();
            InstructionManager.Update();
            SpriteManager.Update();
            ShapeManager.Update();
        }

        /// <summary>Draws every registered drawable batch with the camera (see SpriteManager.Draw).</summary>
        public static void Draw()
        {
            SpriteManager.Draw();
        }

        #endregion
    }
}
