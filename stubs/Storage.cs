// Replacement for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have: a storage
// device whose containers are folders under the user's local application data folder
// (XDG_DATA_HOME on Linux), in SavedGames/<container name>.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected => true;

        public StorageContainer OpenContainer(string titleName) => new StorageContainer(titleName);
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string name)
        {
            Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames", name);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        /// <summary>The folder stays; nothing is held open.</summary>
        public void Dispose() { }
    }
}
