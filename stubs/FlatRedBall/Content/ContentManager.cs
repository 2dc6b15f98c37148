// Stand-in for the FlatRedBall engine: ContentManager, a named content manager. It loads XNB
// content through MonoGame and reads shape collections and spline lists from their XML files;
// each asset is loaded once and kept until Unload, which also calls the registered unload
// methods.
using System;
using System.Collections.Generic;
using System.IO;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Content;

namespace FlatRedBall.Content
{
    public class ContentManager : Microsoft.Xna.Framework.Content.ContentManager
    {
        #region Fields

        readonly object mLock = new object();

        readonly Dictionary<string, object> mFileAssets = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        readonly List<string> mUnloadMethodIds = new List<string>();
        readonly Dictionary<string, UnloadMethod> mUnloadMethods = new Dictionary<string, UnloadMethod>();

        #endregion

        #region Properties

        /// <summary>The name FlatRedBallServices knows this content manager by.</summary>
        public string Name { get; private set; }

        #endregion

        #region Constructor

        /// <summary>Asset names are relative to the application folder (RootDirectory is empty).</summary>
        public ContentManager(string name, IServiceProvider serviceProvider)
            : base(serviceProvider, string.Empty)
        {
            Name = name;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers a method to call when this content manager is unloaded. A second method
        /// with an ID already registered is ignored.
        /// </summary>
        public void AddUnloadMethod(string uniqueID, UnloadMethod unloadMethod)
        {
            lock (mLock)
            {
                if (!mUnloadMethods.ContainsKey(uniqueID))
                {
                    mUnloadMethodIds.Add(uniqueID);
                    mUnloadMethods.Add(uniqueID, unloadMethod);
                }
            }
        }

        /// <summary>
        /// Returns the asset, loading it on first use. ShapeCollection and SplineList are read
        /// from their XML file (.shcx, .splx); everything else is XNB content loaded by MonoGame.
        /// A missing file throws ContentLoadException.
        /// </summary>
        public override T Load<T>(string assetName)
        {
            if (typeof(T) != typeof(ShapeCollection) && typeof(T) != typeof(SplineList))
            {
                return base.Load<T>(assetName);
            }

            string key = NormalizeName(assetName);
            lock (mLock)
            {
                object loaded;
                if (mFileAssets.TryGetValue(key, out loaded))
                {
                    return (T)loaded;
                }
            }

            string fileName = FindFile(key);
            if (fileName == null)
            {
                throw new ContentLoadException("Could not load " + assetName + ": the file was not found.",
                    new FileNotFoundException("Content file not found.", assetName));
            }

            object asset;
            if (typeof(T) == typeof(ShapeCollection))
            {
                asset = ShapeCollection.FromFile(fileName);
            }
            else
            {
                asset = SplineList.FromFile(fileName);
            }

            lock (mLock)
            {
                object loaded;
                if (mFileAssets.TryGetValue(key, out loaded))
                {
                    return (T)loaded;
                }
                mFileAssets.Add(key, asset);
            }
            return (T)asset;
        }

        /// <summary>True when the asset has been loaded through this content manager and not unloaded since.</summary>
        public bool IsAssetLoaded(string assetName)
        {
            string key = NormalizeName(assetName);
            lock (mLock)
            {
                if (mFileAssets.ContainsKey(key))
                {
                    return true;
                }
            }
            return LoadedAssets.ContainsKey(assetName) || LoadedAssets.ContainsKey(key);
        }

        /// <summary>
        /// Calls the registered unload methods (in the order they were added, then forgets them)
        /// and drops every loaded asset.
        /// </summary>
        public override void Unload()
        {
            List<UnloadMethod> unloadMethods = new List<UnloadMethod>();
            lock (mLock)
            {
                foreach (string id in mUnloadMethodIds)
                {
                    unloadMethods.Add(mUnloadMethods[id]);
                }
                mUnloadMethodIds.Clear();
                mUnloadMethods.Clear();
                mFileAssets.Clear();
            }

            foreach (UnloadMethod unloadMethod in unloadMethods)
            {
                unloadMethod();
            }

            base.Unload();
        }

        static string NormalizeName(string assetName)
        {
            return assetName.Replace('\\', '/');
        }

        /// <summary>
        /// Full path of the file for a relative asset name. Names were written for a file system
        /// that ignores case, so when the exact path does not exist each folder and file name is
        /// matched ignoring case. Null when there is no such file.
        /// </summary>
        string FindFile(string relativeName)
        {
            string root = Path.Combine(AppContext.BaseDirectory, RootDirectory);
            string exact = Path.Combine(root, relativeName);
            if (File.Exists(exact))
            {
                return exact;
            }
            if (Path.IsPathRooted(relativeName))
            {
                return null;
            }

            return FindFile(root, relativeName.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries), 0);
        }

        /// <summary>
        /// Walks parts[index..] from current. Folders that differ only by case (e.g. "Entities" and
        /// "entities") are each tried in turn.
        /// </summary>
        static string FindFile(string current, string[] parts, int index)
        {
            if (index == parts.Length)
            {
                return File.Exists(current) ? current : null;
            }
            string part = parts[index];
            if (part == ".")
            {
                return FindFile(current, parts, index + 1);
            }
            if (part == "..")
            {
                current = Path.GetDirectoryName(Path.GetFullPath(current));
                return current == null ? null : FindFile(current, parts, index + 1);
            }
            if (!Directory.Exists(current))
            {
                return null;
            }

            foreach (string entry in Directory.EnumerateFileSystemEntries(current))
            {
                if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase))
                {
                    string found = FindFile(entry, parts, index + 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
