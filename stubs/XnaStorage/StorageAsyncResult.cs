// Stand-in part of the XNA 4 storage API (Microsoft.Xna.Framework.Storage), which MonoGame lacks:
// the IAsyncResult that StorageDevice's Begin* calls hand back.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The result of a storage operation. Every operation here completes at once, on the calling
    /// thread, so the result is complete and its wait handle signalled from the start.
    /// </summary>
    internal sealed class StorageAsyncResult : IAsyncResult
    {
        private readonly object _async_state;
        private readonly object _result;
        private readonly ManualResetEvent _wait_handle = new ManualResetEvent(true);

        internal StorageAsyncResult(object asyncState, object result)
        {
            _async_state = asyncState;
            _result = result;
        }

        /// <summary>
        /// What the operation produced, read by the matching End* call.
        /// </summary>
        internal object Result
        {
            get { return _result; }
        }

        public object AsyncState
        {
            get { return _async_state; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return _wait_handle; }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }

        /// <summary>
        /// Completes an operation started now: runs its callback, if any, and hands the result
        /// back to the Begin* call.
        /// </summary>
        internal static IAsyncResult Complete(object result, AsyncCallback callback, object asyncState)
        {
            StorageAsyncResult async_result = new StorageAsyncResult(asyncState, result);
            if (callback != null)
                callback(async_result);
            return async_result;
        }
    }
}
