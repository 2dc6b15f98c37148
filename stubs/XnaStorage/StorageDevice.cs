// Stand-in for the XNA 4 storage device (Microsoft.Xna.Framework.Storage.StorageDevice), which
// MonoGame lacks. The device is the user's local application data folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// Where the game's containers live: the user's local application data folder, shared by
    /// every player. Each container is a folder in it. Selecting a device and opening a container
    /// complete at once and run their callback before the Begin* call returns.
    /// </summary>
    public sealed class StorageDevice
    {
        private readonly string _root_path;

        private StorageDevice(string rootPath)
        {
            _root_path = rootPath;
        }

        /// <summary>
        /// True when the user has a local application data folder to store into.
        /// </summary>
        public bool IsConnected
        {
            get { return !string.IsNullOrEmpty(_root_path); }
        }

        /// <summary>
        /// Selects the storage device for the player. On a PC there is one device, picked without
        /// asking the player.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            StorageDevice device = new StorageDevice(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create));
            return StorageAsyncResult.Complete(device, callback, state);
        }

        /// <summary>
        /// The device a BeginShowSelector call selected.
        /// </summary>
        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((StorageAsyncResult)result).Result;
        }

        /// <summary>
        /// Opens the container with that name: the folder of that name in the device's folder,
        /// created when missing.
        /// </summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string container_path = Path.Combine(_root_path, displayName);
            Directory.CreateDirectory(container_path);
            return StorageAsyncResult.Complete(new StorageContainer(displayName, container_path), callback, state);
        }

        /// <summary>
        /// The container a BeginOpenContainer call opened.
        /// </summary>
        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((StorageAsyncResult)result).Result;
        }
    }
}
