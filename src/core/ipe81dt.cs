using System;
using System.Threading;

namespace nsoftware.core {
  // Result of an asynchronous socket call; c is set when it completed, b when it completed within
  // the call that started it.
  internal class ipe81dt : IAsyncResult {
    internal bool b = false;
    internal bool c = false;
    private object state;
    private ManualResetEvent handle = null;

    internal ipe81dt(object state) {
      this.state = state;
    }

    public object AsyncState {
      get { return state; }
    }

    public WaitHandle AsyncWaitHandle {
      get {
        lock (this) {
          if (handle == null) handle = new ManualResetEvent(c);
          else if (c) handle.Set();
          return handle;
        }
      }
    }

    public bool CompletedSynchronously {
      get { return b; }
    }

    public bool IsCompleted {
      get { return c; }
    }
  }
}
