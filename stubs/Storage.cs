// Stand-in for XNA's Microsoft.Xna.Framework.Storage (the console's storage device), which
// MonoGame does not provide. One device, the user's data folder; each container is a real folder
// LocalApplicationData/SavedGames/<container name> (XDG_DATA_HOME on Linux).
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        private static readonly StorageDevice _Device = new StorageDevice();

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// There is a single device, so the selector picks it at once and calls back.
        /// </summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Done.finish(_Device, callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((Done)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames");
            return Done.finish(new StorageContainer(Path.Combine(root, displayName)), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((Done)result).Value;
        }

        /// <summary>
        /// An operation that is complete when it is handed out.
        /// </summary>
        private class Done : IAsyncResult
        {
            public object Value;
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get; private set; }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }

            public static Done finish(object value, AsyncCallback callback, object state)
            {
                Done r = new Done { Value = value, AsyncState = state, AsyncWaitHandle = new ManualResetEvent(true) };
                if (callback != null) callback(r);
                return r;
            }
        }
    }

    public class StorageContainer : IDisposable
    {
        private readonly string _Folder;

        internal StorageContainer(string folder)
        {
            _Folder = folder;
            Directory.CreateDirectory(folder);
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(_Folder, file), mode);
        }

        public void Dispose()
        {
        }
    }
}
