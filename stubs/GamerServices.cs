// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame lacks. There
// is no marketplace here, so the game is always unpaid: IsTrialMode is true unless a test itself
// calls SimulateTrialMode. The storage-device selector hands back the local-disk device at once,
// as XNA 3.1 does on a PC.
using System;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private static bool trialMode = true;

        public static bool IsTrialMode
        {
            get { return trialMode; }
        }

        public static bool SimulateTrialMode
        {
            get { return trialMode; }
            set { trialMode = value; }
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new SelectorResult(state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        private class SelectorResult : IAsyncResult
        {
            private readonly object state;

            public SelectorResult(object state)
            {
                this.state = state;
            }

            public object AsyncState { get { return state; } }
            public System.Threading.WaitHandle AsyncWaitHandle { get { return new System.Threading.ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
